/*
 * Shows the match winner and allows a replay. ShowWinner sets the name, tints two images with that
 * player's colours from Main, and shows a human or robot picture. ReplayGame opens the loading
 * screen, creates a new game from the current one, and launches it one second later through
 * WaitToLoad.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelWinner : MonoBehaviour
{
    public Text playerName;
    public Image playerColor01;
    public Image playerColor02;

    public GameObject playerImage;
    public GameObject robotImage;

    void Start()
    {

    }


    void Update()
    {

    }

    public void ShowWinner(Player p, int playerIndex)
    {
        playerName.text = p.name;
        // playerIndex indexes Main.playersColors, so it must be within that array.
        Color c1 = Main.Get().playersColors[playerIndex].color01;
        Color c2 = Main.Get().playersColors[playerIndex].color02;
        playerColor01.color = c1;
        playerColor02.color = c2;
        playerImage.SetActive(!p.isIA);
        robotImage.SetActive(p.isIA);
    }

    public void ReplayGame()
    {
        CurrentGame currentGame = Main.Get().currentGame;
        UILoadingScreen.Get().Open();
        Main.Get().CreateGame(currentGame);
        Invoke("WaitToLoad", 1f);
    }

    public void WaitToLoad()
    {
        Main.Get().LaunchGame();
    }

    public void OnEnable()
    {
        SoundManager.Get().PlaySound(SoundManager.SoundType.ScoreChange);
    }
}
