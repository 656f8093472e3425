// Headless stand-in for the Unity engine (not the real engine): scene loading by name through the
// builders registered with EngineHost.RegisterScene; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public static class SceneManager {
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = EngineHost.CurrentScene };
    }
}
