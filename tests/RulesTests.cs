/*
 * Exercises CurrentGame's rules through small builders: MakePrefab fills a DeckPrefab, NewGame
 * starts a two-player game with player 0 to move, and Give puts a fresh card straight into a hand.
 * Most tests arrange the table by writing playedCards slots, distance, deck or cumulative scores
 * directly. They then drive PlayCard, EndTurn, the deck and trash picks, ContinueToNextGame and
 * the save string, and check hands, counters, scores and the winner.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using S = Card.DroppableSpot;
using T = Card.SpecificCardType;

// The game's rules model: spots, plays, counters, the end of a hand and of the game, saves.
public class RulesTests
{
	static Card Make(T t)
	{
		return Scenes.MakeCard(t, null);
	}

	// The classic 106 cards, as the menu scene holds them.
	static DeckPrefab MakePrefab()
	{
		// Unity components cannot be created with new, so the prefab is added to a bare
		// GameObject.
		DeckPrefab prefab = new GameObject().AddComponent<DeckPrefab>();
		Scenes.FillDeck(prefab);
		return prefab;
	}

	/// <summary>
	/// Afterwards each player holds six cards and 94 of the 106 remain in the deck, as the first
	/// test checks.
	/// </summary>
	static CurrentGame NewGame(bool fast = true, DeckPrefab prefab = null)
	{
		CurrentGame g = new CurrentGame(prefab ?? MakePrefab());
		g.fastGame = fast;
		g.AddPlayer(new Player { name = "A" });
		g.AddPlayer(new Player { name = "B" });
		g.SetCurrentPlayer(g.players[0]);
		return g;
	}

	/// <summary>
	/// Bypasses the deck, so the hand grows past six while the deck count stays unchanged.
	/// </summary>
	static Card Give(CurrentGame g, int player, T t)
	{
		Card c = Make(t);
		g.players[player].AddCardToHand(c);
		return c;
	}

	/// <summary>
	/// Sorted kinds, so two piles compare by their mix of card kinds regardless of order or
	/// instance.
	/// </summary>
	static string Kinds(IEnumerable<Card> cards) => string.Join(",", cards.Select(c => c.specificType).OrderBy(k => k));

	[Fact]
	public void DealsSixEachAndDrawsCopiesUntilTheDeckRunsOut()
	{
		DeckPrefab prefab = MakePrefab();
		CurrentGame g = NewGame(true, prefab);

		Assert.All(g.players, p => Assert.Equal(6, p.hand.Count));
		Assert.Equal(94, g.deck.cards.Count);
		// 106 minus the 12 dealt leaves exactly 94 draws before the deck is empty.
		for (int i = 0; i < 94; i++)
			Assert.NotNull(g.CurrentPlayerPickCardFromDeck());

		Assert.True(g.IsDeckEmpty());
		Assert.Null(g.CurrentPlayerPickCardFromDeck());
		List<Card> all = g.players[0].hand.Concat(g.players[1].hand).ToList();
		// The two hands together hold exactly the prefab's kinds, yet none is a prefab instance,
		// so drawn cards are copies.
		Assert.Equal(Kinds(prefab.cards), Kinds(all));
		Assert.DoesNotContain(all, c => prefab.cards.Contains(c));
	}

	// Player 0 (current) has go and a speed limit; player 1 has priority.
	[Theory]
	[InlineData(T.DISTANCE_50, 0, S.DISTANCE, true)]
	[InlineData(T.DISTANCE_50, 0, S.LEFT_UP, false)]
	[InlineData(T.DISTANCE_100, 0, S.DISTANCE, false)]
	[InlineData(T.DISTANCE_50, 1, S.DISTANCE, false)]
	[InlineData(T.SOLUTION_SPEEDLIMIT, 0, S.UP_MIDDLE, true)]
	[InlineData(T.SOLUTION_SPEEDLIMIT, 0, S.FLATTIRE, false)]
	[InlineData(T.SOLUTION_FLATTIRE, 0, S.FLATTIRE, false)]
	[InlineData(T.SOLUTION_GO, 1, S.LEFT_UP, false)]
	[InlineData(T.SAFETY_FUEL, 0, S.FUEL, true)]
	[InlineData(T.SAFETY_FUEL, 0, S.CRASH, false)]
	[InlineData(T.SAFETY_FUEL, 1, S.FUEL, false)]
	[InlineData(T.TROUBLE_CRASH, 1, S.CRASH, true)]
	[InlineData(T.TROUBLE_CRASH, 1, S.FUEL, false)]
	[InlineData(T.TROUBLE_CRASH, 0, S.CRASH, false)]
	[InlineData(T.TROUBLE_STOP, 1, S.LEFT_UP, false)]
	[InlineData(T.TROUBLE_SPEEDLIMIT, 1, S.UP_MIDDLE, false)]
	[InlineData(T.TROUBLE_STOP, -1, S.TRASH, true)]
	[InlineData(T.DISTANCE_200, -1, S.TRASH, true)]
	public void CardGoesOnlyWhereItsKindAndThePlayerRulesAllow(T card, int owner, S spot, bool legal)
	{
		CurrentGame g = NewGame();
		// Slot 0 holds go or priority and slot 4 holds the speed limit; with the limit in place a
		// 100 is refused while a 50 is allowed.
		g.players[0].playedCards[0] = Make(T.SOLUTION_GO);
		g.players[0].playedCards[4] = Make(T.TROUBLE_SPEEDLIMIT);
		g.players[1].playedCards[0] = Make(T.SAFETY_PRIORITY);

		// Owner -1 with TRASH accepts any card.
		Assert.Equal(legal, g.CanPlayerPlayCardInSpot(Make(card), owner, spot));
	}

	[Fact]
	public void PlayedCardLeavesTheHandAndScoresWhileTheThrownOneCanBePickedBack()
	{
		CurrentGame g = NewGame();
		Player p = g.players[0];
		p.playedCards[0] = Make(T.SOLUTION_GO);
		Card first = p.hand[0];
		Card miles = Give(g, 0, T.DISTANCE_100), safety = Give(g, 0, T.SAFETY_FUEL), thrown = Give(g, 0, T.TROUBLE_STOP);

		// Each play returns false because none of them counters a trouble, unlike the counter case
		// in the next test.
		Assert.False(g.PlayCard(first, S.TRASH, -1));
		Assert.False(g.PlayCard(miles, S.DISTANCE, 0));
		Assert.False(g.PlayCard(safety, S.FUEL, 0));
		Assert.False(g.PlayCard(thrown, S.TRASH, -1));

		// 6 dealt plus 3 given, minus 4 played, leaves 5.
		Assert.Equal(5, p.hand.Count);
		Assert.Equal(100, p.distance);
		Assert.Same(safety, p.playedCards[2]);
		// 100 for the miles plus 100 for the fuel safety.
		Assert.Equal(100 + 100, p.scoresData.GetScoreCurrentGame());
		// The trash gives back the last thrown card first, then returns null once empty.
		Assert.Same(thrown, g.CurrentPlayerPickCardFromTrash());
		Assert.Same(first, g.CurrentPlayerPickCardFromTrash());
		Assert.Null(g.CurrentPlayerPickCardFromTrash());
		Assert.Contains(thrown, p.hand);
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void SafetyCountersTheTroubleOnlyBeforeThePick(bool pickFirst, bool counter)
	{
		CurrentGame g = NewGame();
		// Player 0 lays a flat tire on player 1, and EndTurn hands the turn to player 1.
		g.PlayCard(Give(g, 0, T.TROUBLE_FLATTIRE), S.FLATTIRE, 1);
		g.EndTurn();
		Card safety = Give(g, 1, T.SAFETY_FLATTIRE);
		if (pickFirst)
			g.CurrentPlayerPickCardFromDeck();

		// Picking from the deck first loses the counter: PlayCard returns false and TK stays 0,
		// yet the safety still lands in slot 1.
		Assert.Equal(counter, g.PlayCard(safety, S.FLATTIRE, 1));
		Assert.Equal(counter ? 1 : 0, g.players[1].scoresData.TK);
		Assert.Same(safety, g.players[1].playedCards[1]);
	}

	[Fact]
	public void TurnPassesUntilNoCardIsLeftThenTheHandEnds()
	{
		CurrentGame g = NewGame();
		g.EndTurn();
		Assert.Same(g.players[1], g.currentPlayer);

		g.deck.cards.Clear();
		g.players[0].hand.Clear();
		// Player 0 has no cards and the deck is empty, so the turn stays with player 1 and the
		// hand goes on while player 1 still holds cards.
		g.EndTurn();
		Assert.Equal(1, g.currentPlayerIndex);
		Assert.False(g.gameEnded);

		g.players[1].hand.Clear();
		g.EndTurn();
		// With no cards left anywhere the hand ends; player 0 is the winner although no one
		// finished the trip.
		Assert.True(g.gameEnded);
		Assert.Equal(0, g.winnerPlayerIndex);
		Assert.Equal(0, g.players[0].scoresData.JourneyComplete);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HandEndsAtAThousandMilesWithItsScores(bool everyBonus)
	{
		CurrentGame g = NewGame();
		Player p0 = g.players[0], p1 = g.players[1];
		p0.playedCards[0] = Make(T.SAFETY_PRIORITY);
		if (everyBonus)
		{
			p0.playedCards[1] = Make(T.SAFETY_FLATTIRE);
			p0.playedCards[2] = Make(T.SAFETY_FUEL);
			p0.playedCards[3] = Make(T.SAFETY_CRASH);
			g.deck.cards.Clear();
		}
		else
		{
			p0.allCardsPlayed.Add(Make(T.DISTANCE_200));
			p1.distance = 25;
		}
		// 900 plus the 100 played below reaches exactly 1000.
		p0.distance = 900;

		// With four safeties and an empty deck the last four bonuses are 1; with one safety, a 200
		// in the played pile, a rival at 25 and a non-empty deck they are all 0.
		g.PlayCard(Give(g, 0, T.DISTANCE_100), S.DISTANCE, 0);
		g.EndTurn();

		Assert.True(g.gameEnded);
		Assert.Same(p0, g.winner);
		int b = everyBonus ? 1 : 0;
		// JourneyComplete, JourneyCards, TK, Security01, Security02, SafeJourney, Block, DelayedAction
		Assert.Equal(new[] { 1, 100, 0, 0, b, b, b, b }, p0.scoresData.achievementMultipliers);
		Assert.Equal(0, p1.scoresData.GetScoreAll());
	}

	[Theory]
	[InlineData(true, 0, true)]
	[InlineData(false, 3799, false)]
	[InlineData(false, 3800, true)]
	public void WholeGameEndsWithAFastHandOrAtFiveThousand(bool fast, int earlierHands, bool ends)
	{
		CurrentGame g = NewGame(fast);
		g.players[0].scoresData.cumulativeScores.Add(earlierHands);
		g.players[0].distance = 1000;
		// Reaching 1000 alone does not end the game; scoring happens at EndTurn.
		Assert.False(g.DoesWholeGameEndInCurrentGame());

		g.EndTurn(); // 400 trip + 300 safe trip + 500 block

		// The hand scores 1200, so 3799 gives 4999 and the game goes on, while 3800 reaches 5000
		// and ends it.
		Assert.Equal(ends, g.DoesWholeGameEndInCurrentGame());
	}

	[Fact]
	public void NextHandKeepsTheScoresAndStartsAfreshWithPlayerZero()
	{
		CurrentGame g = NewGame(false);
		Player p0 = g.players[0], p1 = g.players[1];
		p1.scoresData.cumulativeScores.Add(2000);
		p0.distance = 1000;
		g.SetCurrentPlayer(p1);
		g.PlayCard(Give(g, 1, T.TROUBLE_STOP), S.TRASH, -1);
		g.EndTurn();
		Assert.Same(p1, g.winner);

		// Appends this hand's score to each cumulative list, then clears distance, redeals six
		// each from a fresh deck, empties the trash and gives the turn back to player 0.
		g.ContinueToNextGame();

		Assert.Equal(new[] { 1200 }, p0.scoresData.cumulativeScores);
		Assert.Equal(new[] { 2000, 0 }, p1.scoresData.cumulativeScores);
		Assert.Equal(0, p0.scoresData.GetScoreCurrentGame());
		Assert.Equal(0, p0.distance);
		Assert.All(g.players, p => Assert.Equal(6, p.hand.Count));
		Assert.Equal(94, g.deck.cards.Count);
		Assert.Empty(g.trash);
		Assert.False(g.gameEnded);
		Assert.Null(g.winner);
		Assert.Same(p0, g.currentPlayer);
	}

	[Fact]
	public void SavedGameLoadsBackEqual()
	{
		DeckPrefab prefab = MakePrefab();
		CurrentGame g = NewGame(true, prefab);
		g.enemyIsAI = g.players[1].isIA = true;
		g.players[0].scoresData.cumulativeScores.Add(700);
		g.PlayCard(Give(g, 0, T.SOLUTION_GO), S.LEFT_UP, 0);
		g.PlayCard(Give(g, 0, T.DISTANCE_75), S.DISTANCE, 0);
		g.PlayCard(g.players[0].hand[0], S.TRASH, -1);
		g.EndTurn();
		g.PlayCard(Give(g, 1, T.TROUBLE_FUEL), S.FUEL, 0);

		// A loaded game must produce the identical save string, including AI flags, scores and
		// whose turn it is.
		string saved = g.ToSaveString();
		// Starts without a prefab; the card images come from the prefab passed to LoadFromString.
		CurrentGame loaded = new CurrentGame(null);
		loaded.LoadFromString(saved, prefab);

		Assert.Equal(saved, loaded.ToSaveString());
		Assert.Same(loaded.players[1], loaded.currentPlayer);
		// Null or NONE entries are empty played slots and carry no image.
		IEnumerable<Card> cards = loaded.players.SelectMany(p => p.hand.Concat(p.playedCards.Where(c => c != null && c.specificType != T.NONE)));
		// Every restored card shares the prefab's image for its kind.
		Assert.All(cards.Concat(loaded.deck.cards).Concat(loaded.trash), c => Assert.Same(prefab.GetCard(c.specificType).image2, c.image2));

		// The deck is rebuilt from the prefab, so a loaded game still deals a full next hand.
		loaded.ContinueToNextGame();
		Assert.Equal(94, loaded.deck.cards.Count);
	}
}
