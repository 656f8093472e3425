/*
 * Runs the game selection panel, where two toggles choose the opponent type and game speed.
 * Starting a game may first show an interstitial ad. It then either offers that mode's saved game
 * through a panel or creates a new game. Both paths open the loading screen and launch one second
 * later through WaitToLoad.
 */
using Widow.Ads;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine;

public class UIGameSelection : MonoBehaviour
{
    public Toggle vsAI;
    public Toggle gameTypeFast;
    public GameObject panelgameSaved;

	public void Close()
    {
        gameObject.SetActive(false);
    }

    public void ShowRules()
    {
        UIRules.Get().Open();
    }

    public void AcceptStartGame()
    {
        if (PlayerPrefs.HasKey("removeAds"))
        {
            ApplyStartGame();
        }
        else
        {
            // If ShowVideo returns false, the game starts at once; otherwise the callback starts
            // it whether or not the ad finished.
            if (!Ads.instance.ShowVideo("InterstitialVideo", null, (bool adFinished, AdNetworks adnetwork) =>
            {
                ApplyStartGame();
            }))
            {
                ApplyStartGame();
            }
        }
    }
    
    private void ApplyStartGame()
    {
        if (PlayerProfile.Get().HasSavedGame(vsAI.isOn, gameTypeFast.isOn))
        {
            panelgameSaved.SetActive(true);
        }
        else
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        UILoadingScreen.Get().Open();
        Main.Get().CreateGame(vsAI.isOn, gameTypeFast.isOn);
        // Invoke looks the method up by name, so renaming WaitToLoad breaks this launch.
        Invoke("WaitToLoad", 1f);
    }

    public void ResumeSavedGame()
    {
        UIGame.gameIsLoaded = true;

        UILoadingScreen.Get().Open();
        Main.Get().currentGame = PlayerProfile.Get().LoadGame(Main.Get().deck, vsAI.isOn, gameTypeFast.isOn);
        Invoke("WaitToLoad", 1f);
    }

    public void WaitToLoad()
    {
        Main.Get().LaunchGame();
    }

    public void SetGameType()
    {

    }

    public void SetGamePlayers()
    {

    }

    public void ToggleCloseSavePanel()
    {
        panelgameSaved.SetActive(false);
    }

}
