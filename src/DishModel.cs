using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset menu entry lets dish assets be created under Data/Food/Dish with sprite, price and
/// ingredients.
/// </summary>
[CreateAssetMenu(fileName = "Dish", menuName = "Data/Food/Dish", order = 1)]
// <summary>
/// This is the script for a Dish model/class which has a bunch of
/// data to set up a dish, let players play and custom to evaluation.
/// </summary>
public class DishModel : ScriptableObject
{
    public Sprite dishSprite;
    public string dishName;
    public int stageID;
    public int price;
    
    public List<IngredientModel> ingredientDataList;
    
    private void Start() {
		
	}

	private void Update() {
		
	}
}
