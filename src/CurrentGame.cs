using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game in progress: deck, trash, both players and whose turn it is. A hand ends at 1000
/// miles or when no card is left; a fast game is one hand, a long game runs hands until a
/// player's total reaches 5000.
/// </summary>
[System.Serializable]
public class CurrentGame {

	public const int HAND_SIZE = 6;
	public const int JOURNEY_DISTANCE = 1000;
	public const int WHOLE_GAME_SCORE = 5000;

	public Deck deck;
	public List<Player> players = new List<Player>();
	public Player currentPlayer;
	public int currentPlayerIndex;
	public bool fastGame;
	public bool enemyIsAI;
	public List<Card> trash = new List<Card>();
	public bool gameEnded;
	public Player winner;
	// -1 while no hand has ended.
	public int winnerPlayerIndex = -1;

	// Kept to build a full deck again for the next hand (ContinueToNextGame).
	[NonSerialized]
	DeckPrefab deckPrefab;

	public CurrentGame() : this(null)
    {

    }

	/// <summary>
	/// A null deck leaves the deck empty: a loaded game brings its own.
	/// </summary>
	public CurrentGame(DeckPrefab _deck)
    {
		if (_deck != null)
			FillDeck(_deck);
		else
			deck = new Deck();
    }

	/// <summary>
	/// A full new deck and an empty trash.
	/// </summary>
	public void FillDeck(DeckPrefab _deck)
    {
		deckPrefab = _deck;
		deck = new Deck(_deck);
		trash = new List<Card>();

		if (players == null)
			players = new List<Player>();
    }

	/// <summary>
	/// The player starts the hand reset, with six cards from the deck.
	/// </summary>
	public void AddPlayer(Player p)
    {
		if (players == null)
			players = new List<Player>();

		p.ResetPlayer();

		if (deck != null)
			p.AddCardsToHand(deck.GetRandomCards(HAND_SIZE));

		players.Add(p);
    }

	public void SetCurrentPlayer(Player p)
    {
		currentPlayer = p;
		currentPlayerIndex = players.IndexOf(p);
    }

	public bool IsDeckEmpty()
    {
		return deck == null || deck.IsEmpty();
    }

	/// <summary>
	/// Null when the deck is empty. The turn's pick ends the chance to counter the trouble played
	/// on the player last turn; the extra cards drawn after a counter (isTK) do not.
	/// </summary>
	public Card CurrentPlayerPickCardFromDeck(bool isTK = false)
    {
		if (IsDeckEmpty())
			return null;

		Card c = deck.GetRandomCards(1)[0];
		currentPlayer.AddCardToHand(c);

		if (!isTK)
			currentPlayer.MissedChanceToPlayTK();

		return c;
    }

	/// <summary>
	/// Takes the card thrown last; null when the trash is empty. Like a pick from the deck, it
	/// ends the chance to counter.
	/// </summary>
	public Card CurrentPlayerPickCardFromTrash()
    {
		if (trash == null || trash.Count == 0)
			return null;

		Card c = trash[trash.Count - 1];
		trash.RemoveAt(trash.Count - 1);
		currentPlayer.AddCardToHand(c);
		currentPlayer.MissedChanceToPlayTK();

		return c;
    }

	/// <summary>
	/// The current player plays a card from the hand onto a player's panel, or onto the trash
	/// (playerIndex -1 or spot TRASH). Returns true when a safety counters the trouble played on
	/// the player just before (TK).
	/// </summary>
	public bool PlayCard(Card card, Card.DroppableSpot spot, int playerIndex)
    {
		if (card == null || spot == Card.DroppableSpot.NONE)
			return false;

		currentPlayer.RemoveCardFromHand(card);

		if (playerIndex < 0 || playerIndex >= players.Count || spot == Card.DroppableSpot.TRASH)
        {
			if (trash == null)
				trash = new List<Card>();

			trash.Add(card);
			return false;
        }

		bool counter = players[playerIndex].PlayCard(card, spot);

		ScoresData scores = currentPlayer.scoresData;

		if (card.type == Card.CardType.DISTANCE)
			scores.JourneyCards += card.value;

		if (card.type == Card.CardType.SAFETY)
			scores.Security01 += 1;

		if (counter)
			scores.TK += 1;

		scores.RefreshArray();

		return counter;
    }

