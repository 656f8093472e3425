using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The deck's cards as a prefab holds them (the classic 106), filled in the scene. A game's Deck
/// draws from copies of these.
/// </summary>
public class DeckPrefab : MonoBehaviour {

	public List<Card> cards;

	/// <summary>
	/// The first card of that kind, null when there is none.
	/// </summary>
	public Card GetCard(Card.SpecificCardType type)
    {
		if (cards == null)
			return null;

		foreach (Card c in cards)
        {
			if (c != null && c.specificType == type)
				return c;
        }

		return null;
    }
}
