using UnityEngine;

/// <summary>
/// The home map's camera; it follows the player marker in x and y.
/// </summary>
public class MapCamera : MonoBehaviour
{
    public void SetPosition(Vector3 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }
}
