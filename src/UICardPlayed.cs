using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// When a card is played, this class handels the animation that is going to be shown to all the players
/// </summary>
public class UICardPlayed : UIAnimateable
{
    private Animator animator; // animator component
    public Image cardImage; // the card image
    public Text text; // the card type text
    /// <summary>
    /// Used as a stack: ShowNow shows the last card added and End removes it, so queued cards play
    /// newest first. Only the onEnd from the latest CacheCardAnimation call is kept, and it runs
    /// once the list is empty.
    /// </summary>
    private List<Card> cardsToShow; // the list of cards to show
    public bool isTK; // if the next card shown uses the TK label

    /// <summary>
    /// Start, get the animator
    /// </summary>
    private void Start()
    {
        // get the animator component
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// This method manages the active cards
    /// </summary>
    /// <param name="c">The card to show</param>
    /// <param name="onEnd">The action to execute when all the cards has ended</param>
    public void CacheCardAnimation(Card c, System.Action onEnd)
    {
        // if the list is null
        if (cardsToShow == null)
        {
            // create a new list
            cardsToShow = new List<Card>();
        }
        // add the card
        cardsToShow.Add(c);
        // set the action
        onEndedAnims = onEnd;
    }

    /// <summary>
    /// This method is in charge to check if it has to show animations
    /// </summary>
    /// <returns>If it has to show animation</returns>
    public override bool HasAnimationToShow()
    {
        // if the array its null
        if (cardsToShow == null)
        {
            // create a new array
            cardsToShow = new List<Card>();
        }
        // check if it has animations to show
        return cardsToShow != null && cardsToShow.Count > 0;
    }

    /// <summary>
    /// This method is in charge to show all the animations to the players
    /// </summary>
    public override void ShowNow()
    {
        // The list must not be empty (check HasAnimationToShow first), or indexing the last card
        // throws.
        base.ShowNow();
        // set the current card
        Card card = cardsToShow[cardsToShow.Count - 1];
        cardImage.sprite = card.image2;
        // Label key precedence is TK, then SIGA, then MILLAS, then the enum name of the type.
        string type = card.type + "";
        if (card.type == Card.CardType.MILLAS)
        {
            type = "MILLAS";
        }

        if (card.specificType == Card.SpecificCardType.SOLUTION_GO)
        {
            type = "SIGA";
        }

        if (isTK)
        {
            type = "TK";
            // isTK applies to a single shown card and is cleared here.
            isTK = false;
        }
        text.text = Language.GetLang(type);
        // open this animation
        gameObject.SetActive(true);
        // The exit trigger fires at 2.5 s and End at 4 s, leaving 1.5 s for the exit animation.
        // ShowCloseAnim is invoked by name string, so renaming it needs that string changed too.
        ShowCloseAnimIn(2.5f);
        CloseIn(4f);
    }

    /// <summary>
    /// This method show the close animation after a delat
    /// </summary>
    /// <param name="t">the delay time</param>
    private void ShowCloseAnimIn(float t)
    {
        // invoke this method after x time
        Invoke("ShowCloseAnim", t);
    }

    /// <summary>
    /// This method close the anim
    /// </summary>
    private void ShowCloseAnim()
    {
        // set the animator trigger
        animator.SetTrigger("salir");
    }

    /// <summary>
    /// This method close this window in seconds
    /// </summary>
    /// <param name="t">The seconds where this method has to wait</param>
    public void CloseIn(float t)
    {
        // invoke the close
        Invoke(nameof(End), t);
    }

    /// <summary>
    /// End the screen
    /// </summary>
    public override void End()
    {
        // End drops the card just shown, then shows the next one, or closes and runs the callback.
        base.End();
        // if the list is null
        if (cardsToShow == null)
        {
            // create a new one
            cardsToShow = new List<Card>();
        }
        // if it has any element
        if (cardsToShow.Count > 0)
        {
            // remove the last item
            cardsToShow.RemoveAt(cardsToShow.Count - 1);
        }
        // check if it has to show animations
        if (HasAnimationToShow())
        {
            // if it has, show them now
            ShowNow();
        }
        else
        {
            // if not, close this window
            gameObject.SetActive(false);
            // if any action is pending, show them
            onEndedAnims?.Invoke();
        }
    }
}
