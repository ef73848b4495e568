/*
 * Serializable record naming a cart, its wheel and its description.
 */
using System;

[Serializable]
public class Cart
{
    public Cart()
    {

    }

    public string cartName { get; set; }
    public string wheelName { get; set; }
    public string cartDescription { get; set; }
}
