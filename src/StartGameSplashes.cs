/*
 * Runs at startup. It checks connectivity by fetching a fixed web page and looking for a marker in
 * its first characters. When online it starts the dynamic-values service and waits for that
 * service's events; offline it goes straight on. It then starts localization and loads the main
 * scene once the language is loaded and LocalizationManager reports ready.
 */
using UnityEngine;
using Widow.DynamicValuesPlugin;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Net;
using System.IO;

public class StartGameSplashes : MonoBehaviour {
    public Image splash01, splash02;
    private bool _canLoadMainMenu;

    public float splashTime01 = 3.0f;
    public float splashTime02 = 1.5f;
        
    public bool ConnectedToInternet() {
        string HtmlText = GetHtmlFromUri("http://google.com");

        // An empty result comes from a non-2xx status or an unexpected error; a WebException
        // returns a text without the marker, so it also counts as offline.
        if (HtmlText == string.Empty) {
            return false;
        } else if(!HtmlText.Contains("schema.org/WebPage")) {
            return false;
        } else {
            return true;
        }
    }

    private string GetHtmlFromUri(string resource) {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        req.Timeout = 7000;

        try {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) {
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess) {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream())) {
                        // Only the first 80 characters are read; unfilled slots stay as null
                        // characters and are still appended.
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs) {
                            html += ch;
                        }
                    }
                }
            }
        } catch (WebException) {
            return "timeout";
        } catch (Exception) {
            return string.Empty;
        }
        return html;
    }

    private void Start() {

        if (ConnectedToInternet()) {
            // Both events lead to StartCallback, so localization begins from whichever of them
            // fires.
            Singleton<DynamicValues>.Instance.onAdMediatorDataArrived += StartCallback;
            Singleton<DynamicValues>.Instance.onDynamicValuesInstanceCreated += StartCallback;
            Singleton<DynamicValues>.Instance.Initialize();
        } else {
            StartCallback();
        }
    }

    private void StartCallback() {

        Singleton<LocalizationManager>.Instance.StartUp();
        // Subscribed before loading starts, so ShowMainMenu receives the language-loaded event
        // from the load started on the next line.
        Singleton<LocalizationManager>.Instance.onLanguageLoaded += ShowMainMenu;
        Singleton<LocalizationManager>.Instance.LoadLocalization(ConnectedToInternet());
      
    }

    private void setupShowMainMenu() {
        _canLoadMainMenu = true;
        ShowMainMenu();
    }

    private void ShowMainMenu() {
        if (Singleton<LocalizationManager>.Instance.isReady)
            SceneManager.LoadScene("main");
    }
}
