using UnityEngine;

// esta clase maneja las animaciones, como las cartas o iconos
// que vuelan cuando se da una situacion concreta con una
// carta concreta.

// Al ser lanzada una carta el UIGame llama aqui para
// que se chequeen todas esas animaciones.
// cuando terminan, se recupera el control normal del
// flujo del juego
public class UIIngameAnimationsHandler : MonoBehaviour
{
    System.Action onEndedAnims;

    UIGame uiGame;

    UIAnimateable[] uiAnimables;

    void Start()
    {
        uiGame = GetComponent<UIGame>();

        // Order matters: OnNextAnimation walks this array in order, so the played card runs before
        // the cars and the score.
        uiAnimables = new UIAnimateable[]
            {
                uiGame.uiCardPlayed,
                uiGame.cars,
                uiGame.topOptions
            };
    }

    // Es llamada desde UIGame
    public void CheckAnimationsToShow(UICard uiCard, UICardDropSpot uiSpot, System.Action onEndedAction)
    {
        onEndedAnims = onEndedAction;

        // droppear en el trash no tiene animaciones:
        if(uiSpot.droppableSpot == Card.DroppableSpot.TRASH)
        {
            AllAnimationsEnded();            
            return;
        }

        // Each cache call queues an animation that calls OnNextAnimation when it finishes, which
        // chains them.
        uiGame.uiCardPlayed.CacheCardAnimation(uiCard.card, OnNextAnimation); // carta custom que va a la pila de cartas jugadas por el player
        if(uiCard.card.type == Card.CardType.DISTANCE)
        {
            uiGame.cars.CacheCarAnimation(OnNextAnimation);
        }
        uiGame.topOptions.CacheScoreAnimation(OnNextAnimation);

        // si hay alguna animacion:
        OnNextAnimation();
    }

    // es llamada cada vez que una animacion ha terminado:
    public void OnNextAnimation()
    {
        foreach (UIAnimateable uiAnimacion in uiAnimables)
        {
            if(uiAnimacion.HasAnimationToShow())
            {
                uiAnimacion.ShowNow();

                if(!uiAnimacion.concurrent)
                {
                    return;
                }
            }
        }

        // Por si alguna animacion es acumulativa y se salta el checkedAnimation que falta
        foreach (UIAnimateable uiAnimacion in uiAnimables)
        {
            if (uiAnimacion.animating)
            {
                return;
            }
        }
        
        // si se han acabado:
        AllAnimationsEnded();
    }

    // es llamada cuando la ultima animacion ha terminado
    public void AllAnimationsEnded()
    {
        // se recupera el hilo normal del UIGame
        if (onEndedAnims != null)
        {
            onEndedAnims();
        }
    }
}
