/*
 * Plays effects and music for the whole app from one instance that survives scene loads, while
 * later copies destroy themselves. Effects rotate through a pool of ten AudioSources built from a
 * prefab, so up to ten can overlap and an eleventh reuses the oldest slot. Music uses the
 * AudioSource on this GameObject. The on/off flags start from PlayerProfile, so that instance must
 * already exist, and each toggle writes them back.
 */
using UnityEngine;
using UnityEngine.UI;

// Manages all the sound
// The script has to be in a static sound with an AudioSource that will be the Music AudioSource
public class SoundManager : MonoBehaviour {
    private AudioSource audioSource;
    private static SoundManager instance;
    public enum SoundType {
        Error,
        ScoreChange,
        ScoreScreenNumberAppear,
        ScoreScreenTotalAppear,
        ScreenWinner,
        CardPressed,
        OnPopUpShow,
        CommonButton,
        SendCardToTrash,
        CardPlayedFlatTire,
        CardPlayedCrash,
        CardPlayedFuel,
        CardPlayedStop,
        CardPlayedSolution,
        CardPlayedSafety,
        CardPlayedGO
    }

    public enum MusicType {
        Ingame,
        MainMenu
    }

    [Header("Sound Options")]
    public bool soundOn;
    public bool musicOn;

    public AudioClip[] sfxs;

    public AudioClip[] musics;

    public AudioSource audioSourcePrefab;
    public AudioSource[] soundsPool;
    private int soundIndex;

    public Sprite spriteSoundOn;
    public Sprite spriteSoundOff;
    public Sprite spriteMusicOn;
    public Sprite spriteMusicOff;

    // Get the SoundManager from other classes
    public static SoundManager Get() {
        return instance;
    }

    void Awake() {
        if (instance) {
            Destroy(gameObject);//some other SoundManager already exists
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
        
        soundOn = PlayerProfile.Get().GetSoundOn();
        musicOn = PlayerProfile.Get().GetMusicOn();
        audioSource = GetComponent<AudioSource>();

        // The pool size of ten sets how many effects can play at once.
        soundsPool = new AudioSource[10];
        for (int i = 0; i < soundsPool.Length; ++i) {
            soundsPool[i] = Instantiate(audioSourcePrefab);
            soundsPool[i].transform.parent = transform;
        }
    }

    // Play a sound
    public void PlaySound(SoundType st) {
        if (!soundOn) {
            return;
        }
        // The clip is picked by enum position, so sfxs must follow SoundType order. Example:
        // CommonButton (7) plays sfxs[7].
        EmitSound(sfxs[(int)st]);
    }

    // Plays a music
    public void PlayMusic(MusicType mt) {
        // The clip is set even while music is off, so a later ToggleMusic plays the right track.
        audioSource.clip = musics[(int)mt];
        if (!musicOn) {
            return;
        }
        audioSource.Play();
    }

    // Toggles sound on/off
    public void ToggleSound(bool force = false) {
        soundOn = !soundOn;
        // With force, sound ends on whatever the previous state was; the confirmation click then
        // plays.
        if (force) {
            soundOn = true;
        }
        PlayerProfile.Get().SaveOptions();
        if (soundOn) {
            PlaySound(SoundType.CommonButton);
        }
    }

    // Toggles music on/off
    public void ToggleMusic(bool force = false) {
        musicOn = !musicOn;
        if (force) {
            musicOn = true;
        }
        PlayerProfile.Get().SaveOptions();
        if (musicOn) {
            audioSource.Play();
        }
        else {
            audioSource.Stop();
        }
    }

    public void EmitSound(AudioClip ac) {
        // The index advances before playing, so the first sound uses slot 1 and slot 0 comes after
        // slot 9.
        soundIndex++;
        if (soundIndex > soundsPool.Length - 1)
            soundIndex = 0;
        soundsPool[soundIndex].clip = ac;
        soundsPool[soundIndex].Play();
    }
}
