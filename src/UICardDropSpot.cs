/*
 * One drop target on the table, made of a highlight image and a container for the cards placed on
 * it. While a card is being dragged, the board calls SetEnableToDropCurrentCard, which asks the
 * game rules whether the card may go here and shows the highlight to match; DisableDroppable
 * undoes this. Drop, pointer enter and pointer exit are all ignored unless that flag is set.
 * Accepted cards are sent to the container through ForceOnDropCard, which can also place cards
 * without a drag while a game loads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICardDropSpot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

    public Card.DroppableSpot droppableSpot;
    public Image dropHighlight;
    public GameObject cardsContainer;

    public bool enableToDropCurrentCard;

    // Use this for initialization
    void Start() {
        // The spot starts unlit, and any children already in the container are cleared shortly
        // after.
        dropHighlight.gameObject.SetActive(false);
        EmptySpot();
    }

    // Update is called once per frame
    void Update() {

    }

    // BY LOGIC -> CHECK IF CARD CAN BE PLAYED IN THIS SPOT (CanPlayerPlayCardInSpot)
    public void SetEnableToDropCurrentCard(Card c, int slotOwnerIndex) {
        // The same result lights the highlight and decides whether OnDrop, OnPointerEnter and
        // OnPointerExit respond.
        bool canDrop = Main.Get().currentGame.CanPlayerPlayCardInSpot(c, slotOwnerIndex, droppableSpot);
        dropHighlight.gameObject.SetActive(canDrop);
        enableToDropCurrentCard = canDrop;
    }

    public void DisableDroppable() {
        dropHighlight.gameObject.SetActive(false);

        enableToDropCurrentCard = false;
    }


    public void OnDrop(PointerEventData eventData) {
        if(!enableToDropCurrentCard) {
            return;
        }
        // pointerDrag is the object being dragged; drags of objects without a UICard are ignored.
        UICard uiCard = eventData.pointerDrag.GetComponent<UICard>();
        if(uiCard != null) {
            ForceOnDropCard(uiCard);
        }
    }

    public void ForceOnDropCard(UICard uiCard, bool isGameLoading = false) {
        // The card is not moved here. These fields make UICard's end-of-drag code reparent it into
        // this container as the last child and then lock it. droppedOnSpot lets it choose the
        // speed-limit sprite.
        uiCard.originalParent = cardsContainer.transform;
        uiCard.setAsLastSibling = true;
        uiCard.disableDragAfterDragEnd = true;
        uiCard.droppedOnSpot = droppableSpot;

        RectTransform tRec = uiCard.GetComponent<RectTransform>();

        // Centred anchors and pivot, plus the container's position, put the card in the middle of
        // the spot.
        tRec.anchorMin = new Vector2(0.5f, 0.5f);
        tRec.anchorMax = new Vector2(0.5f, 0.5f);
        tRec.pivot = new Vector2(0.5f, 0.5f);
        tRec.position = cardsContainer.transform.position;

        //get comp of parent of this (this is the grid in order to know which panel is, cause cardsContainer is the direct parent of this, so we need the parent of the grid
        UIPlayerPanel panel = this.transform.parent.GetComponent<UIPlayerPanel>();
        // While loading, the card is only placed visually and TryPlayCard is not called.
        if(!isGameLoading) {
            UIGame.Get().TryPlayCard(uiCard, this, panel);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if(!enableToDropCurrentCard) {
            return;
        }
        if(eventData.pointerDrag == null) {
            return;
        }

        UICard uiCard = eventData.pointerDrag.GetComponent<UICard>();
        if(uiCard != null) {
            // The card remembers the spot it hovers over. On exit the field is reset only if it
            // still points here, so leaving this spot does not clear a spot that was entered
            // later.
            uiCard.placeholderParent = this.transform;
        }

    }

    public void OnPointerExit(PointerEventData eventData) {
        if(!enableToDropCurrentCard) {
            return;
        }
        if(eventData.pointerDrag == null) {
            return;
        }

        UICard uiCard = eventData.pointerDrag.GetComponent<UICard>();
        if(uiCard != null && uiCard.placeholderParent == this.transform) {
            uiCard.placeholderParent = uiCard.originalParent;
        }
    }

    //called by board to clean cards
    public void RemoveCardFromPanel(Card.SpecificCardType type) {
        // This searches the whole subtree and destroys every card of the given type, not just one.
        UICard[] cards = cardsContainer.GetComponentsInChildren<UICard>();
        foreach(UICard card in cards) {
            if(card.card.specificType == type) {
                Destroy(card.gameObject);
            }
        }
    }


    public void EmptySpot() {
        // Removal runs 0.01 seconds later through Invoke, which finds the method by name, so the
        // string must stay equal to EmptySpotDelayed.
        Invoke("EmptySpotDelayed", 0.01f);
    }

    public void EmptySpotDelayed() {
        int maxChildren = cardsContainer.transform.childCount;
        if(maxChildren > 0) {
            // Children are destroyed from the last index down to 0.
            for(int i = maxChildren - 1; i >= 0; i--) {
                Destroy(cardsContainer.transform.GetChild(i).gameObject);
            }
        }
    }
}
