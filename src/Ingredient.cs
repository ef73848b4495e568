using UnityEngine;

/// <summary>
/// Attached to an ingredient on screen. It shows the sprite of its assigned IngredientModel.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class Ingredient : MonoBehaviour {

    public IngredientModel ingredientData;

	// Use this for initialization
	void Start () {
		
	}

	void FixedUpdate()
	{

	}

    /// <summary>
    /// ingredientData must be assigned before this is called.
    /// </summary>
    public void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = ingredientData.ingredientSprite;
    }

	// Update is called once per frame
	void Update () {
		
	}
}
