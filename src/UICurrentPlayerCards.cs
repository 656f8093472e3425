/*
 * Builds and tracks the current player's hand as UICard objects under handPanel. ChangePlayer
 * destroys the old hand and creates one card per entry in the player's hand; AddCardtoPlayer
 * appends a single card. Both then schedule FixScaleHack to reset card scales.
 * SetCardsEnabledToDrag and FixScaleHack walk the cards list, while SetCardsAsAI searches
 * handPanel's children directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICurrentPlayerCards : MonoBehaviour {

    public GameObject uiCardPrefab;

    public GameObject handPanel;

    public List<UICard> cards;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// The exception flips the flag for matching cards. With b false and type X, every card is
    /// locked except X cards, which become draggable; with b true, only X cards are locked. The
    /// button's interactable flag follows the same value.
    /// </summary>
    public void SetCardsEnabledToDrag(bool b, Card.SpecificCardType exceptThisSpecificType = Card.SpecificCardType.NONE) {
        foreach(UICard card in cards) {
            bool isDraggable = b;

            if(exceptThisSpecificType != Card.SpecificCardType.NONE && card.card.specificType == exceptThisSpecificType) {
                isDraggable = !isDraggable;
            }

            card.dragAvailable = isDraggable;
            card.GetComponent<UnityEngine.UI.Button>().interactable = isDraggable;
        }
    }

    public void Initialize(CurrentGame g) {
        ChangePlayer(g.currentPlayer);
    }

    public void ChangePlayer(Player p) {
        int maxChildHold = handPanel.transform.childCount;

        // Children are destroyed from the last index down to 0.
        int cont = maxChildHold;
        while(cont > 0) {
            cont--;
            Destroy(handPanel.transform.GetChild(cont).gameObject);
        }

        // A new list replaces the old one, so it refers only to the new hand.
        cards = new List<UICard>();
        //instantiate new hand
        for(int i = 0; i < p.hand.Count; i++) {
            GameObject newCardGO = Instantiate(uiCardPrefab);
            UICard uiCard = newCardGO.GetComponent<UICard>();
            uiCard.card = p.hand[i];
            uiCard.transform.SetParent(handPanel.transform);
            uiCard.cardImage.sprite = p.hand[i].image2;

            cards.Add(uiCard);
        }

        // A zero-delay Invoke runs the scale reset later, after every card has been reparented. It
        // resets scale because SetParent keeps world scale by default.
        Invoke("FixScaleHack", 0f);
    }

    public void AddCardtoPlayer(Card newCard) {
        GameObject newCardGameObject = Instantiate(uiCardPrefab);
        UICard uiCard = newCardGameObject.GetComponent<UICard>();
        uiCard.InitializeFromCardModel(newCard);
        uiCard.transform.SetParent(handPanel.transform);
        cards.Add(uiCard);

        Invoke("FixScaleHack", 0f);
    }

    public void FixScaleHack() {
        foreach(UICard c in cards) {
            c.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void RemoveCardFromHand(UICard c) {
        // The card is only dropped from the list; its GameObject is left to the caller.
        if(cards.Contains(c)) {
            cards.Remove(c);
        }
    }

    public void Refresh(CurrentGame g) {
    }

    public void SetCardsAsAI(bool b) {
        UICard[] uiCards = handPanel.GetComponentsInChildren<UICard>();
        foreach(UICard uiCard in uiCards) {
            uiCard.SetAIControlled(b);
        }
    }
}
