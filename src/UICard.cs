using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hand card that can be dragged to a drop spot; a placeholder holds its hand position while
/// dragging.
/// </summary>
public class UICard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public Card card;

    public Transform originalParent;
    public Transform placeholderParent;
    public GameObject placeholder;

    public Image cardImage;

    public bool dragAvailable = true;
    public Card.DroppableSpot droppedOnSpot = Card.DroppableSpot.NONE;

    public bool setAsLastSibling;
    public bool disableDragAfterDragEnd;


    [Header("AI")]
    public Image aIcontrolledImage;

    public Sprite particularSpeedLimitBad;
    public Sprite particularSpeedLimitGood;

    public GameObject cardPlaceHolderPrefab;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void InitializeFromCardModel(Card model) {
        this.card = model;
        cardImage.sprite = model.image2;
    }

    public void CardClicked() {
        UIGame.Get().CardClickedToViewDescription(this);
    }

    /// <summary>
    /// Order matters: the placeholder takes the card's sibling index before the card leaves the
    /// hand, so the card can return to that exact slot.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        if(!dragAvailable) {
            return;
        }

        //first, create a placeholder in the hand where this card was
        placeholder = Instantiate(cardPlaceHolderPrefab);
        placeholder.transform.SetParent(this.transform.parent);
        placeholder.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
        placeholder.transform.localScale = Vector3.one;

        // A drop spot's ForceOnDropCard may overwrite originalParent during the drag, so end of
        // drag reparents into the spot's container instead of the hand.
        originalParent = this.transform.parent;
        placeholderParent = originalParent;
        //second, set to parent of table (so not this hand, so accessible for drop)
        this.transform.SetParent(this.transform.parent.parent);

        //bugfix in graphic raycast -> disable raycast so OnPointerEnter of drop (table) is called and update hightlight
        GetComponent<CanvasGroup>().blocksRaycasts = false;


        //get card game logic and ui to start dragging (enable highlights on available spots to drop)
        UIGame.Get().StartDragginCard(this);
    }

    public void OnDrag(PointerEventData eventData) {
        if(!dragAvailable) {
            return;
        }
        // Screen-space pointer position is used directly as world position, which matches a
        // screen-space overlay canvas.
        this.transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData) {
        if(!dragAvailable) {
            return;
        }

        this.transform.SetParent(originalParent);

        if(setAsLastSibling) {
            this.transform.SetAsLastSibling();
        }
        else {
            // Not dropped anywhere: return to the placeholder's index in the hand. This reads the
            // placeholder, so it must run before Destroy below.
            this.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
        }

        //override bool, referenced in tutorial (first card to boar -> must be last sibling, so not coridlash with other cards, manual)
        setAsLastSibling = false;

        //restore raycasts disabled while dragging
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        Destroy(placeholder);

        UIBoard.Get().ReleaseDroppableInteractions();

        // Set only by a drop spot, so locking and speed-limit images apply just to cards actually
        // dropped.
        if(disableDragAfterDragEnd) {
            DisableDragAfterDragEnd();

            if(card.specificType == Card.SpecificCardType.TROUBLE_SPEEDLIMIT || card.specificType == Card.SpecificCardType.SOLUTION_SPEEDLIMIT) {
                SetSpeedLimitImages();
            }
        }

    }

    //CALLED BY AI WHEN CARDS ARE GOING TO BE MOVED SILENTLY (DRAG DOESNT TRIGGER)
    public void ForceEndDrag() {
        this.transform.SetParent(originalParent);

        if(setAsLastSibling) {
            this.transform.SetAsLastSibling();
        }
        else {
            this.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
        }

        //override bool, referenced in tutorial (first card to boar -> must be last sibling, so not coridlash with other cards, manual)
        setAsLastSibling = false;

        //restore raycasts disabled while dragging
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        Destroy(placeholder);

        UIBoard.Get().ReleaseDroppableInteractions();

        if(disableDragAfterDragEnd) {
            DisableDragAfterDragEnd();

            if(card.specificType == Card.SpecificCardType.TROUBLE_SPEEDLIMIT || card.specificType == Card.SpecificCardType.SOLUTION_SPEEDLIMIT) {
                SetSpeedLimitImages();
            }
        }
    }

    //Called from OnEndDrag if endDrag is because card is dropped in spot
    private void SetSpeedLimitImages() {
        // Only the UP_MIDDLE spot switches to the "bad" sprite; other spots keep the current
        // image.
        if(droppedOnSpot == Card.DroppableSpot.UP_MIDDLE) {
            GetComponent<Image>().sprite = particularSpeedLimitBad;
            cardImage.sprite = particularSpeedLimitBad;
        }
    }

    //Called after this card is already "played" or set to a particular slot, for example beggining of the game loading
    public void DisableDragAfterDragEnd() {
        dragAvailable = false;
        // Cleared so a later end of drag does not run this again.
        disableDragAfterDragEnd = false;

        DisableRaycasts();

        GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Only cards whose grandparent is the trash drop spot stop blocking raycasts, so drops and
    /// pointer events reach the trash spot beneath them.
    /// </summary>
    public void DisableRaycasts() {
        UICardDropSpot dropSpot = null;

        if(transform.parent && transform.parent.parent) {
            dropSpot = transform.parent.parent.GetComponent<UICardDropSpot>();
        }

        if(dropSpot != null && dropSpot.droppableSpot == Card.DroppableSpot.TRASH) {
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    public void SetAIControlled(bool b) {
        aIcontrolledImage.gameObject.SetActive(b);
    }
}
