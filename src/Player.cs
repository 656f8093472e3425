/*
 * Holds one player's state in a five-slot card game: hand, accumulated distance, the cards lying
 * in five table slots, every card played, and the last hostile card played on them. Rule checks
 * such as CanPlayDistanceCard, CanPlaySolutionCard and CanTroubleCardBePlayedOnMe only read
 * playedCards and distance. PlayCard then changes that state by adding distance, placing the card
 * in a slot and clearing slots the card overrides. It also reports when a safety card counters the
 * previous hostile card. ToSaveString and LoadFromString turn the whole state into a
 * comma-separated string and back, and the field order must match between them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Player {

	public string name;
	public List<Card> hand;
	public int distance;
	/// <summary>
	/// Slots are indexed by casting DroppableSpot to int. The rule checks read slot 0 as
	/// stop/go/priority, slot 1 as flat tire, slot 2 as fuel, slot 3 as crash and slot 4 as speed
	/// limit.
	/// </summary>
	public Card[] playedCards = new Card[5];
	public bool isIA;
	public int playerColorIndex;
	/// <summary>
	/// Every card accepted by PlayCard lands here, distance cards included; trashed cards do not.
	/// </summary>
	public List<Card> allCardsPlayed;
	[HideInInspector]
	public Card troubleCardPlayedLastTurnOnMeByEnemy;

	public ScoresData scoresData = new ScoresData();


	public Player()
    {

    }

	/// <summary>
	/// Clears per-game card state but leaves name, isIA, playerColorIndex and scoresData untouched.
	/// </summary>
	public void ResetPlayer()
    {
		hand = new List<Card>();
		distance = 0;
		playedCards = new Card[5];
		allCardsPlayed = new List<Card>();
		troubleCardPlayedLastTurnOnMeByEnemy = null;
    }

	/// <summary>
	/// A slot counts as empty either when it holds null or when it holds a card whose specificType
	/// is NONE, so every slot check goes through this.
	/// </summary>
	public bool IsCardNullOrNone (Card c)
    {
		if (c == null)
			return true;

		if (c.specificType == Card.SpecificCardType.NONE)
			return true;

		return false;
    }

	public void RemoveCardFromHand(Card c)
    {
		hand.Remove(c);
    }

	public void AddCardToHand(Card c)
    {
		hand.Add(c);
    }

	/// <summary>
	/// Creates the hand if it was never set, so it can be called on a freshly constructed Player
	/// before ResetPlayer.
	/// </summary>
	public void AddCardsToHand(List<Card> cards)
    {
		if (hand == null)
			hand = new List<Card>();

		for (int i = 0; i < cards.Count; i++)
        {
			hand.Add(cards[i]);
        }
    }

	

	/// <summary>
	/// Returns true only when a safety card counters the pending trouble card; every other play
	/// returns false.
	/// </summary>
	public bool PlayCard(Card c, Card.DroppableSpot spot)
    {
		// A trashed card changes nothing and is not added to allCardsPlayed.
		if (spot == Card.DroppableSpot.TRASH)
		{
			return false;
		}

		bool counterAction = false;

		if (c.type == Card.CardType.DISTANCE)
        {
			distance += c.value;
        }
		else
		{
			//Controlo si tengo una carta de trouble, para luego evaluar si el otro player contrarresta mi jugada
			if (c.type == Card.CardType.TROUBLE)
            {
				Debug.Log(name + " me jugaron trouble: " + c.specificType);
				troubleCardPlayedLastTurnOnMeByEnemy = c;
            }

			//Si es carta de safety, evaluo si me están jugando trouble preventivamente al mismo tiempo
			if (c.type == Card.CardType.SAFETY)
            {
				// Only a trouble card still pending from the previous turn can be countered; once
				// cleared here, it cannot be countered a second time.
				if (!IsCardNullOrNone(troubleCardPlayedLastTurnOnMeByEnemy))
                {
					Debug.Log( name + " jugue safety: " + c.specificType + " y en el turno anterior me tiraron " + troubleCardPlayedLastTurnOnMeByEnemy.specificType);
					if (Card.IsCardCounterByTheOther(troubleCardPlayedLastTurnOnMeByEnemy, c))
                    {
						Debug.Log("contrarresta ");
						counterAction = true;
						troubleCardPlayedLastTurnOnMeByEnemy = null;
                    }
                }
            }


			//Stack de cartas, elimino cartas que pueden estar superpuestas en las cartas de 
			if (ThisCardClearsSpeedLimitSlot (c))
				playedCards [4] = new Card ();

			if (ThisCardClearsLeftUpSlot (c))
				playedCards [0] = new Card ();

			Card currentCardInDroppable = playedCards [(int)spot];
			Card.SpecificCardType prevtype = IsCardNullOrNone (currentCardInDroppable) ? Card.SpecificCardType.NONE : currentCardInDroppable.specificType;
			
			// The new card replaces whatever was in the target slot.
			playedCards [(int)spot] = c;

			// A speed-limit solution is not left on the table; its slot is overwritten with a new
			// Card after it has cleared the limit.
			if (c.specificType == Card.SpecificCardType.SOLUTION_SPEEDLIMIT)
				playedCards [(int)spot] = new Card ();
        }

		if (allCardsPlayed == null)
			allCardsPlayed = new List<Card>();

		allCardsPlayed.Add (c);

		return counterAction;
    }

	/// <summary>
	/// Returns false for an empty slot, so a card is never considered a duplicate of nothing.
	/// </summary>
	public bool IsSameCardInSamePlace(Card c, Card.DroppableSpot spot)
    {
		if (spot == Card.DroppableSpot.NONE)
			return false;

		Card currentCard = playedCards[(int)spot];

		if (IsCardNullOrNone(currentCard))
			return false;

		if (c.specificType == currentCard.specificType)
			return true;

		return false;
    }

	/// <summary>
	/// Drops the pending trouble card so a later safety can no longer count as a counter.
	/// </summary>
	public void MissedChanceToPlayTK()
    {
		troubleCardPlayedLastTurnOnMeByEnemy = null;
	}

	/// <summary>
	/// A non-speed-limit trouble wipes slot 0 (for example, a go card), unless slot 0 holds the
	/// priority safety, which protects it.
	/// </summary>
	public bool ThisCardClearsLeftUpSlot(Card c)
    {
		Card leftUpCard = playedCards[0];

		if (IsCardNullOrNone(leftUpCard))
			return false;

		if (leftUpCard.specificType == Card.SpecificCardType.SAFETY_PRIORITY)
			return false;

		if (c.type == Card.CardType.TROUBLE && c.specificType != Card.SpecificCardType.TROUBLE_SPEEDLIMIT)
			return true;

		return false;
    }

	/// <summary>
	/// Only the speed-limit solution or the priority safety can clear slot 4, and only when slot 4
	/// currently holds a speed-limit trouble.
	/// </summary>
	public bool ThisCardClearsSpeedLimitSlot (Card c)
    {
		Card middleUpCard = playedCards[4];

		//Ojo, como defino qué cartas limpian el speed limit, se puede complicar la mano!!
		if (c.specificType == Card.SpecificCardType.SOLUTION_SPEEDLIMIT || c.specificType == Card.SpecificCardType.SAFETY_PRIORITY)
		{
			if (!IsCardNullOrNone(middleUpCard))
				Debug.Log("MiddleUp: " + middleUpCard.specificType);

			if (!IsCardNullOrNone(middleUpCard) && middleUpCard.specificType == Card.SpecificCardType.TROUBLE_SPEEDLIMIT)
				return true;
		}

		return false;
    }

	/// <summary>
	/// A stop in slot 0 counts as a problem here, but a go or priority card there does not.
	/// </summary>
	public bool HasAnyProblemExceptSpeedLimit()
    {
		Card card = playedCards[0];

		//Si le hago check por stop straigthaway, es legal que le ponga cualquier belleza sobre el stop
		if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_STOP)
			return true;

		//Si le hago check por el resto antes, no le voy a poder sumar distancia por sobre ellos estando detenido
		if (HasAnyProblemExceptStopAndSpeedLimit())
			return true;

		return false;
    }

	/// <summary>
	/// Checks slots 1 to 3 only for their matching trouble, so a solved slot (holding its solution
	/// card) is not a problem.
	/// </summary>
	public bool HasAnyProblemExceptStopAndSpeedLimit()
    {
		Card card = playedCards[1];

		if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_FLATTIRE)
			return true;

		card = playedCards[2];

		if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_FUEL)
			return true;

		card = playedCards[3];

		if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_CRASH)
			return true;
		
		return false;
    }

	public bool HasSpeedLimit()
    {
		Card card = playedCards[4];

		if (IsCardNullOrNone(card))
			return false;

		if (card.specificType == Card.SpecificCardType.TROUBLE_SPEEDLIMIT)
			return true;

		return false;
    }

	public bool HasPriorityCard()
    {
		Card card = playedCards[0];

		if (IsCardNullOrNone(card))
			return false;

		//Priority indicator
		if (card.specificType == Card.SpecificCardType.SAFETY_PRIORITY)
			return true;

		return false;
    }

	public bool HasGOCard ()
    {
		Card card = playedCards[0];

		if (IsCardNullOrNone(card))
			return false;

		//Go indicator
		if (card.specificType == Card.SpecificCardType.SOLUTION_GO)
			return true;

		return false;
    }

	public bool HasStopCard ()
    {
		Card card = playedCards[0];

		if (IsCardNullOrNone(card))
			return false;

		//Stop indicator
		if (card.specificType == Card.SpecificCardType.TROUBLE_STOP)
			return true;

		return false;
    }

	/// <summary>
	/// Example: with distance 950, DISTANCE_50 gives 1000, which is allowed, while DISTANCE_75
	/// gives 1025, which is refused. Speed limit blocks 75, 100 and 200 but not 25 or 50.
	/// </summary>
	public bool CanPlayDistanceCard(Card c, Card.DroppableSpot spot)
    {
		Card card = playedCards[0];

		// An empty slot 0 means the player has never started moving, so no distance can be played.
		if (IsCardNullOrNone(card))
			return false;

		if (HasAnyProblemExceptSpeedLimit())
			return false;

		if (!HasGOCard() && !HasPriorityCard())
			return false;

		bool hasSpeedLimit = HasSpeedLimit();

		switch (c.specificType)
        {
			case Card.SpecificCardType.DISTANCE_25:
				break;
			case Card.SpecificCardType.DISTANCE_50:
				if (distance + 50 > 1000)
                {
					return false;
                }
				break;
			case Card.SpecificCardType.DISTANCE_75:
				if (hasSpeedLimit)
					return false;
				if (distance + 75 > 1000)
				{
					return false;
				}
				break;
			case Card.SpecificCardType.DISTANCE_100:
				if (hasSpeedLimit)
					return false;
				if (distance + 100 > 1000)
				{
					return false;
				}
				break;
			case Card.SpecificCardType.DISTANCE_200:
				if (hasSpeedLimit)
					return false;
				if (distance + 200 > 1000)
				{
					return false;
				}
				break;
        }

		return true;
	}

	/// <summary>
	/// Each solution is playable only when its matching slot holds the matching trouble. Go instead
	/// requires that no go or priority card is present and slots 1 to 3 are clear.
	/// </summary>
	public bool CanPlaySolutionCard(Card c, Card.DroppableSpot spot)
    {
		Card card = playedCards[0];

		switch (c.specificType)
		{
			case Card.SpecificCardType.SOLUTION_FLATTIRE:
				card = playedCards[1];
				if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_FLATTIRE)
                {
					return true;
                }
				break;
			case Card.SpecificCardType.SOLUTION_FUEL:
				card = playedCards[2];
				if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_FUEL)
                {
					return true;
                }
				break;
			case Card.SpecificCardType.SOLUTION_REPAIR:
				card = playedCards[3];
				if (!IsCardNullOrNone(card) && card.specificType == Card.SpecificCardType.TROUBLE_CRASH)
                {
					return true;
                }
				break;
			case Card.SpecificCardType.SOLUTION_GO:
				if (HasGOCard() || HasPriorityCard())
					return false;
				if (HasAnyProblemExceptStopAndSpeedLimit())
					return false;
				card = playedCards [0];
				return true;
			case Card.SpecificCardType.SOLUTION_SPEEDLIMIT:
				if (HasSpeedLimit())
                {
					return true;
                }
				break;
		}

		return false;
    }

	public bool CanPlaySafetyCard(Card c, Card.DroppableSpot spot)
    {
		return true;
    }
		
	/// <summary>
	/// Stop, flat tire, fuel and crash are refused while any of slots 1 to 3 holds a trouble or
	/// slot 0 holds a stop. Speed limit skips both checks and only depends on priority.
	/// </summary>
	public bool CanTroubleCardBePlayedOnMe(Card c, Card.DroppableSpot spot)
    {
		if (c.specificType != Card.SpecificCardType.TROUBLE_SPEEDLIMIT)
        {
			//Si me jugaron algún trouble que me bloquee (excepto el speedlimit)
			if (HasAnyProblemExceptStopAndSpeedLimit())
				return false;
        }

		if (c.specificType != Card.SpecificCardType.TROUBLE_SPEEDLIMIT)
		{
			//Si me jugaron algún trouble que me bloquee (excepto el speedlimit)
			if (HasStopCard())
				return false;
		}
			
		switch (c.specificType)
        {
			//El stop sólo se puede jugar si no tengo las prioridades
			case Card.SpecificCardType.TROUBLE_STOP:
			case Card.SpecificCardType.TROUBLE_SPEEDLIMIT:
				if (HasPriorityCard())
					return false;
				return true;
			// Flat tire, fuel and crash are allowed on an empty slot or one holding the matching
			// solution, so they cannot be stacked on an existing trouble.
			case Card.SpecificCardType.TROUBLE_FLATTIRE:
				Card card = playedCards[1];

				//Owning no flattire card || has flattire solution
				if ((IsCardNullOrNone(card) || card.specificType == Card.SpecificCardType.SOLUTION_FLATTIRE))
						return true;
				break;
			case Card.SpecificCardType.TROUBLE_FUEL:
				card = playedCards[2];

				//Owning no fuel card || has fuel solution
				if (IsCardNullOrNone(card) || card.specificType == Card.SpecificCardType.SOLUTION_FUEL)
						return true;
				break;
			case Card.SpecificCardType.TROUBLE_CRASH:
				card = playedCards[3];
				//Owning no repair card || has repair solution
				if (IsCardNullOrNone(card) || card.specificType == Card.SpecificCardType.SOLUTION_REPAIR)
						return true;
				break;
        }
		return false;
    }

	/// <summary>
	/// Produces
	/// "name:...,hand:a_b,distance:N,playedCards:...,isIA:0|1,playerColorIndex:N,scoresData:...,troubleCardPlayedLastTurnOnMeByEnemy:...,allCardsPlayed:...".
	/// LoadFromString reads the fields by position, so card strings and the name must contain no
	/// ',' and card strings no '_'.
	/// </summary>
	public string ToSaveString()
    {
		string saveStr = string.Empty;

		saveStr += "name:" + name + ",";

		saveStr += "hand:";
		if (hand != null && hand.Count > 0)
		{
			foreach (Card c in hand)
			{
				saveStr += c.ToSaveString() + "_";
			}
			// Strips the trailing '_' left after the last hand card.
			saveStr = saveStr.Remove(saveStr.Length-1, 1);
		}

		saveStr += ",";

		saveStr += "distance:" + distance + ",";

		saveStr += "playedCards:";
		if (playedCards != null && playedCards.Length > 0)
		{
			bool hasSomething = false;

			// Null slots are written as "NULL" so each slot keeps its position when loaded.
			foreach (Card playedCard in playedCards)
			{
				if (playedCard != null)
				{
					saveStr += playedCard.ToSaveString() + "_";
					hasSomething = true;
				}
				else
				{
					saveStr += "NULL_";
					hasSomething = true;
				}
			}

			if (hasSomething)
				saveStr = saveStr.Remove(saveStr.Length-1, 1);
		}

		saveStr += ",";

		saveStr += "isIA:";
		saveStr += isIA ? 1 : 0;
		saveStr += ",";

		saveStr += "playerColorIndex:" + playerColorIndex + ",";

		saveStr += "scoresData:" + scoresData.ToSaveString() + ",";

		if (troubleCardPlayedLastTurnOnMeByEnemy != null)
			saveStr += "troubleCardPlayedLastTurnOnMeByEnemy:" + troubleCardPlayedLastTurnOnMeByEnemy.ToSaveString();
		else
			saveStr += "troubleCardPlayedLastTurnOnMeByEnemy:NULL";

		saveStr += ",";

		saveStr += "allCardsPlayed:";
		if (allCardsPlayed != null && allCardsPlayed.Count > 0)
		{
			foreach (Card c in allCardsPlayed)
			{
				saveStr += c.ToSaveString() + "_";
			}
			saveStr = saveStr.Remove(saveStr.Length-1, 1);
		}

		return saveStr;
	}

	/// <summary>
	/// Reads fields by index 0 to 8 in the order ToSaveString writes them, and throws if a field is
	/// missing or a number fails to parse.
	/// </summary>
	public void LoadFromString(string data, DeckPrefab _deck)
    {
		//name:p1, hand:2_13_4/3_2/43, distance:0
		string[] split = data.Split(new char[] {','});

		name = split[0].Replace("name:", string.Empty).Trim().Replace("\n", string.Empty).Replace("\r", string.Empty);

		hand = new List<Card>();
		string[] splitHand = split[1].Replace("hand:", string.Empty).Split(new char[] {'_'});
		foreach (string tuple in splitHand)
		{
			if (string.IsNullOrEmpty(tuple) == false)
			{
				Card newCard = new Card();
				newCard.LoadFromString(tuple, _deck);
				hand.Add(newCard);
			}
		}

		distance = int.Parse(split[2].Replace("distance:", string.Empty));

		playedCards = new Card[5];
		string[] splitPlayedCards = split[3].Replace("playedCards:", string.Empty).Split(new char[] { '_' });

		int y = 0;
		// Slots fill from index 0 in string order, so the string must hold at most five entries.
		foreach (string playedCardOnDroppable in splitPlayedCards)
		{
			if (playedCardOnDroppable == "NULL")
				playedCards[y] = null;
			else
			{
				Card newPlayedCard = new Card();
				newPlayedCard.LoadFromString(playedCardOnDroppable, _deck);
				playedCards[y] = newPlayedCard;
			}
			y++;
		}

		isIA = split[4].Replace("isIA:", string.Empty) == "1";
		playerColorIndex = int.Parse(split[5].Replace("playerColorIndex:", string.Empty));

		scoresData = new ScoresData();
		scoresData.LoadFromString (split [6].Replace ("scoresData:", string.Empty));

		if (split[7].Replace("troubleCardPlayedLastTurnOnMeByEnemy:", string.Empty) != "NULL")
        {
			troubleCardPlayedLastTurnOnMeByEnemy = new Card();
			troubleCardPlayedLastTurnOnMeByEnemy.LoadFromString(split [7].Replace ("troubleCardPlayedLastTurnOnMeByEnemy:", string.Empty), _deck);
		}
		else
			troubleCardPlayedLastTurnOnMeByEnemy = null;

		allCardsPlayed = new List<Card> ();
		// A string with only eight fields loads with an empty allCardsPlayed list.
		if (split.Length > 8)
		{
			string[] splitAllCardsPlayed = split[8].Replace("allCardsPlayed:", string.Empty).Split(new char[] {'_'});
			foreach (string tuple in splitAllCardsPlayed)
			{
				if (string.IsNullOrEmpty(tuple) == false)
				{
					Card newCard = new Card();
					newCard.LoadFromString(tuple, _deck);
					allCardsPlayed.Add(newCard);
				}
			}
		}
    }
}
