using UnityEngine;

// El panel que estara en la esquina inferior izq y en el centro de arriba
// Principalmente lleva un array con todos los DropSpot que hay
public class UIPlayerPanel : MonoBehaviour
{
    Player playerOwner;

    public UICardDropSpot[] dropSpots; // el panel es un padre y cada hijo es un cuadro carta-espacio

    public int playerIndex;

    /// <summary>
    /// The drop spots are refilled from the children, so their order follows the hierarchy order.
    /// </summary>
    void Start()
    {
        dropSpots = GetComponentsInChildren<UICardDropSpot>();
    }

    void Update()
    {

    }

    public void SetOwner(Player p)
    {
    }

    // Comprobar en todos los spots si la carta actual puede aplicarse en ellos o no
    public void CheckCurrentDropSpots(Card c)
    {
        foreach(UICardDropSpot s in dropSpots)
        {
            s.SetEnableToDropCurrentCard(c, playerIndex);
        }
    }

    public void DisableDroppables()
    {
        foreach (UICardDropSpot s in dropSpots)
        {
            s.DisableDroppable();
        }
    }

    public void RemoveCardFromPanel(Card.SpecificCardType type) // si el jugador pone double ace
    {
        // buscamos en todos los DropSpots si alguno tiene aplicada la carta a remover:
        foreach (UICardDropSpot s in dropSpots)
        {
            s.RemoveCardFromPanel(type);
        }
    }

    public void EmptySpotInPanel(Card.DroppableSpot spot)
    {
        foreach (UICardDropSpot s in dropSpots)
        {
            if(s.droppableSpot == spot)
            {
                s.EmptySpot();
            }
        }
    }

    // Pinta el panel con las cartas de un juego en curso
    public void PlaceCardsForLoadedGame(Player p)
    {
        // The playedCards slot i goes into dropSpots[i], so both must use the same order, and
        // dropSpots must be at least as long as playedCards.
        for (int i =0; i<p.playedCards.Length; i++)
        {
            Card c = p.playedCards[i];
            if (c != null && c.specificType != Card.SpecificCardType.NONE)
            {
                UICard uiMoveCard = Instantiate(UIGame.Get().playerCards.uiCardPrefab).GetComponent<UICard>();
                uiMoveCard.InitializeFromCardModel(c);
                uiMoveCard.GetComponent<UnityEngine.UI.Button>().interactable = true;
                this.dropSpots[i].ForceOnDropCard(uiMoveCard, true);
                uiMoveCard.ForceEndDrag();
            }
        }                
    }

}
