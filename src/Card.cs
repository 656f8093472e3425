using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Card {

	public enum CardType
	{
		DISTANCE,
		TROUBLE,
		SOLUTION,
		SAFETY,
		MILLAS = DISTANCE
	}

	public enum SpecificCardType
	{
		NONE,
		DISTANCE_25,
		DISTANCE_50,
		DISTANCE_75,
		DISTANCE_100,
		DISTANCE_200,
		TROUBLE_STOP,
		TROUBLE_FLATTIRE,
		TROUBLE_FUEL,
		TROUBLE_CRASH,
		TROUBLE_SPEEDLIMIT,
		SOLUTION_GO,
		SOLUTION_FLATTIRE,
		SOLUTION_FUEL,
		SOLUTION_REPAIR,
		SOLUTION_SPEEDLIMIT,
		SAFETY_PRIORITY,
		SAFETY_FLATTIRE,
		SAFETY_FUEL,
		SAFETY_CRASH
	}

	/// <summary>
	/// The value is the index into Player.playedCards for the first five spots, so a player
	/// panel's drop spots are ordered by it.
	/// </summary>
	public enum DroppableSpot
	{
		LEFT_UP = 0,	// go, stop, priority
		FLATTIRE = 1,
		FUEL = 2,
		CRASH = 3,
		UP_MIDDLE = 4,	// speed limit and its end
		DISTANCE = 5,
		TRASH = 6,
		NONE = 7
	}

	public CardType type;
	// NONE by default, so new Card() is an empty slot.
	public SpecificCardType specificType;
	public int value;
	public Sprite image2;

	public Card()
    {

    }

	public Card Copy()
    {
		Card c = new Card();
		c.type = type;
		c.specificType = specificType;
		c.value = value;
		c.image2 = image2;
		return c;
    }

	/// <summary>
	/// Priority counters stop and speed limit; each other safety counters its own trouble.
	/// </summary>
	public static bool IsCardCounterByTheOther(Card trouble, Card safety)
    {
		if (trouble == null || safety == null)
			return false;

		SpecificCardType counter = GiveSafetyCounterFroTrouble(trouble.specificType);

		return counter != SpecificCardType.NONE && counter == safety.specificType;
    }

	/// <summary>
	/// The safety that counters a trouble, NONE for any other card.
	/// </summary>
	public static SpecificCardType GiveSafetyCounterFroTrouble(SpecificCardType trouble)
    {
		switch (trouble)
        {
			case SpecificCardType.TROUBLE_STOP:
			case SpecificCardType.TROUBLE_SPEEDLIMIT:
				return SpecificCardType.SAFETY_PRIORITY;
			case SpecificCardType.TROUBLE_FLATTIRE:
				return SpecificCardType.SAFETY_FLATTIRE;
			case SpecificCardType.TROUBLE_FUEL:
				return SpecificCardType.SAFETY_FUEL;
			case SpecificCardType.TROUBLE_CRASH:
				return SpecificCardType.SAFETY_CRASH;
        }

		return SpecificCardType.NONE;
    }

	/// <summary>
	/// "type/specificType/value" as numbers, e.g. "1/7/0". Player's format separates with , _ :
	/// so a card only uses '/'.
	/// </summary>
	public string ToSaveString()
    {
		return (int)type + "/" + (int)specificType + "/" + value;
    }

	/// <summary>
	/// The image is not saved: it is taken from the deck prefab's card of the same kind (none when
	/// the deck is null or lacks that kind).
	/// </summary>
	public void LoadFromString(string data, DeckPrefab _deck)
    {
		string[] split = data.Trim().Split(new char[] {'/'});

		type = (CardType)int.Parse(split[0]);
		specificType = (SpecificCardType)int.Parse(split[1]);
		value = int.Parse(split[2]);

		image2 = null;
		if (_deck != null)
        {
			Card prefabCard = _deck.GetCard(specificType);
			if (prefabCard != null)
				image2 = prefabCard.image2;
        }
    }
}
