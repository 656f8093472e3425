/*
 * Plays the chosen SoundManager sound whenever the Button on this GameObject is clicked; the
 * listener is attached once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySoundOnClick : MonoBehaviour {
    
    private Button button;
    public SoundManager.SoundType sound;

    void Awake () {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }
    
    public void OnClick () {
        SoundManager.Get().PlaySound(sound);
    }
    
}
