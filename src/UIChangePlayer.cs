using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is in charge to show when the turn changed to the next player
/// </summary>
public class UIChangePlayer : MonoBehaviour
{
    public Text playerName; // the player name
    public Image playerImage01; // the player color 01
    public Image playerImage02; // the player color 02
    public GameObject playerImage; // the player image
    public GameObject robotImage; // the robot image
    /// <summary>
    /// Read only when IaPlayAloneDebug runs, so it holds the player from the latest Show.
    /// </summary>
    private Player debugPlayer; // the player used by the debug play

    /// <summary>
    /// Start, for now does nothing
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// Update, for now does nothing
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// Show the change next player window
    /// </summary>
    /// <param name="player">The next player to show</param>
    public void Show(Player player)
    {
        gameObject.SetActive(true);
        // set the player name
        playerName.text = player.name;
        // set the player colors
        playerImage01.color = Main.Get().playersColors[player.playerColorIndex].color02;
        playerImage02.color = Main.Get().playersColors[player.playerColorIndex].color01;
        // if if has to show the player image
        playerImage.SetActive(!player.isIA);
        // or the robot
        robotImage.SetActive(player.isIA);
        // The delayed call runs after debugPlayer is set on the next line. If Show is called twice
        // within 0.1 s, both calls see the second player.
        Invoke(nameof(IaPlayAloneDebug), 0.1f);
        debugPlayer = player;
    }

    /// <summary>
    /// This method manages the debug to play alone, without the user interactions
    /// </summary>
    public void IaPlayAloneDebug()
    {
        // if it is debug
        if (debugPlayer.isIA && DebugUtils.Get().AiPlayAlong)
        {
            // accept the change player
            UIGame.Get().OnAcceptNextPlayerTurn();
        }
    }

    /// <summary>
    /// Close this window
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
