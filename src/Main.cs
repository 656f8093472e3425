/*
 * Keeps one game-state object alive across scene loads. The first Main to wake becomes the static
 * instance returned by Get and survives scene changes, while later copies destroy themselves.
 * Menus build currentGame with either CreateGame overload. Each overload pairs the child
 * DeckPrefab with two fresh players and makes the first one current. LaunchGame then loads the
 * game scene. When a debug helper is present and enabled, Awake instead takes a prepared game,
 * deals six cards to each player and sets player one current, so the game scene can run without
 * the menus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// This class contains all the information needed in between scenes
public class Main : MonoBehaviour {
    [System.Serializable]
    public class PlayerColors {
        public Color color01;
        public Color color02;
    }

    public PlayerColors[] playersColors;
    private static Main instance;
    public CurrentGame currentGame;
    [HideInInspector]
    public DeckPrefab deck;
    public CardsInformation cardsInformation;

    public static Main Get() {
        return instance;
    }

    void Awake() {
        if (instance) {
            // Destroying the whole GameObject removes the duplicate's other components too, and
            // the return keeps it from overwriting instance.
            Destroy(gameObject);//some other GameManager already exists
            return;
        }
        //this will be the one true instance
        DontDestroyOnLoad(gameObject);
        instance = this;

        // Found on a child object, so the deck must sit under this GameObject; it is hidden in the
        // Inspector because it is filled here rather than assigned.
        deck = GetComponentInChildren<DeckPrefab>();

        if (DebugUtils.Get() != null && DebugUtils.Get().useDebug) {
            currentGame = DebugUtils.Get().debugGame;
            if (DebugUtils.Get().usefakeDeck) {
                deck = DebugUtils.Get().fakeDeck;
            }

            // We add the deck to the currentGame.deck so it's like if it were just create it
            currentGame.FillDeck(deck);

            //Player1
            currentGame.players[0].AddCardsToHand(currentGame.deck.GetRandomCards(6));            
            // Only an empty played-cards array is replaced, with five slots, so a debug game that
            // already has played cards keeps them.
            if (currentGame.players[0].playedCards == null)  currentGame.players[0].playedCards = new Card[5];

            //Player2
            currentGame.players[1].AddCardsToHand(currentGame.deck.GetRandomCards(6));
            if (currentGame.players[1].playedCards == null)  currentGame.players[1].playedCards = new Card[5];

            currentGame.SetCurrentPlayer(currentGame.players[0]);
            // Cleared for both players so that no trouble card counts as played on them last turn
            // when the debug game starts.
            currentGame.players[0].troubleCardPlayedLastTurnOnMeByEnemy = null;
            currentGame.players[1].troubleCardPlayedLastTurnOnMeByEnemy = null;
        }
    }
    
    // Create the game the standard way
    public void CreateGame(CurrentGame g) {

        currentGame = new CurrentGame(deck);
        currentGame.fastGame = g.fastGame;

        Player player01 = g.players[0];
        Player player02 = g.players[1];
        currentGame.enemyIsAI = g.enemyIsAI;
        
        // The fresh players copy only name, AI flag and colour index from the template, so any
        // hand or played cards the template holds are not carried into the new game.
        Player player = new Player();
        player.name = player01.name;
        player.isIA = player01.isIA;
        player.playerColorIndex = player01.playerColorIndex;

        Player player1 = new Player();
        player1.name = player02.name;
        player1.isIA = player02.isIA;
        player1.playerColorIndex = player02.playerColorIndex;

        currentGame.AddPlayer(player);
        currentGame.AddPlayer(player1);

        currentGame.SetCurrentPlayer(player);
    }

    // Create the game the standard way
    public void CreateGame(bool vsAI, bool gameTypeFast) {

        currentGame = new CurrentGame(deck);
        currentGame.fastGame = gameTypeFast;
        
        // This player's isIA is never set, so in this overload only the second seat can be AI.
        Player player = new Player();
        player.name = "JUGADOR 1";
        player.playerColorIndex = 0;
        currentGame.enemyIsAI = vsAI;

        Player player1 = new Player();
        // Example: vsAI true gives the second player the robot name and the AI flag; false gives
        // the second human name and leaves the flag false.
        player1.name = vsAI ? "ROBOT" : "JUGADOR 2";
        player1.isIA = vsAI;
        player1.playerColorIndex = 1;

        currentGame.AddPlayer(player);
        currentGame.AddPlayer(player1);

        currentGame.SetCurrentPlayer(player);
    }

    public void LaunchGame() {
        SceneManager.LoadScene("GamePerSe");
    }
    
}
