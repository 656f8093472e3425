// Headless stand-in for the Unity engine (not the real engine): Transform and RectTransform, a plain
// hierarchy with positions (world = parent's world position + local position); scales stay local.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position {
            // Take a parent scaled by 2 and a child at local x 10: here the child sits 10 right of
            // the parent. Unity applies the parent's scale and rotation, giving 20.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            if (newParent == (object)parentTransform) return;
            for (Transform p = newParent; p != null; p = p.parentTransform)
                if (p == (object)this) { Debug.LogError("SetParent would make '" + name + "' its own ancestor."); return; }
            Vector3 world = position;
            Detach();
            if (newParent != null) Attach(newParent);
            if (worldPositionStays) position = world;
            EngineHost.RefreshTree(gameObject);
        }

        internal void Detach() {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        internal void Attach(Transform newParent) {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => parentTransform == null ? EngineHost.Roots.IndexOf(gameObject) : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index) {
            // Root objects are left in place here; Unity reorders them among the scene's roots.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal virtual void CopyFrom(Transform src) {
            localPosition = src.localPosition;
            localScale = src.localScale;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition {
            // Here this is simply the local position. In Unity it is measured from the anchor
            // point, so the two agree only in some layouts.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override void CopyFrom(Transform src) {
            base.CopyFrom(src);
            if (src is RectTransform r) {
                anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta;
            }
        }
    }
}
