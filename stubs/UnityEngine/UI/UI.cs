// Stand-in for Unity's UI (UnityEngine.UI; not Unity's code): graphics keep their sprite, colour
// and text; selectables their interactable state and colour transitions; the canvas scaler computes
// its scale factor from the screen size in Update.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Selectables route every state change through ChangeState, which recolours targetGraphic's
    /// canvas renderer only for an active object with a ColorTint transition. The canvas scaler
    /// copies its factor to the Canvas on its object whenever it is enabled or updated.
    /// </summary>
    public class CanvasRenderer : Component
    {
        Color color = Color.white;
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }

        public RectTransform rectTransform => GetComponent<RectTransform>();

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>Tints the canvas renderer at once (nothing fades here).</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
            canvasRenderer.SetColor(targetColor);
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// Unity clamps fillAmount to 0..1; here any value is kept.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        [NonSerialized] SelectionState state;

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                ChangeState(value ? SelectionState.Normal : SelectionState.Disabled, false);
            }
        }

        public virtual bool IsInteractable() => m_Interactable;

        protected virtual void OnEnable() => ChangeState(m_Interactable ? SelectionState.Normal : SelectionState.Disabled, true);

        void ChangeState(SelectionState next, bool instant)
        {
            state = next;
            if (gameObject.activeInHierarchy) DoStateTransition(next, instant);
        }

        /// <summary>Pressed, then Selected, as a click leaves a button selected.</summary>
        internal void Press()
        {
            ChangeState(SelectionState.Pressed, false);
            ChangeState(SelectionState.Selected, false);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // SpriteSwap and Animation do nothing here, while Unity swaps sprites or fires
            // animator triggers for them.
            if (transition == Transition.ColorTint && targetGraphic != null)
            {
                Color c = state == SelectionState.Disabled ? colors.disabledColor
                    : state == SelectionState.Pressed ? colors.pressedColor
                    : state == SelectionState.Selected ? colors.selectedColor
                    : state == SelectionState.Highlighted ? colors.highlightedColor : colors.normalColor;
                targetGraphic.CrossFadeColor(c * colors.colorMultiplier, 0f, true, true);
            }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// Unlike Unity's Scrollbar, value is neither clamped to 0..1 nor reported to listeners.
        /// </summary>
        public float value;
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] protected ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [NonSerialized] Canvas canvas;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }

        public float scaleFactor
        {
            get => m_ScaleFactor;
            set => m_ScaleFactor = Mathf.Max(0.01f, value);
        }

        protected virtual void OnEnable()
        {
            canvas = GetComponent<Canvas>();
            Handle();
        }

        protected virtual void Update() => Handle();

        void Handle()
        {
            // ConstantPhysicalSize falls to the else branch and keeps the stored factor, where
            // Unity derives it from screen DPI; Unity also sets reference pixels per unit in the
            // other modes, which this skips.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize) HandleScaleWithScreenSize();
            else SetScaleFactor(m_ScaleFactor);
        }

        /// <summary>Matches width or height in log space, or the smaller/larger of the two ratios.</summary>
        protected virtual void HandleScaleWithScreenSize()
        {
            float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
            float factor = m_ScreenMatchMode == ScreenMatchMode.Expand ? Math.Min(w, h)
                : m_ScreenMatchMode == ScreenMatchMode.Shrink ? Math.Max(w, h)
                : Mathf.Pow(2, Mathf.Lerp(Mathf.Log(w, 2), Mathf.Log(h, 2), m_MatchWidthOrHeight));
            SetScaleFactor(factor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            m_ScaleFactor = scaleFactor;
            if (canvas != null) canvas.scaleFactor = scaleFactor;
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
        {
            if (canvas != null) canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
