/*
 * Lays out UI trees in code: Go makes a named object under an optional parent, and the other
 * builders add components to it, with Button and Toggle each nesting a child Text named "label"
 * that holds a language key. Prefab hands a finished tree to EngineHost so that it becomes a
 * template.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    // Builds scene objects in code, as the engine's editor would lay them out.
    public static class Ui
    {
        public static GameObject Go(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        // A static text: it holds a language key that StaticLanguageSetter translates at start.
        public static Text Label(string name, Transform parent, string key)
        {
            Text text = Add<Text>(name, parent);
            text.text = key;
            text.gameObject.AddComponent<StaticLanguageSetter>();
            return text;
        }

        public static Button Button(string name, Transform parent, string key, params UnityAction[] calls)
        {
            GameObject go = Go(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // A null key gives a button with no label child.
            if (key != null)
                Label("label", go.transform, key);
            foreach (UnityAction call in calls)
                button.onClick.AddListener(call);
            // Each button built here also gets the common click sound.
            go.AddComponent<PlaySoundOnClick>().sound = SoundManager.SoundType.CommonButton;
            return button;
        }

        public static Toggle Toggle(string name, Transform parent, string key, bool isOn)
        {
            Toggle toggle = Add<Toggle>(name, parent);
            toggle.isOn = isOn;
            Label("label", toggle.transform, key);
            return toggle;
        }

        // Missing art: a blank sprite named after what it stands for.
        public static Sprite Sprite(string name)
        {
            // The sprite covers the whole 1x1 texture and pivots at its centre.
            Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static GameObject Prefab(GameObject go)
        {
            // The same object comes back detached, with its whole tree flagged as an asset and
            // dropped from the live list, so none of its components get life cycle calls.
            EngineHost.MakePrefab(go);
            return go;
        }
    }
}
