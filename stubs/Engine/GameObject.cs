// Headless stand-in for the Unity engine (not the real engine): GameObject, Component, Behaviour,
// MonoBehaviour (Invoke, coroutines) and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class GameObject : Object {
        internal readonly List<Component> components = new();
        internal bool activeSelfFlag = true, isAsset, keepOnLoad;
        readonly RectTransform rect;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            // Every object here gets a RectTransform, even away from any canvas. Unity gives a new
            // GameObject a plain Transform, so casting transform to RectTransform succeeds here
            // but would fail in Unity.
            rect = new RectTransform();
            Attach(rect);
            EngineHost.allObjects.Add(this);
            EngineHost.live.Add(rect);
        }

        public Transform transform => rect;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (rect.parent == null || rect.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineHost.RefreshTree(this);
        }

        internal void Attach(Component c) {
            c.owner = this;
            c.id = EngineHost.NextId();
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.Added(c);
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list) {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform c in t.children) Collect(c, includeInactive, list);
        }

        public void SendMessage(string methodName, object value = null) {
            bool found = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray()) {
                MethodInfo m = EngineHost.FindMethod(mb.GetType(), methodName, 1);
                if (m != null) EngineHost.Call(mb, m, value);
                else if ((m = EngineHost.FindMethod(mb.GetType(), methodName)) != null) EngineHost.Call(mb, m);
                found |= m != null;
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object {
        internal GameObject owner;
        internal long id;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set { if (!(owner is null)) owner.name = value; } }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component {
        bool isEnabled = true;

        public bool enabled {
            get => isEnabled;
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                EngineHost.UpdateState(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, enabledState, started;

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
        public void CancelInvoke() => EngineHost.CancelInvokes(this);
        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new();
        internal object wait;
        internal int frame;
        internal bool finished;
    }
}
