/*
 * A Button that applies its colour tint to every Graphic under targetGraphic instead of
 * targetGraphic alone. DoStateTransition maps the selection state to the matching ColorBlock
 * colour. While the object is active in the hierarchy, it cross-fades each cached Graphic to that
 * colour times colorMultiplier. Only the ColorTint transition is handled; any other transition
 * throws NotSupportedException on a state change while active.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class MultiImageButton : Button
{
    Graphic[] m_graphics;
    /// <summary>
    /// Filled on first use and then reused, so Graphics added under targetGraphic later are not
    /// included. GetComponentsInChildren also returns targetGraphic's own Graphic.
    /// </summary>
    protected Graphic[] Graphics
    {
        get
        {
            if (m_graphics == null)
            {
                m_graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
            }
            return m_graphics;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor;
        switch (state)
        {
            case Selectable.SelectionState.Normal:
                tintColor = colors.normalColor;
                break;
            case Selectable.SelectionState.Highlighted:
                tintColor = colors.highlightedColor;
                break;
            case Selectable.SelectionState.Pressed:
                tintColor = colors.pressedColor;
                break;
            case Selectable.SelectionState.Selected:
                tintColor = colors.selectedColor;
                break;
            case Selectable.SelectionState.Disabled:
                tintColor = colors.disabledColor;
                break;
            // Any other state tints black.
            default:
                tintColor = Color.black;
                break;
        }

        if (gameObject.activeInHierarchy)
        {
            switch (transition)
            {
                case Transition.ColorTint:
                    // Example: pressedColor (0.5, 0.5, 0.5, 1) with colorMultiplier 2 gives (1, 1,
                    // 1, 2) as the target.
                    ColorTween(tintColor * colors.colorMultiplier, instant);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    void ColorTween(Color targetColor, bool instant)
    {
        if (targetGraphic == null) return;

        for (int i = 0; i < Graphics.Length; ++i)
        {
            Graphic g = Graphics[i];
            // instant uses a zero duration; the two true arguments ignore time scale and fade
            // alpha as well.
            if (g != null)
                g.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
