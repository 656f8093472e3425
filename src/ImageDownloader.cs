/*
 * Downloads an image from a URL on a throwaway GameObject that hosts the coroutine. One entry
 * point sets the image as a sprite on a UI Image and can save it as a PNG. The other passes the
 * raw Texture2D to a callback. Both end in OnDownloadFinished, which raises the optional finish
 * event and then destroys the host.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class ImageDownloader : MonoBehaviour {

    public static void GetImageByUrl(string imageURL, Image ImageCallBack, OnDownloadFinishDelegate OnFinishEvent = null, bool saveImage = false, string path = "")
    {
        var id = new GameObject().AddComponent<ImageDownloader>();
        id.getImageByUrl(imageURL, ImageCallBack, saveImage, path);
        // StartCoroutine runs the download only up to its first yield on the request, so the
        // handler added here is attached before OnDownloadFinished can raise the event.
        if (OnFinishEvent != null)
            id.OnDownloadFinish += OnFinishEvent;
    }

    public static void GetImageByUrl(string imageURL, Action<Texture2D> CallBack, OnDownloadFinishDelegate OnFinishEvent = null)
    {
        var id = new GameObject().AddComponent<ImageDownloader>();
        id.getImageByUrl(imageURL, CallBack);
        if (OnFinishEvent != null)
            id.OnDownloadFinish += OnFinishEvent;
    }

    protected void getImageByUrl(string imageURL, Image ImageCallBack, bool saveImage = false, string path = "")
    {
        StartCoroutine(DownloadImage(imageURL, ImageCallBack, saveImage, path));
    }

    protected void getImageByUrl(string imageURL, Action<Texture2D> CallBack)
    {
        StartCoroutine(DownloadImage(imageURL, CallBack));
    }

    protected void OnDownloadFinished()
    {
        if (OnDownloadFinish != null)
            OnDownloadFinish();
        // Unity applies Destroy after the current frame's updates, so code that follows this call
        // in the coroutine still runs.
        Destroy(gameObject);
    }

    protected void SaveImage(string path, Image profileImg, Texture2D texture)
    {
        try
        {
            byte[] pngShot = texture.EncodeToPNG();
            System.IO.File.WriteAllBytes(path, pngShot);
        }
        catch (Exception e)
        {
            Debug.LogError("Image couldn't save. Error: " + e.Message);
        }
    }

    private IEnumerator DownloadImage(string url, Image ImageCallBack, bool saveImage = false, string path = "")
    {
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;
        // Counts as success only when the request is done, progress is 1 and error is null or
        // empty.
        if (www.isDone && www.progress == 1 && (www.error == string.Empty || www.error == null))
        {
            if (www.texture == null)
            {
                Debug.LogError("Texture is null.");
            }
            else
            {
                texture = www.texture;
                if (ImageCallBack == null)
                {
                    Debug.LogError("Callback is null.");
                    Destroy(gameObject);
                }
                else
                {
                    // The sprite covers the whole texture, with its pivot at the center.
                    ImageCallBack.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
                    ImageCallBack.color = Color.white;
                }
            }
        }
        else
        {
            Debug.Log("IsDone: " + www.isDone);
            Debug.Log("Progress: " + www.progress);
            Debug.Log("Error is empty: " + (www.error == string.Empty));
            Debug.Log("Error is null: " + (www.error == null));
        }
        OnDownloadFinished();

        if(saveImage)
            SaveImage(path, ImageCallBack, texture);
    }

    private IEnumerator DownloadImage(string url, Action<Texture2D> CallBack)
    {
        WWW www = new WWW(url);
        yield return www;
        // This overload runs no success check and passes on whatever texture the request produced.
        CallBack(www.texture);
        OnDownloadFinished();
    }

    public delegate void OnDownloadFinishDelegate();
    public event OnDownloadFinishDelegate OnDownloadFinish;
}
