/*
 * Drives a world-space cursor from the mouse and passes hover and click events on to
 * VRInputModule. Each frame the object moves and publishes its position, and a left click submits
 * to whichever trigger collider it entered last.
 */
namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        /// <summary>
        /// Scale mouse pixels to world units. At the default of 0 the cursor stays at x 0, y -1.
        /// </summary>
        public float xSens = 0;
        public float ySens = 0;
        private Collider currentCollider;
        private void Update()
        {
            Vector3 pos;
            pos.x = Input.mousePosition.x * xSens;
            pos.y = Input.mousePosition.y * ySens - 1;
            pos.z = transform.position.z;
            this.transform.position = pos;
            VRInputModule.cursorPosition = this.transform.position;
            if (Input.GetMouseButtonDown(0))
            {
                if (currentCollider)
                {
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }
        private void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            // Only one collider is remembered, so each new entry replaces the one before it.
            currentCollider = other;
        }
        private void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            currentCollider = null;
        }
    }
}
