/*
 * Shows the combo as text such as "3x", and leaves it blank for counts below 2, so 0, 1 and
 * negatives show nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboUI : MonoBehaviour {

    public Text CountText;

    public void UpdateCombo(int combo)
    {
        if(combo < 2)
        {
            CountText.text = string.Empty;
        }
        else
        {
            CountText.text = combo.ToString() + "x";
        }
    }
}