	/// <summary>
	/// The trash (owner -1) takes any card. On the current player's own panel: distance, solutions
	/// and safeties on their spot; on the other player's panel: troubles on their spot. Player's
	/// rules decide the rest.
	/// </summary>
	public bool CanPlayerPlayCardInSpot(Card card, int slotOwnerIndex, Card.DroppableSpot spot)
    {
		if (card == null || card.specificType == Card.SpecificCardType.NONE || spot == Card.DroppableSpot.NONE)
			return false;

		if (slotOwnerIndex < 0)
			return spot == Card.DroppableSpot.TRASH;

		if (slotOwnerIndex >= players.Count || GetSpotForCard(card) != spot)
			return false;

		Player owner = players[slotOwnerIndex];

		if (slotOwnerIndex == currentPlayerIndex)
        {
			switch (card.type)
            {
				case Card.CardType.DISTANCE:
					return owner.CanPlayDistanceCard(card, spot);
				case Card.CardType.SOLUTION:
					return owner.CanPlaySolutionCard(card, spot);
				case Card.CardType.SAFETY:
					return owner.CanPlaySafetyCard(card, spot);
            }

			return false;
        }

		return card.type == Card.CardType.TROUBLE && owner.CanTroubleCardBePlayedOnMe(card, spot);
    }

	/// <summary>
	/// The spot where a card goes on a panel: its index in Player.playedCards, or DISTANCE.
	/// </summary>
	static Card.DroppableSpot GetSpotForCard(Card c)
    {
		switch (c.specificType)
        {
			case Card.SpecificCardType.DISTANCE_25:
			case Card.SpecificCardType.DISTANCE_50:
			case Card.SpecificCardType.DISTANCE_75:
			case Card.SpecificCardType.DISTANCE_100:
			case Card.SpecificCardType.DISTANCE_200:
				return Card.DroppableSpot.DISTANCE;
			case Card.SpecificCardType.TROUBLE_STOP:
			case Card.SpecificCardType.SOLUTION_GO:
			case Card.SpecificCardType.SAFETY_PRIORITY:
				return Card.DroppableSpot.LEFT_UP;
			case Card.SpecificCardType.TROUBLE_FLATTIRE:
			case Card.SpecificCardType.SOLUTION_FLATTIRE:
			case Card.SpecificCardType.SAFETY_FLATTIRE:
				return Card.DroppableSpot.FLATTIRE;
			case Card.SpecificCardType.TROUBLE_FUEL:
			case Card.SpecificCardType.SOLUTION_FUEL:
			case Card.SpecificCardType.SAFETY_FUEL:
				return Card.DroppableSpot.FUEL;
			case Card.SpecificCardType.TROUBLE_CRASH:
			case Card.SpecificCardType.SOLUTION_REPAIR:
			case Card.SpecificCardType.SAFETY_CRASH:
				return Card.DroppableSpot.CRASH;
			case Card.SpecificCardType.TROUBLE_SPEEDLIMIT:
			case Card.SpecificCardType.SOLUTION_SPEEDLIMIT:
				return Card.DroppableSpot.UP_MIDDLE;
        }

		return Card.DroppableSpot.NONE;
    }

