using UnityEngine;

/// <summary>
/// The computer player. It moves its cards through the board's own drop spots, as a dragged card
/// would be moved, so the turn goes on exactly as for a person.
/// </summary>
public class IAPlayerController : MonoBehaviour {
    private static IAPlayerController instance;

    public static IAPlayerController Get() {
        return instance;
    }

    void Awake() {
        instance = this;
    }

    // The trash's last card is taken when it can be played at once and the hand has room for it
    public bool WantsToPickUpCardFromTrash() {
        CurrentGame g = Main.Get().currentGame;
        if(g.trash.Count == 0 || g.currentPlayer.hand.Count >= 7) {
            return false;
        }
        return FindSpot(g.trash[g.trash.Count - 1]) != null;
    }

    // Plays the first legal card of the hand, or throws the first card to the trash
    public void MakePlayerPlayCard(Player player) {
        UIGame uiGame = UIGame.Get();
        if(uiGame.playerCards.cards.Count == 0) {
            uiGame.TurnEnded();
            return;
        }

        UICard uiCard = uiGame.playerCards.cards[0];
        UICardDropSpot spot = uiGame.board.trashDrop;
        foreach(UICard c in uiGame.playerCards.cards) {
            UICardDropSpot legalSpot = FindSpot(c.card);
            if(legalSpot != null) {
                uiCard = c;
                spot = legalSpot;
                break;
            }
        }

        spot.ForceOnDropCard(uiCard);
        uiCard.ForceEndDrag();
    }

    UICardDropSpot FindSpot(Card c) {
        foreach(UIPlayerPanel panel in UIGame.Get().board.playerPanels) {
            foreach(UICardDropSpot s in panel.dropSpots) {
                if(Main.Get().currentGame.CanPlayerPlayCardInSpot(c, panel.playerIndex, s.droppableSpot)) {
                    return s;
                }
            }
        }
        return null;
    }
}
