/*
 * Runs the on-screen turn loop for the game held in Main: it builds the board, cars, score bar and
 * hand from that model, lets the current player draw from deck or trash, passes a dropped card to
 * the model, and waits for animations before ending the turn or letting the same player act again.
 * The flags madeTK, canPickCardAgain and canPlayerPickACard carry state from TryPlayCard to
 * ContinueAfterAnim and allow one draw per turn. AI turns run as delayed Invoke calls from
 * IAPickCard to IAPlayCard, with aiBlockerPanel covering input meanwhile. ChangePlayer shows the
 * hand-over panel, and OnAcceptNextPlayerTurn starts the next turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGame : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so Get returns null until a UIGame has started.
    /// </summary>
    private static UIGame instance = null;

    public UIBoard board;
    public UICars cars;
    public UICurrentPlayerCards playerCards;
    public UITopOptions topOptions;
    public UIPanelWinner panelWinner;
    public UIResults results;

    public UICardDescription cardDescription;

    public UIChangePlayer uiChangePlayer;
    public UICardPlayed uiCardPlayed;

    public GameObject aiBlockerPanel;

    UIIngameAnimationsHandler uiAnimations;

    /// <summary>
    /// Static, so it keeps its value across a scene load; ResumeLoadedGame clears it, so a saved
    /// table is rebuilt on one Start only.
    /// </summary>
    public static bool gameIsLoaded = false;

    public UICard baseCardPrefab;

    [Header("DEBUG")]
    public UIRules rulesCanvasDEBUG;
    public UILoadingScreen loadingScreenCanvasDEBUG;

    /// <summary>
    /// Holds PlayCard's result until ContinueAfterAnim reads it and clears it.
    /// </summary>
    bool madeTK;
    /// <summary>
    /// Set when a safety lands on a panel without a TK; ContinueAfterAnim clears it and lets the
    /// same player draw again.
    /// </summary>
    bool canPickCardAgain;
    /// <summary>
    /// Limits drawing to one card per turn; ChangePlayer, a TK and an extra safety draw set it back
    /// to true.
    /// </summary>
    bool canPlayerPickACard = true;

    #region UnityMehotds
    public static UIGame Get()
    {
        return instance;
    }

    void Start()
    {
        instance = this;

        // Must run before ChangePlayer below, which uses topOptions, playerCards and board.
        Initialize(Main.Get().currentGame);

        uiAnimations = GetComponent<UIIngameAnimationsHandler>();

        rulesCanvasDEBUG.gameObject.SetActive(true);
        loadingScreenCanvasDEBUG.gameObject.SetActive(true);

        UILoadingScreen.Get().Close();
        UIRules.Get().Close();

        ChangePlayer();

        SoundManager.Get().PlayMusic(SoundManager.MusicType.Ingame);

        if (gameIsLoaded)
        {
            // Runs 0.1 s later rather than inside Start; Invoke finds the method by this string,
            // so a rename must also change it.
            Invoke("ResumeLoadedGame", 0.1f);
        }
    }

    /// <summary>
    /// Rebuilds the saved table by making a UICard for each model card and force-dropping it: trash
    /// cards onto trashDrop, and played cards onto each player's panel. board.playerPanels is
    /// indexed like g.players, so both lists must be in the same order.
    /// </summary>
    public void ResumeLoadedGame()
    {
        gameIsLoaded = false;
        CurrentGame g = Main.Get().currentGame;
        List<Card> trash = g.trash;
        foreach (Card c in trash)
        {
            UICard uiTrashCard = Instantiate(board.uiCardPrefab).GetComponent<UICard>();
            uiTrashCard.GetComponent<UnityEngine.UI.Button>().interactable = true;
            uiTrashCard.InitializeFromCardModel(c);
            board.trashDrop.ForceOnDropCard(uiTrashCard, true);
            uiTrashCard.ForceEndDrag();
        }
        for (int i = 0; i < g.players.Count; i++)
        {
            Player p = g.players[i];
            board.playerPanels[i].PlaceCardsForLoadedGame(p);
        }

        if (!Main.Get().currentGame.currentPlayer.isIA)
        {
            board.SetBoardGlowsVisible(true);
        }

        cars.RefreshInmediate(Main.Get().currentGame);
    }
    #endregion

    #region UIMehods
    public void Initialize(CurrentGame g)
    {
        topOptions.Initialize(g);
        playerCards.Initialize(g);
        cars.Initialize(g);
        board.Initialize(g);
    }

    public void GetCardFromDeck()
    {
        // Refuses at 7 or more cards or after this turn's draw; for example, a 7-card hand can't
        // draw and must play first.
        if (Main.Get().currentGame.currentPlayer.hand.Count >= 7 || !canPlayerPickACard)
        {
            return;
        }

        // Returns null when the deck is empty; the hand is then unchanged, but the draw still
        // counts as used.
        Card c = Main.Get().currentGame.CurrentPlayerPickCardFromDeck();

        if (c != null)
        {
            playerCards.AddCardtoPlayer(c); // posiblemente null si se acababa la baraja
        }

        playerCards.SetCardsEnabledToDrag(true);

        // Called only after a deck draw.
        Main.Get().currentGame.currentPlayer.MissedChanceToPlayTK();

        // The debug showAICards switch shows an AI hand face up.
        if (DebugUtils.Get() && DebugUtils.Get().showAICards)
        {
            playerCards.SetCardsAsAI(false);
        }
        else
        {
            playerCards.SetCardsAsAI(Main.Get().currentGame.currentPlayer.isIA);
        }

        board.SetBoardGlowsVisible(false);

        canPlayerPickACard = false;
    }

    public void GetCardFromTrash()
    {
        if (Main.Get().currentGame.currentPlayer.hand.Count >= 7 || !canPlayerPickACard)
        {
            return;
        }

        // With no card on the trash the method returns before the draw flag is used, so the player
        // can still draw from the deck.
        UICard uiC = board.GetCardFromTrash();

        if (uiC == null)
        {
            return;
        }

        // The board's UICard is destroyed here, and the model card reaches the hand through
        // AddCardtoPlayer below.
        DestroyImmediate(uiC.gameObject);

        Card c = Main.Get().currentGame.CurrentPlayerPickCardFromTrash();
        if (c != null)
        {
            playerCards.AddCardtoPlayer(c); // posiblemente null si se acababa la baraja
        }

        playerCards.SetCardsEnabledToDrag(true);

        playerCards.SetCardsAsAI(Main.Get().currentGame.currentPlayer.isIA);
        board.SetBoardGlowsVisible(false);


        canPlayerPickACard = false;
    }

    public void StartDragginCard(UICard uiCard)
    {
        board.StartDragginCard(uiCard);
    }

    public void ReleaseDroppableInteractions()
    {
        board.ReleaseDroppableInteractions();
    }

    /// <summary>
    /// playerIndex stays -1 when no panel is given, and then no target player is read. The two slot
    /// checks and the countered trouble are read before PlayCard, because the model changes after
    /// that call.
    /// </summary>
    public void TryPlayCard(UICard uiCard, UICardDropSpot uiSpot, UIPlayerPanel uiPlayerPanel)
    {
        // la carta se ha lanzado en en la cama que toca?
        // si es asi hemos de procesarlo en el CurrentGame
        int playerIndex = -1;
        if (uiPlayerPanel != null)
        {
            playerIndex = uiPlayerPanel.playerIndex;
        }

        CurrentGame g = Main.Get().currentGame;

        // These store the last distance and score before the model changes.
        cars.SaveLastDistanceValue();
        topOptions.SaveLastScoreValue();

        // What the play will take off the table is read before the model changes, so the board can
        // drop those cards too.
        Player target = playerIndex >= 0 ? g.players[playerIndex] : null;
        // A card dropped on LEFT_UP itself doesn't empty that slot, so this stays false even when
        // the card would clear it.
        bool clearsLeftUp = target != null && target.ThisCardClearsLeftUpSlot(uiCard.card) && uiSpot.droppableSpot != Card.DroppableSpot.LEFT_UP;
        bool clearsMiddleUp = target != null && (target.ThisCardClearsSpeedLimitSlot(uiCard.card) || uiCard.card.specificType == Card.SpecificCardType.SOLUTION_SPEEDLIMIT);
        Card counteredTrouble = target != null ? target.troubleCardPlayedLastTurnOnMeByEnemy : null;

        madeTK = g.PlayCard(uiCard.card, uiSpot.droppableSpot, playerIndex);

        if (clearsLeftUp)
        {
            RemoveLeftUpSlotForPlayer(playerIndex);
        }
        if (clearsMiddleUp)
        {
            RemoveMiddleUpSlotForPlayer(playerIndex);
        }
        // TK: the countered trouble's UI card is taken off the target panel, two cards are drawn,
        // and another draw is allowed.
        if (madeTK)
        {
            board.RemoveLastUICardFromPlayerPanel(playerIndex, counteredTrouble.specificType);
            MadeTK();
            canPlayerPickACard = true;
        }

        // Can't be true together with madeTK, so ContinueAfterAnim sees at most one of the two
        // flags.
        if (!madeTK && uiCard.card.type == Card.CardType.SAFETY && uiSpot.droppableSpot != Card.DroppableSpot.TRASH)
        {
            canPickCardAgain = true;
            canPlayerPickACard = true;
        }

        if (uiCard.card.type == Card.CardType.DISTANCE && uiSpot.droppableSpot != Card.DroppableSpot.TRASH)
        {
            uiCard.cardImage.enabled = false;
            uiCard.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }

        uiCard.SetAIControlled(false);

        PlaySoundIfNeeded(uiCard, uiSpot);

        // Stays blocked until ContinueAfterAnim, which runs when the animations end.
        BlockInput(true);

        if (DebugUtils.Get() && DebugUtils.Get().AiPlayAlong)
        {
            // With AiPlayAlong there are no animations, so ContinueAfterAnim runs at once, before
            // the card is removed from the hand below.
            ContinueAfterAnim();
        }
        else
        {
            uiAnimations.CheckAnimationsToShow(uiCard, uiSpot, ContinueAfterAnim); //onEnded
        }

        playerCards.RemoveCardFromHand(uiCard);
    }

    /// <summary>
    /// With neither flag set, the turn ends after 0.1 s. After a TK an AI player is scheduled to
    /// play again and input stays blocked. After an extra safety draw an AI is scheduled to draw,
    /// while a human gets input back, a hand that can't be dragged and the draw glows.
    /// </summary>
    public void ContinueAfterAnim() // la llamada del uiAnims
    {
        BlockInput(false);

        if (!madeTK && !canPickCardAgain)
        {
            // Invoked by name; TurnEnded is the string.
            Invoke("TurnEnded", 0.1f);
        }
        else
        {
            if (madeTK && Main.Get().currentGame.currentPlayer.isIA)
            {
                Invoke("IAPlayCard", DebugUtils.Get().AiPlayAlong ? 0.1f : 1f);
                BlockInput(true);
            }
            madeTK = false;
            if (canPickCardAgain)
            {
                canPickCardAgain = false;
                if (Main.Get().currentGame.currentPlayer.isIA)
                {
                    playerCards.SetCardsAsAI(Main.Get().currentGame.currentPlayer.isIA);
                    Invoke("IAPickCard", DebugUtils.Get().AiPlayAlong ? 0.1f : 1f);
                    BlockInput(true);
                }
                else
                {
                    BlockInput(false);
                    playerCards.SetCardsEnabledToDrag(false);
                    playerCards.SetCardsAsAI(Main.Get().currentGame.currentPlayer.isIA);
                    board.SetBoardGlowsVisible(true);
                }
            }
        }
    }

    /// <summary>
    /// Ends the turn in the model, then picks one of three screens. If the whole match is over, it
    /// shows the winner and deletes the save. If only this hand is over, it shows the results with
    /// their continue button. Otherwise it hands over to the next player and saves the game.
    /// </summary>
    public void TurnEnded()
    {
        CurrentGame g = Main.Get().currentGame;
        g.EndTurn();

        // ¿ha terminado el juego?
        //      ¿ha terminado todo el juego? -> mostrar panel de fin del juego
        //      si no -> muestra panel de resultados de la partida
        // si no:
        //      cambio de jugador
        if (g.gameEnded)
        {
            if (g.DoesWholeGameEndInCurrentGame())
            {
                panelWinner.gameObject.SetActive(true);
                panelWinner.ShowWinner(g.winner, g.winnerPlayerIndex);

                SoundManager.Get().PlaySound(SoundManager.SoundType.ScreenWinner);

                PlayerProfile.Get().DeleteSaveGame(g);
            }
            else
            {
                results.gameObject.SetActive(true);
                results.RefreshData(Main.Get().currentGame);
            }
        }
        else
        {
            playerCards.ChangePlayer(g.currentPlayer);
            ChangePlayer();
            PlayerProfile.Get().SaveCurrentGame(g);
        }
    }

    /// <summary>
    /// Closes the hand-over panel that ChangePlayer opened. An AI then draws after the delay under
    /// blocked input, while a human sees the draw glows.
    /// </summary>
    public void OnAcceptNextPlayerTurn()
    {
        uiChangePlayer.Close();
        if (Main.Get().currentGame.currentPlayer.isIA)
        {
            Invoke("IAPickCard", DebugUtils.Get().AiPlayAlong ? 0.1f : 1f);
            BlockInput(true);
        }
        else
        {
            board.SetBoardGlowsVisible(true);
        }
        cars.RefreshInmediate(Main.Get().currentGame); // para enseñar la distancia fija que habia
    }

    /// <summary>
    /// Draws from the trash or the deck as the AI controller chooses, then plays after 0.1 s with
    /// AiPlayAlong or 1 s without.
    /// </summary>
    public void IAPickCard()
    {
        if (IAPlayerController.Get().WantsToPickUpCardFromTrash())
        {
            GetCardFromTrash();
        }
        else
        {
            GetCardFromDeck();
        }

        Invoke("IAPlayCard", DebugUtils.Get().AiPlayAlong ? 0.1f : 1f);
    }

    public void IAPlayCard()
    {
        IAPlayerController.Get().MakePlayerPlayCard(Main.Get().currentGame.currentPlayer);
    }

    /// <summary>
    /// Starts a player's turn with a new draw allowed. If an enemy played a trouble on this player
    /// last turn, the safety type that counters it is passed on with the hand set not to drag. With
    /// an empty deck the deck button is disabled and the hand can be dragged at once, so the player
    /// plays without drawing.
    /// </summary>
    public void ChangePlayer()
    {
        canPlayerPickACard = true;

        CurrentGame g = Main.Get().currentGame;

        uiChangePlayer.Show(g.currentPlayer);

        topOptions.RefreshInmediate(g);

        Card.SpecificCardType safetyCounter = Card.SpecificCardType.NONE;
        if (g.currentPlayer.troubleCardPlayedLastTurnOnMeByEnemy != null)
        {
            safetyCounter = Card.GiveSafetyCounterFroTrouble(g.currentPlayer.troubleCardPlayedLastTurnOnMeByEnemy.specificType);
        }
        playerCards.SetCardsEnabledToDrag(false, safetyCounter);

        if (Main.Get().currentGame.IsDeckEmpty())
        {
            board.deckButton.interactable = false;
            playerCards.SetCardsEnabledToDrag(true);
            board.SetBoardGlowsVisible(false);
        }
        else
        {
            board.deckButton.interactable = true;
        }

        playerCards.SetCardsAsAI(g.currentPlayer.isIA);
    }

    public void ToggleScore()
    {
        results.gameObject.SetActive(!results.gameObject.activeInHierarchy);
        results.RefreshData(Main.Get().currentGame);
    }

    public void QuitGame()
    {
        UILoadingScreen.Get().Open();
        // Loads the "main" scene after one second through DelayedQuitGame.
        Invoke("DelayedQuitGame", 1f);

        Debug.Log("TODO, save del juego");
    }

    public void ContinueToNextGameIfLongGame()
    {
        Main.Get().currentGame.ContinueToNextGame();
        // The scene is built again from the model, so the next hand starts on the screen.
        Main.Get().LaunchGame();
    }

    public void DelayedQuitGame()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Called from TryPlayCard after the model has cleared that player's LEFT_UP slot.
    /// </summary>
    public void RemoveLeftUpSlotForPlayer(int playerIndex)
    {
        board.EmptySpotInPanel(playerIndex, Card.DroppableSpot.LEFT_UP);
        Debug.Log("RemoveLeftUpSlotForPlayer " + playerIndex);
    }

    /// <summary>
    /// Called from TryPlayCard when the card clears the speed-limit slot or is a
    /// SOLUTION_SPEEDLIMIT.
    /// </summary>
    public void RemoveMiddleUpSlotForPlayer(int playerIndex)
    {
        board.EmptySpotInPanel(playerIndex, Card.DroppableSpot.UP_MIDDLE);
        Debug.Log("RemoveMiddleUpSlotForPlayer " + playerIndex);
    }

    public void CardClickedToViewDescription(UICard card)
    {
        cardDescription.Open(card);
    }

    //this is used if the player made TK and needs to pick up 2 cards instead of 1.
    public void MadeTK()
    {
        uiCardPlayed.isTK = true;
        Card c = Main.Get().currentGame.CurrentPlayerPickCardFromDeck(true);

        if (c != null)
        {
            playerCards.AddCardtoPlayer(c);
        }

        Card c2 = Main.Get().currentGame.CurrentPlayerPickCardFromDeck(true);
        if (c2 != null)
        {
            playerCards.AddCardtoPlayer(c2);
        }

        playerCards.SetCardsEnabledToDrag(true);
        board.SetBoardGlowsVisible(false);
    }

    /// <summary>
    /// A trash drop plays only the trash sound. Otherwise the sounds add up, one per matching check
    /// below: a distance card plays ScoreChange, and SOLUTION_GO plays CardPlayedGO but is left out
    /// of the plain solution sound.
    /// </summary>
    public void PlaySoundIfNeeded(UICard uiCard, UICardDropSpot uiSpot)
    {
        if (uiSpot.droppableSpot == Card.DroppableSpot.TRASH)
        {
            SoundManager.Get().PlaySound(SoundManager.SoundType.SendCardToTrash);

            return;
        }

        switch (uiCard.card.specificType)
        {
            case Card.SpecificCardType.TROUBLE_FLATTIRE:
                SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedFlatTire);
                break;
            case Card.SpecificCardType.TROUBLE_CRASH:
                SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedCrash);
                break;
            case Card.SpecificCardType.TROUBLE_FUEL:
                SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedFuel);
                break;
            case Card.SpecificCardType.TROUBLE_STOP:
                SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedStop);
                break;
            case Card.SpecificCardType.SOLUTION_GO:
                SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedGO);
                break;
        }

        if (uiCard.card.type == Card.CardType.DISTANCE)
        {
            SoundManager.Get().PlaySound(SoundManager.SoundType.ScoreChange);
        }

        if (uiCard.card.type == Card.CardType.SOLUTION && uiCard.card.specificType != Card.SpecificCardType.SOLUTION_GO)
        {
            SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedSolution);
        }

        if (uiCard.card.type == Card.CardType.SAFETY)
        {
            SoundManager.Get().PlaySound(SoundManager.SoundType.CardPlayedSafety);
        }
    }

    /// <summary>
    /// The panel covers the screen's input while the AI plays or animations run.
    /// </summary>
    public void BlockInput(bool b)
    {
        aiBlockerPanel.SetActive(b);
    }
    #endregion

    #region DEBUG METHODS

    public void Debug1000Millas()
    {
        Debug.Log("100000000000000 millas");
        // Sets distance to 900 for testing.
        Main.Get().currentGame.currentPlayer.distance = 900;
    }

    public void Debug5000Score()
    {
        Debug.Log("5000 score");
        // RefreshArray is called after the field is set, so the debug score is written through the
        // player's score data.
        Main.Get().currentGame.currentPlayer.scoresData.JourneyCards = 5100;
        Main.Get().currentGame.currentPlayer.scoresData.RefreshArray();
    }

    public void ToggleAIPlayAlone()
    {
        DebugUtils.Get().AiPlayAlong = !DebugUtils.Get().AiPlayAlong;
    }
    #endregion
}