	/// <summary>
	/// Ends the hand when a player has travelled 1000 miles or no card is left to play; else the
	/// turn passes to the other player.
	/// </summary>
	public void EndTurn()
    {
		if (gameEnded)
			return;

		bool journeyDone = false;
		bool handsEmpty = true;

		foreach (Player p in players)
        {
			if (p.distance >= JOURNEY_DISTANCE)
				journeyDone = true;

			if (!IsHandEmpty(p))
				handsEmpty = false;
        }

		if (journeyDone || (IsDeckEmpty() && handsEmpty))
        {
			EndHand();
			return;
        }

		// The chance to counter what was played on this player ends with its turn.
		currentPlayer.MissedChanceToPlayTK();

		Player next = players[(currentPlayerIndex + 1) % players.Count];

		// With the deck empty, a player with no cards has nothing to play: the turn stays.
		if (IsDeckEmpty() && IsHandEmpty(next) && !IsHandEmpty(currentPlayer))
			return;

		SetCurrentPlayer(next);
    }

	bool IsHandEmpty(Player p)
    {
		return p.hand == null || p.hand.Count == 0;
    }

	/// <summary>
	/// The end-of-hand scores of each player, then the winner: the higher total, player 0 on a tie.
	/// </summary>
	void EndHand()
    {
		bool deckRanOut = IsDeckEmpty();

		for (int i = 0; i < players.Count; i++)
        {
			Player p = players[i];
			Player other = players[(i + 1) % players.Count];
			ScoresData scores = p.scoresData;

			if (p.distance >= JOURNEY_DISTANCE)
            {
				scores.JourneyComplete = 1;

				if (!HasPlayed(p, Card.SpecificCardType.DISTANCE_200))
					scores.SafeJourney = 1;

				if (other.distance == 0)
					scores.Block = 1;

				if (deckRanOut)
					scores.DelayedAction = 1;
            }

			if (HasAllSafetiesOnTable(p))
				scores.Security02 = 1;

			scores.RefreshArray();
        }

		gameEnded = true;

		winnerPlayerIndex = 0;
		for (int i = 1; i < players.Count; i++)
        {
			if (players[i].scoresData.GetScoreAll() > players[winnerPlayerIndex].scoresData.GetScoreAll())
				winnerPlayerIndex = i;
        }
		winner = players[winnerPlayerIndex];
    }

	bool HasPlayed(Player p, Card.SpecificCardType type)
    {
		if (p.allCardsPlayed == null)
			return false;

		foreach (Card c in p.allCardsPlayed)
        {
			if (c != null && c.specificType == type)
				return true;
        }

		return false;
    }

	bool HasAllSafetiesOnTable(Player p)
    {
		Card.SpecificCardType[] safeties = new Card.SpecificCardType[] {
			Card.SpecificCardType.SAFETY_PRIORITY,
			Card.SpecificCardType.SAFETY_FLATTIRE,
			Card.SpecificCardType.SAFETY_FUEL,
			Card.SpecificCardType.SAFETY_CRASH
		};

		foreach (Card.SpecificCardType safety in safeties)
        {
			bool found = false;

			if (p.playedCards != null)
            {
				foreach (Card c in p.playedCards)
                {
					if (c != null && c.specificType == safety)
						found = true;
                }
            }

			if (!found)
				return false;
        }

		return true;
    }

	/// <summary>
	/// A fast game ends with its hand; a long game when a player's total reaches 5000.
	/// </summary>
	public bool DoesWholeGameEndInCurrentGame()
    {
		if (!gameEnded)
			return false;

		if (fastGame)
			return true;

		foreach (Player p in players)
        {
			if (p.scoresData.GetScoreAll() >= WHOLE_GAME_SCORE)
				return true;
        }

		return false;
    }

	/// <summary>
	/// Each player keeps the hand's score and starts the next hand on a full deck; player 0 starts.
	/// </summary>
	public void ContinueToNextGame()
    {
		foreach (Player p in players)
        {
			p.scoresData.SaveCurrentScoreAndReset();
			p.ResetPlayer();
        }

		FillDeck(deckPrefab);

		foreach (Player p in players)
			p.AddCardsToHand(deck.GetRandomCards(HAND_SIZE));

		gameEnded = false;
		winner = null;
		winnerPlayerIndex = -1;

		SetCurrentPlayer(players[0]);
    }

