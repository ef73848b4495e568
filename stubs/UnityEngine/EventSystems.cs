// Stand-in for Unity's EventSystems (not Unity's code): the current event system and its selected
// object, the UI raycast (active graphics with raycastTarget whose box holds the point, topmost
// first), pointer event data and the drag handler interfaces the host calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>
        /// Unlike Unity, which asks each active raycaster (such as a GraphicRaycaster per canvas)
        /// and sorts hits by sorting order and depth, this stub tests every enabled raycastTarget
        /// Graphic's rectangle directly, orders hits by hierarchy position with the later ones
        /// first, and fills only gameObject in each result.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var order = new Dictionary<GameObject, int>();
            int i = 0;
            foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null))
                foreach (var g in Engine.Subtree(root)) order[g] = i++;
            raycastResults.AddRange(FindObjectsOfType<Graphic>()
                .Where(g => g.raycastTarget && g.enabled && g.rectTransform != null && g.rectTransform.Contains(eventData.position))
                .OrderByDescending(g => order.TryGetValue(g.gameObject, out int o) ? o : -1)
                .Select(g => new RaycastResult { gameObject = g.gameObject }));
        }
    }
}
