// Headless stand-in for the Unity engine (not the real engine): the base Object, with null-like
// destroyed objects, Instantiate (deep copy of a GameObject tree) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static GameObject Instantiate(GameObject original) => (GameObject)Cloner.Clone(original, original);

        public static T Instantiate<T>(T original) where T : Object {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return (T)Cloner.Clone(g, g);
            if (original is Component c) return (T)Cloner.Clone(c.gameObject, c);
            // Other objects get a shallow member copy that shares reference fields with the
            // original and keeps its name. Unity instead copies the object's serialized data into
            // a new instance.
            return (T)original.MemberwiseClone();
        }

        public static void Destroy(Object obj, float t = 0f) => EngineHost.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            if (go.transform.parent != null) {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            foreach (Component c in EngineHost.live)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) return t;
            foreach (GameObject g in EngineHost.allObjects)
                if (g is T t && !g.isAsset && g.activeInHierarchy) return t;
            return null;
        }
    }

    // Deep copy for Instantiate: the tree, its components and their fields. References into the
    // copied tree are redirected to the copies; [Serializable] plain classes, lists and arrays are
    // cloned; delegates whose target is in the tree are rebound.
    static class Cloner {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        sealed class Job {
            public readonly Dictionary<Object, Object> map = new(ReferenceEqualityComparer.Instance);
            public readonly Dictionary<object, object> plain = new(ReferenceEqualityComparer.Instance);
            public readonly List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
        }

        internal static Object Clone(GameObject src, Object wanted) {
            if (src is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var job = new Job();
            GameObject root = MakeTree(src, null, job);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            foreach (var (s, d) in job.pairs) CopyFields(s, d, s.GetType(), job);
            foreach (var (s, d) in job.pairs) EngineHost.Added(d);
            return job.map.TryGetValue(wanted, out Object w) ? w : root;
        }

        static GameObject MakeTree(GameObject src, Transform parent, Job job) {
            var g = new GameObject(src.name);
            g.activeSelfFlag = src.activeSelfFlag;
            job.map[src] = g;
            job.map[src.transform] = g.transform;
            g.transform.CopyFrom(src.transform);
            if (parent != null) g.transform.Attach(parent);
            foreach (Component c in src.components) {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(d);
                job.map[c] = d;
                job.pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children) MakeTree(child.gameObject, g.transform, job);
            return g;
        }

        static FieldInfo[] Fields(Type type) {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) {
                if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Type type, Job job) {
            foreach (FieldInfo f in Fields(type)) f.SetValue(dst, Value(f.GetValue(src), job));
        }

        static object Value(object v, Job job) {
            switch (v) {
                case null: return null;
                case Object o: return job.map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Delegate d: return Rebind(d, job);
            }
            Type type = v.GetType();
            if (type.IsValueType) return v;
            if (job.plain.TryGetValue(v, out object done)) return done;
            if (v is Array a && a.Rank == 1) {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                job.plain[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), job), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                var src = (IList)v;
                var copy = (IList)Activator.CreateInstance(type, src.Count);
                job.plain[v] = copy;
                foreach (object e in src) copy.Add(Value(e, job));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                job.plain[v] = copy;
                CopyFields(v, copy, type, job);
                return copy;
            }
            return v;
        }

        static Delegate Rebind(Delegate d, Job job) {
            Delegate[] parts = d.GetInvocationList();
            for (int i = 0; i < parts.Length; i++) {
                if (parts[i].Target is Object o && job.map.TryGetValue(o, out Object copy))
                    parts[i] = Delegate.CreateDelegate(parts[i].GetType(), copy, parts[i].Method);
            }
            return Delegate.Combine(parts);
        }
    }
}
