// Headless stand-in for the Unity engine (not the real engine): UnityEvent and the UI components
// (Image, Text, Button, Toggle, InputField, Slider, CanvasGroup) as plain data, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners run in the order added; exceptions thrown by a listener reach the caller.
    [Serializable]
    public class UnityEvent {
        List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> {
        List<UnityAction<T0>> calls = new();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Text : Graphic {
        public string text = "";
        public int fontSize = 14;
        /// <summary>
        /// Estimates height from the line count alone: lines × fontSize × 1.2, so two lines at 14
        /// give 33.6. Unity measures the laid-out text with its font instead.
        /// </summary>
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * 1.2f;
    }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new();
    }

    public class Toggle : Selectable {
        bool on;
        public UnityEvent<bool> onValueChanged = new();

        public bool isOn {
            get => on;
            set {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable {
        public string text = "";
    }

    public class Slider : Selectable {
        float current;
        public float minValue = 0f;
        public float maxValue = 1f;

        /// <summary>
        /// Clamps but raises no change event, unlike Unity's Slider, whose value setter also
        /// invokes onValueChanged.
        /// </summary>
        public float value {
            get => Mathf.Clamp(current, minValue, maxValue);
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class CanvasGroup : Behaviour {
        public bool blocksRaycasts = true;
        public bool interactable = true;
        public float alpha = 1f;
    }
}
