/*
 * Makes this object follow the mouse with per-axis scaling, publishes its position to
 * VRInputModule.cursorPosition every frame, and passes trigger enter, trigger exit and left-click
 * on the tracked collider on to VRInputModule.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {

        public float xSens;
        public float ySens;
        private Collider currentCollider=null;

        // Update is called once per frame
        void Update()
        {

            // x and y are mouse pixels times the sensitivities, with y then moved down by 1, while
            // z keeps the current depth; for example, mouse (200, 100) with both sensitivities at
            // 0.01 gives (2, 0).
            Vector3 curPos = new Vector3(Input.mousePosition.x * xSens, Input.mousePosition.y * ySens - 1, this.transform.position.z);
            this.transform.position = curPos;
            VRInputModule.cursorPosition = this.transform.position;
            if (Input.GetMouseButtonDown(0))
            {
                // A click submits only while a collider is tracked, meaning after an enter and
                // before the next exit.
                if (currentCollider)
                {
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }

        void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }
        void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            currentCollider = null;
        }
    }

}
