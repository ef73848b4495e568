using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CanvasScaler that measures the camera's viewport instead of the full screen, so UI scales to the
/// letterboxed or pillarboxed area.
/// </summary>
public class CameraCanvasScaler : CanvasScaler
{
    public const float kLogBase = 2;
    private Canvas m_CanvasS;

    protected override void OnEnable()
    {
        m_CanvasS = GetComponent<Canvas>();
        base.OnEnable();
    }

    protected override void HandleScaleWithScreenSize()
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        if (m_CanvasS.renderMode == RenderMode.ScreenSpaceCamera && m_CanvasS.worldCamera != null)
        {
            // The camera rect is normalized, so a 0.8 height rect on a 2000 px screen counts as
            // 1600 px.
            screenSize.x *= m_CanvasS.worldCamera.rect.width;
            screenSize.y *= m_CanvasS.worldCamera.rect.height;
        }
        float scaleFactor = 0;
        switch (m_ScreenMatchMode)
        {
            case ScreenMatchMode.MatchWidthOrHeight:
                {
                    // We take the log of the relative width and height before taking the average.
                    // Then we transform it back in the original space.
                    // the reason to transform in and out of logarithmic space is to have better behavior.
                    // If one axis has twice resolution and the other has half, it should even out if widthOrHeight value is at 0.5.
                    // In normal space the average would be (0.5 + 2) / 2 = 1.25
                    // In logarithmic space the average is (-1 + 1) / 2 = 0
                    float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, kLogBase);
                    float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, kLogBase);
                    float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                    scaleFactor = Mathf.Pow(kLogBase, logWeightedAverage);
                    break;
                }
            case ScreenMatchMode.Expand:
                {
                    // Expand picks the smaller ratio so the whole reference layout fits, for
                    // example min(0.5, 2) = 0.5.
                    scaleFactor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                }
            case ScreenMatchMode.Shrink:
                {
                    // Shrink picks the larger ratio so the layout covers the area.
                    scaleFactor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                }
            default:
                {
                    Debug.Assert(false, "Unhandled enum member");
                    break;
                }
        }

        SetScaleFactor(scaleFactor);
        SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
    }
}
