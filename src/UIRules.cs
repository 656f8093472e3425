/*
 * Keeps one rules screen alive across scenes. Its sections are Text objects that expand one at a
 * time inside a scrolled content area. Showing a section scrolls back to the top and fits the
 * section's height, and a deferred pass then adds padding.
 */
using Widow.Ads;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class UIRules : MonoBehaviour
{
    private static UIRules instance;


    public List<Text> texts;
    public RectTransform contentRT;


    public static UIRules Get()
    {
        return instance;
    }

    void Awake()
    {
        if (instance)
        {
            DestroyImmediate(this.gameObject);
            // Returning stops a duplicate from hiding texts or closing the kept instance.
            return;
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }

        foreach(Text txt in texts)
        {
            txt.gameObject.SetActive(false);
        }
        // Awake only registers the screen; it opens on demand.
        instance.Close();
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClickShow(Text _text)
    {
        // This is read before every text is hidden, so clicking the open section closes it rather
        // than reopening it.
        bool show = !_text.gameObject.activeInHierarchy;
        foreach (Text txt in texts)
        {
            txt.gameObject.SetActive(false);
        }

        _text.gameObject.SetActive(show);
        if (_text.gameObject.activeInHierarchy)
        {
            _text.rectTransform.sizeDelta = new Vector2(_text.rectTransform.sizeDelta.x, _text.preferredHeight);
        }
        contentRT.anchoredPosition = new Vector3(contentRT.anchoredPosition.x, 0);
        // The deferred pass sets each visible text to its preferred height plus 50, so 300 becomes
        // 350.
        Invoke("DelayedResize", 0f);
    }

    public void DelayedResize()
    {
        foreach (Text txt in texts)
        {
            if (txt.gameObject.activeInHierarchy)
            {
                txt.rectTransform.sizeDelta = new Vector2(txt.rectTransform.sizeDelta.x, txt.preferredHeight + 50f);
            }
        }
    }

    public  void HideLongText(Text _text)
    {
        _text.gameObject.SetActive(false);
        contentRT.anchoredPosition = new Vector3(contentRT.anchoredPosition.x, 0);
    }

}
