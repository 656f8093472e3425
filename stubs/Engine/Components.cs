// Headless stand-in for the Unity engine (not the real engine): Collider, Animator, audio (no
// sound device: Play and Stop only mark the source playing) and the inspector attributes.
using System;

namespace UnityEngine {
    public class Collider : Component {
        public bool isTrigger;
    }

    public class Animator : Behaviour {
        public string LastTrigger { get; private set; }
        public void SetTrigger(string name) => LastTrigger = name;
    }

    public class AudioClip : Object {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
