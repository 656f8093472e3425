using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Shows the splash data
public class Splash : MonoBehaviour {

    // Use this for initialization
    void Start() {
        // Invoked by method name, so renaming LaunchGame silently stops the scene change.
        Invoke("LaunchGame", 3.0f);
    }

    // Launch the game
    public void LaunchGame() {
        SceneManager.LoadScene("main");
    }
}
