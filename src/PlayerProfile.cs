/*
 * Stores player settings and saved games in PlayerPrefs behind a static instance that each Awake
 * overwrites. Sound and music flags are written from SoundManager's current state and read back as
 * on when never saved. Saved games use one key per mode, built from the AI and fast-game flags, so
 * each of the four combinations has its own slot and a new save overwrites it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Class to save and get all the information relative to the player profile
public class PlayerProfile : MonoBehaviour {
    private static PlayerProfile instance;

    public static PlayerProfile Get() {
        return instance;
    }

    void Awake() {
        instance = this;
    }

    // OPTIONS

    public void SaveOptions() {
        PlayerPrefs.SetInt("SoundOn", SoundManager.Get().soundOn ? 1 : 0);
        PlayerPrefs.SetInt("MusicOn", SoundManager.Get().musicOn ? 1 : 0);
    }

    public bool GetSoundOn() {
        if (!PlayerPrefs.HasKey("SoundOn")) {
            return true;
        }
        return PlayerPrefs.GetInt("SoundOn") == 1;
    }

    public bool GetMusicOn() {
        if (!PlayerPrefs.HasKey("MusicOn")) {
            return true;
        }
        return PlayerPrefs.GetInt("MusicOn") == 1;
    }

    public bool GetBool(string id) {
        bool result = false;
        if (PlayerPrefs.HasKey(id)) {
            result = PlayerPrefs.GetInt(id) == 1;
        }
        else {
            // A missing key is stored as 1 while false is returned, so the first call for an id
            // gives false and later calls give true.
            PlayerPrefs.SetInt(id, 1);
        }

        return result;
    }

    // SAVED GAME
    public bool HasSavedGame(bool vsIa, bool fastGame) {
        int _vsIa = vsIa ? 1 : 0;
        int _fastGame = fastGame ? 1 : 0;
        // Example: vsIa true and fastGame false give the key gameData_1_0.
        return PlayerPrefs.HasKey("gameData_" + _vsIa + "_" + _fastGame);
    }

    public void DeleteSaveGame(CurrentGame g) {
        int _vsIa = g.enemyIsAI ? 1 : 0;
        int _fastGame = g.fastGame ? 1 : 0;
        PlayerPrefs.DeleteKey("gameData_" + _vsIa + "_" + _fastGame);
    }

    public void SaveCurrentGame(CurrentGame g) {
        int _vsIa = g.enemyIsAI ? 1 : 0;
        int _fastGame = g.fastGame ? 1 : 0;
        PlayerPrefs.SetString("gameData_" + _vsIa + "_" + _fastGame, g.ToSaveString());
    }

    public CurrentGame LoadGame(DeckPrefab _deck, bool vsIa, bool fastGame) {
        // With no saved data, the result is this freshly built game with a null deck, never null
        // itself.
        CurrentGame g = new CurrentGame(null);

        int _vsIa = vsIa ? 1 : 0;
        int _fastGame = fastGame ? 1 : 0;

        if (PlayerPrefs.HasKey("gameData_" + _vsIa + "_" + _fastGame)) {

            string stringData = PlayerPrefs.GetString("gameData_" + _vsIa + "_" + _fastGame);

            g.LoadFromString(stringData, _deck);
        }//else we load a void game

        return g;
    }//end LoadGame
}