	/// <summary>
	/// One "key:value" per line. Cards are joined by '_'; each player is one line in Player's
	/// format, followed by its scores of earlier hands (which Player does not save).
	/// </summary>
	public string ToSaveString()
    {
		string saveStr = string.Empty;

		saveStr += "fastGame:" + (fastGame ? 1 : 0) + "\n";
		saveStr += "enemyIsAI:" + (enemyIsAI ? 1 : 0) + "\n";
		saveStr += "currentPlayerIndex:" + currentPlayerIndex + "\n";
		saveStr += "gameEnded:" + (gameEnded ? 1 : 0) + "\n";
		saveStr += "winnerPlayerIndex:" + winnerPlayerIndex + "\n";
		saveStr += "deck:" + CardsToSaveString(deck != null ? deck.cards : null) + "\n";
		saveStr += "trash:" + CardsToSaveString(trash) + "\n";

		foreach (Player p in players)
        {
			saveStr += "player:" + p.ToSaveString() + "\n";
			saveStr += "cumulativeScores:" + string.Join("_", p.scoresData.cumulativeScores) + "\n";
        }

		return saveStr;
    }

	/// <summary>
	/// Reads what ToSaveString writes. Card images come from the deck prefab, which is also kept
	/// for the next hand.
	/// </summary>
	public void LoadFromString(string data, DeckPrefab _deck)
    {
		deckPrefab = _deck;
		deck = new Deck();
		trash = new List<Card>();
		players = new List<Player>();
		currentPlayer = null;
		winner = null;

		int savedCurrentIndex = 0;
		Player lastPlayer = null;

		string[] lines = data.Split(new char[] {'\n'});
		foreach (string rawLine in lines)
        {
			string line = rawLine.Replace("\r", string.Empty);
			int colon = line.IndexOf(':');
			if (colon < 0)
				continue;

			string key = line.Substring(0, colon);
			string value = line.Substring(colon + 1);

			switch (key)
            {
				case "fastGame":
					fastGame = value == "1";
					break;
				case "enemyIsAI":
					enemyIsAI = value == "1";
					break;
				case "currentPlayerIndex":
					savedCurrentIndex = int.Parse(value);
					break;
				case "gameEnded":
					gameEnded = value == "1";
					break;
				case "winnerPlayerIndex":
					winnerPlayerIndex = int.Parse(value);
					break;
				case "deck":
					deck.cards = CardsFromSaveString(value, _deck);
					break;
				case "trash":
					trash = CardsFromSaveString(value, _deck);
					break;
				case "player":
					lastPlayer = new Player();
					lastPlayer.LoadFromString(value, _deck);
					players.Add(lastPlayer);
					break;
				case "cumulativeScores":
					// Belongs to the player read just before.
					if (lastPlayer != null)
                    {
						lastPlayer.scoresData.cumulativeScores = new List<int>();
						foreach (string score in value.Split(new char[] {'_'}))
                        {
							if (!string.IsNullOrEmpty(score))
								lastPlayer.scoresData.cumulativeScores.Add(int.Parse(score));
                        }
                    }
					break;
            }
        }

		if (players.Count > 0)
			SetCurrentPlayer(players[Math.Max(0, Math.Min(savedCurrentIndex, players.Count - 1))]);

		if (gameEnded && winnerPlayerIndex >= 0 && winnerPlayerIndex < players.Count)
			winner = players[winnerPlayerIndex];
    }

	string CardsToSaveString(List<Card> cards)
    {
		if (cards == null)
			return string.Empty;

		List<string> cardStrings = new List<string>();
		foreach (Card c in cards)
			cardStrings.Add(c.ToSaveString());

		return string.Join("_", cardStrings);
    }

	List<Card> CardsFromSaveString(string data, DeckPrefab _deck)
    {
		List<Card> cards = new List<Card>();

		foreach (string cardString in data.Split(new char[] {'_'}))
        {
			if (string.IsNullOrEmpty(cardString))
				continue;

			Card c = new Card();
			c.LoadFromString(cardString, _deck);
			cards.Add(c);
        }

		return cards;
    }
}
