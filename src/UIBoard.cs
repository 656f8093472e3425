/*
 * Manages the shared table: both sides' panels of played cards, the trash pile and the deck
 * highlight. Start registers one instance that callers reach through the static Get. Drag code
 * uses it to light the drop spots that accept the dragged card (StartDragginCard) and to turn them
 * all off again (ReleaseDroppableInteractions). Cards placed on the board or in the trash are new
 * copies of the card prefab that cannot be clicked or dragged. ChangePlayerBoard swaps the two
 * panel arrays, so after a swap the same position in AddCardToBoard picks a slot from the other
 * array.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoard : MonoBehaviour {

    private static UIBoard instance;

    public GameObject uiCardPrefab;
    public GameObject[] enemyPlayerPanel;
    public GameObject[] playerPanel;
    public GameObject trashPanel;
    public UIPlayerPanel[] playerPanels;

    public UICardDropSpot trashDrop;

    public GameObject deckGlow;

    public Button deckButton;

    // Use this for initialization
    void Start() {
        // The instance is set in Start, so Get returns null to any caller that runs before this
        // Start.
        instance = this;
        SetBoardGlowsVisible(false);
    }

    public void SetBoardGlowsVisible(bool b) {
        // When showing, each glow lights only if there is something to take: the deck glow needs a
        // non-empty deck, and the trash highlight needs at least one card in the trash container.
        // Hiding always turns both off.
        if(b) {
            //deck
            if(!Main.Get().currentGame.IsDeckEmpty()) {
                deckGlow.SetActive(true);
            }

            //trash
            if(trashDrop.cardsContainer.transform.childCount > 0) {
                trashDrop.dropHighlight.gameObject.SetActive(true);
            }

        }
        else {
            deckGlow.SetActive(false);
            trashDrop.dropHighlight.gameObject.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update() {

    }

    public static UIBoard Get() {
        return instance;
    }

    public void StartDragginCard(UICard uiCard) {
        foreach(UIPlayerPanel panel in playerPanels) {
            // Each player panel decides which of its own spots accept this card.
            panel.CheckCurrentDropSpots(uiCard.card);
        }

        // In debug mode the trash is offered even if the check below would skip it; the owner
        // index passed is -1.
        if(DebugUtils.Get() && DebugUtils.Get().useDebug) {
            trashDrop.SetEnableToDropCurrentCard(uiCard.card, -1);
        }

        // The trash is checked only when the current player had no trouble card played on them
        // last turn, or that card's specific type is NONE. Otherwise only a log line is written
        // and the trash drop is not re-evaluated.
        if(Main.Get().currentGame.currentPlayer.troubleCardPlayedLastTurnOnMeByEnemy == null || Main.Get().currentGame.currentPlayer.troubleCardPlayedLastTurnOnMeByEnemy.specificType == Card.SpecificCardType.NONE) {
            trashDrop.SetEnableToDropCurrentCard(uiCard.card, -1);
        }
        else {
            Debug.Log("Bug?" + Main.Get().currentGame.currentPlayer.troubleCardPlayedLastTurnOnMeByEnemy.specificType);
        }
    }

    public void ReleaseDroppableInteractions() {
        foreach(UIPlayerPanel panel in playerPanels) {
            panel.DisableDroppables();
        }
        trashDrop.DisableDroppable();
    }

    public void TryPlayCard(UICard uiCard) {
        ReleaseDroppableInteractions();
    }

    public void Initialize(CurrentGame g) {
    }

    public UICard GetCardFromTrash() {
        int count = trashDrop.cardsContainer.transform.childCount;
        if(count > 0) {
            // The last child is the newest card, because dropped cards are placed as the last
            // sibling. Returns null when the trash is empty.
            Transform trans = trashDrop.cardsContainer.transform.GetChild(count - 1);
            return trans.GetComponent<UICard>();
        }
        return null;
    }

    public void AddCardToBoard(Card c, int position) {
        GameObject newCard = Instantiate(uiCardPrefab);
        // Board copies are display only: the button is disabled and Draggable is removed, so they
        // cannot be picked up.
        newCard.GetComponent<Button>().interactable = false;
        Destroy(newCard.GetComponent<Draggable>());
        UICard uiCard = newCard.GetComponent<UICard>();
        uiCard.card = c;
        uiCard.cardImage.sprite = c.image2;
        // TROUBLE cards go to enemyPlayerPanel[position] and every other type goes to
        // playerPanel[position]; position must be a valid index into that array.
        if(c.type == Card.CardType.TROUBLE) {
            uiCard.transform.SetParent(enemyPlayerPanel[position].transform);
        }
        else {
            uiCard.transform.SetParent(playerPanel[position].transform);
        }
        // Resetting after reparenting puts the card at the panel's origin.
        uiCard.transform.localPosition = Vector3.zero;
    }

    public void AddCardToTrash(Card c) {
        GameObject newCard = Instantiate(uiCardPrefab);
        newCard.GetComponent<Button>().interactable = false;
        Destroy(newCard.GetComponent<Draggable>());
        UICard uiCard = newCard.GetComponent<UICard>();
        uiCard.card = c;
        uiCard.cardImage.sprite = c.image2;
        uiCard.transform.SetParent(trashPanel.transform);
        uiCard.transform.localPosition = Vector3.zero;
    }

    public void ChangePlayerBoard() {
        GameObject[] tmpPlayerBoard = enemyPlayerPanel;
        enemyPlayerPanel = playerPanel;
        playerPanel = tmpPlayerBoard;
    }


    public void CardDropped(PointerEventData eventData) {
    }

    public void RemoveLastUICardFromPlayerPanel(int playerIndex, Card.SpecificCardType type) {
        // Every panel with a matching playerIndex is told; if none matches, nothing happens.
        foreach(UIPlayerPanel panel in playerPanels) {
            if(panel.playerIndex == playerIndex) {
                panel.RemoveCardFromPanel(type);
            }
        }
    }

    public void EmptySpotInPanel(int playerIndex, Card.DroppableSpot spot) {
        foreach(UIPlayerPanel panel in playerPanels) {
            if(panel.playerIndex == playerIndex) {
                panel.EmptySpotInPanel(spot);
            }
        }
    }
}
