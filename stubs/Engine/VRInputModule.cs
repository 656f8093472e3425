// Headless stand-in for the VR input module of the UI extensions (not the real one): delivers
// pointer enter/exit and a click to one object's handlers, for VRCursor.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions {
    public static class VRInputModule {
        public static Vector3 cursorPosition;

        static PointerEventData Data() => new PointerEventData(null) { position = cursorPosition };

        public static void PointerEnter(GameObject target) => Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(Data()));
        public static void PointerExit(GameObject target) => Send<IPointerExitHandler>(target, h => h.OnPointerExit(Data()));

        public static void PointerSubmit(GameObject target) {
            if (!target || !target.activeInHierarchy) return;
            Button button = target.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable) {
                Run(() => button.onClick.Invoke());
            } else if (target.GetComponents<ISubmitHandler>().Length > 0) {
                Send<ISubmitHandler>(target, h => h.OnSubmit(new BaseEventData(null)));
            } else {
                Send<IPointerClickHandler>(target, h => h.OnPointerClick(Data()));
            }
        }

        static void Send<T>(GameObject target, Action<T> call) {
            if (!target || !target.activeInHierarchy) return;
            foreach (T h in target.GetComponents<T>()) {
                if (h is Behaviour b && !b.enabled) continue;
                Run(() => call(h));
            }
        }

        static void Run(Action a) {
            try { a(); } catch (Exception e) { EngineHost.Report(e); }
        }
    }
}
