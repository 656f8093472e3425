using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class handles the card description. In cards you can select the simple one
/// or the complex one that shows the solutions
/// </summary>
public class UICardDescription : MonoBehaviour
{
    /// <summary>
    /// Activated by Open only when the type's entry has complex set to false.
    /// </summary>
    public GameObject simpleGO;
    public GameObject complexGO;
    [Header("Simple")]
    public Image cardImage; // the card image
    public Text cardName; // the card name
    public Text cardDescription; // the card description
    public Image panelColor; // the card panel color
    [Header("Complex")]
    public Image cardImageComplex; // the card image
    public Text cardNameComplex; // the card name
    public Text cardDescriptionComplex; // the card description
    public Text cardCounter; // the counter list label
    public Image panelColorComplex; // the card panel color
    public GameObject solutionsGO; // the game object that has all the mini-income cards
    public GameObject cardMiniPrefab; // the mini-income card prefab
    /// <summary>
    /// Open looks up the card type here. A type with no entry makes Open close the panel instead of
    /// showing it.
    /// </summary>
    public List<ColorBytype> colorByType; // get the color by card type

    /// <summary>
    /// This method is in charge to show the info of the card
    /// </summary>
    /// <param name="card">The card to show</param>
    public void Open(UICard card)
    {
        // Activated before the lookup so that a missing type entry can turn the panel off again
        // through Close.
        gameObject.SetActive(true);
        // set the type
        Card.CardType type = card.card.type;
        Card.SpecificCardType specificType = card.card.specificType;
        ColorBytype item = null; // the current type
        // get the colbybytype info
        foreach (var t in colorByType)
        {
            // There is no break, so if several entries share a type, the last one in the list is
            // used.
            if (t.type == type)
            {
                item = t;
            }
        }
        // if there is no item with this type, close the description
        if (item == null)
        {
            Close();
            return;
        }
        // change the game object if it is complex or simple
        complexGO.SetActive(item.complex);
        simpleGO.SetActive(!item.complex);
        // get the references
        Image image;
        Image panel;
        Text cardTextName;
        Text cardTextDescription;
        if (item.complex)
        {
            image = cardImageComplex;
            panel = panelColorComplex;
            cardTextName = cardNameComplex;
            cardTextDescription = cardDescriptionComplex;
        }
        else
        {
            image = cardImage;
            panel = panelColor;
            cardTextName = cardName;
            cardTextDescription = cardDescription;
        }
        // set the references
        panel.color = item.color;
        CardsInformation cardsInformation = Main.Get().cardsInformation;
        CardsInformation.CardData cardData = cardsInformation.GetCardData(specificType);

        // Both keys use the trimmed card name. The description key appends "_DESC", so a name " X
        // " gives the keys "X" and "X_DESC".
        cardTextName.text = Language.GetLang(cardData.name.Trim());
        cardTextDescription.text = Language.GetLang(cardData.name.Trim() + "_DESC");
        image.sprite = card.cardImage.sprite;

        // if it has the complex game object
        if (complexGO)
        {
            // set the counter list label
            cardCounter.text = Language.GetLang(item.counter.Trim());
            // clear the list of mini cards
            foreach (Transform t in solutionsGO.transform)
            {
                // Destroy is deferred to the end of the frame, so the children being
                // iterated stay under the transform until the loop ends.
                Destroy(t.gameObject);
            }
			if (cardData.counters != null)
			{
                if (cardData.counters.Count > 0)
                {
                    // set all the cards
                    for (int i = 0; i < cardData.counters.Count; i++)
                    {
                        Debug.Log("cardData.counters[i]: " + cardData.counters[i]);
                        // This local shadows the cardCounter label field. Below this line the name
                        // means the counter card's data, not the label.
                        CardsInformation.CardData cardCounter = cardsInformation.GetCardData(cardData.counters[i]);
                        // reference each miniCard
                        UIMiniCounterCard miniCountercard = Instantiate(cardMiniPrefab).GetComponent<UIMiniCounterCard>();
                        // rename it
                        miniCountercard.cardName.text = Language.GetLang(cardCounter.name.Trim());

                        // set the mini sprite image
                        miniCountercard.cardImage.sprite = cardCounter.sprite;
                        // set the params
                        miniCountercard.GetComponent<RectTransform>().SetParent(solutionsGO.transform);
                        // SetParent keeps world scale by default, which can alter the local scale
                        // under the new parent. Resetting it gives every mini card unit scale.
                        miniCountercard.GetComponent<RectTransform>().localScale = Vector3.one;
                    }
                }
            }			
        }
    }

    /// <summary>
    /// This method closes this screen
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each color has a type that it is shown at the upper left corner of the description card, this class represents it
    /// </summary>
    [Serializable]
    public class ColorBytype
    {
        public Color color; // the color
        public Card.CardType type; // the card type
        public bool complex; // if it has solutions
        /// <summary>
        /// Language key for the counter list label. It is trimmed before lookup.
        /// </summary>
        public string counter; // if it has solutions, the list of solution name

    }
}
