using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    public bool isScrolling;
    BackgroundController bgController;
    public float width;
    public bool loopable = true;
    // Start is called before the first frame update
    void Start()
    {
        // Needs an object tagged "Background" that carries a BackgroundController when Start runs.
        bgController = GameObject.FindGameObjectWithTag("Background").GetComponent<BackgroundController>();
        width = GetComponent<SpriteRenderer>().size.x;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves left by the controller's speed in units per second.
        if (isScrolling)
            transform.Translate(Vector3.left * Time.deltaTime * bgController.speed);
    }
}
