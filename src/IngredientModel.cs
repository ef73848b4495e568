/*
 * Asset that holds an ingredient's sprite, name and type, created from the Data/Food/Ingredient
 * menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Ingredient" ,menuName = "Data/Food/Ingredient", order = 1)]
public class IngredientModel : ScriptableObject
{
	public enum IngredientType{
		MAIN,
		COMPLIMENTARY,
		TOPPING,
		ADDS,
		CONSUMABLE
	}

    public Sprite ingredientSprite;
	public string ingName;
	public IngredientType type;
}
