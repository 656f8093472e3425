using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Name, counters and sprite of each kind of card, filled in the scene; read by the card
/// description.
/// </summary>
public class CardsInformation : MonoBehaviour {

	[Serializable]
	public class CardData
    {
		public Card.SpecificCardType type;
		// Language key; the description's key is name + "_DESC".
		public string name;
		// The kinds of card that answer this one (a trouble: its solution and its safety).
		public List<Card.SpecificCardType> counters;
		public Sprite sprite;
    }

	public List<CardData> cardsData;

	/// <summary>
	/// The entry of that kind, null when there is none.
	/// </summary>
	public CardData GetCardData(Card.SpecificCardType type)
    {
		if (cardsData == null)
			return null;

		foreach (CardData data in cardsData)
        {
			if (data != null && data.type == type)
				return data;
        }

		return null;
    }
}
