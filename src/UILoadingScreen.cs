using UnityEngine;

public class UILoadingScreen : MonoBehaviour
{
    private static UILoadingScreen instance;

    private bool loading = false;

    public static UILoadingScreen Get()
    {
        return instance;
    }

    void Awake()
    {
        // Only the first instance survives scene loads; later copies are destroyed at once, so Get
        // returns the first.
        if (instance)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        // A scene that wakes a loading screen has loaded: the screen opened for the load closes.
        instance.Close();
    }

    void Update()
    {
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }
}
