// Stand-in for the UI Extensions VR input module (not its code): the cursor position, the object
// the cursor is over (kept by enter, cleared by exit) and submit, which selects the object, sends
// it ISubmitHandler.OnSubmit and clicks its Button.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public static class VRInputModule
    {
        public static Vector3 cursorPosition;

        /// <summary>The object under the cursor.</summary>
        public static GameObject targetObject { get; private set; }

        public static void PointerEnter(GameObject obj) => targetObject = obj;

        public static void PointerExit(GameObject obj)
        {
            if (targetObject == obj) targetObject = null;
        }

        public static void PointerSubmit(GameObject obj)
        {
            if (obj == null) return;
            EventSystem.current?.SetSelectedGameObject(obj);
            var data = new BaseEventData(EventSystem.current);
            foreach (var handler in obj.GetComponents<ISubmitHandler>()) handler.OnSubmit(data);
            var button = obj.GetComponent<Button>();
            if (button == null || !button.isActiveAndEnabled || !button.IsInteractable()) return;
            button.Press();
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            cursorPosition = Vector3.zero;
            targetObject = null;
        }
    }
}
