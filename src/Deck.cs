using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The cards left to draw in the current hand.
/// </summary>
[System.Serializable]
public class Deck {

	public List<Card> cards = new List<Card>();

	public Deck()
    {

    }

	/// <summary>
	/// A full deck: a copy of each prefab card, so playing a card never changes the prefab.
	/// </summary>
	public Deck(DeckPrefab prefab)
    {
		if (prefab == null || prefab.cards == null)
			return;

		foreach (Card c in prefab.cards)
        {
			if (c != null)
				cards.Add(c.Copy());
        }
    }

	public bool IsEmpty()
    {
		return cards == null || cards.Count == 0;
    }

	/// <summary>
	/// Removes and returns n cards taken at random; fewer when the deck runs out.
	/// </summary>
	public List<Card> GetRandomCards(int n)
    {
		List<Card> result = new List<Card>();

		while (result.Count < n && !IsEmpty())
        {
			int index = UnityEngine.Random.Range(0, cards.Count);
			result.Add(cards[index]);
			cards.RemoveAt(index);
        }

		return result;
    }
}
