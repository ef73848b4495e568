/*
 * Asset type, created from the Data/Character menu, holding cart and wheel sprite names.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Character Data", menuName = "Data/Character", order = 1)]
public class CharacterData : ScriptableObject {

    public string cartSpriteName;
    public string wheelSpriteName;



	
}
