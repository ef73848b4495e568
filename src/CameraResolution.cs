using UnityEngine;

/// <summary>
/// Fits the camera viewport to a 9:16 portrait aspect, centring it with bars.
/// </summary>
public class CameraResolution : MonoBehaviour
{
    float targetaspect = 0.5625f; // settings 16:9

    void Awake()
    {
        // determine the game window's current aspect ratio

        //if it is ipads aspect, keep it.
        if (GameManager.aspect == GameManager.CamAspectRatio.NotSupported)
        {
            // On a 1080x2400 window windowaspect is 0.45, so scaleheight is 0.8 and the view uses
            // 80% of the height with 10% bars above and below.
            float windowaspect = (float)Screen.width / (float)Screen.height;


            // current viewport height should be scaled by this amount
            float scaleheight = windowaspect / targetaspect;

            // obtain camera component so we can modify its viewport
            Camera camera = GetComponent<Camera>();

            // if scaled height is less than current height, add letterbox
            if (scaleheight < 1.0f)
            {
                Rect rect = camera.rect;

                rect.width = 1.0f;
                rect.height = scaleheight;
                rect.x = 0;
                rect.y = (1.0f - scaleheight) / 2.0f;

                camera.rect = rect;
            }
            else // add pillarbox
            {
                // A wider window gives a pillarbox; at 0.75 scaleheight is 1.333, so the width is
                // 0.75 centred at x 0.125.
                float scalewidth = 1.0f / scaleheight;

                Rect rect = camera.rect;

                rect.width = scalewidth;
                rect.height = 1.0f;
                rect.x = (1.0f - scalewidth) / 2.0f;
                rect.y = 0;

                camera.rect = rect;
            }
        }
    }
}
