using System;
using System.IO;
using System.Linq;
using ElvitroModule;
using Facebook.Unity;
using Host;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using T = Card.SpecificCardType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test a job of the game, each played through the start's own scenes and commands.
public class JobTests : IDisposable
{
    public JobTests()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        ElvitroManager.userServices.Reset();
        FB.SetStandInAccount(null, null, null);
        // A fixed seed keeps the shuffled deck and dealt hands the same on each run.
        UnityEngine.Random.InitState(3);
        Commands.Boot();
    }

    public void Dispose()
    {
        // Runs after every test, so an exception reported to the host fails the test even when all
        // its asserts passed.
        Assert.Empty(EngineHost.Exceptions);
    }

    static string Run(params string[] lines)
    {
        // Only the last command's output is returned; earlier ones are dropped, and with no lines
        // the result is null.
        string output = null;
        foreach (string line in lines)
            output = Commands.Run(line);
        return output;
    }

    /// <summary>
    /// Read on each use, so it follows whichever game Main holds at that moment, across quits and
    /// replays.
    /// </summary>
    static CurrentGame Game => Main.Get().currentGame;

    /// <summary>
    /// True if any object of that name is active in the hierarchy, whatever other objects share the
    /// name.
    /// </summary>
    static bool Shown(string name) => EngineHost.Objects.Any(o => o.name == name && o.activeInHierarchy);

    /// <summary>
    /// First throws when no Text has that name, so a missing label fails the test rather than
    /// giving null.
    /// </summary>
    static string Text(string name) => Commands.Find<Text>().First(t => t.name == name).text;

    static UICardDropSpot Spot(string name) => Commands.Find<UICardDropSpot>().First(s => s.name == name);

    /// <summary>
    /// Reads the card types from the spot's UI children in child order, not from the game model.
    /// </summary>
    static T[] OnSpot(string name) => Spot(name).cardsContainer.GetComponentsInChildren<UICard>().Select(c => c.card.specificType).ToArray();

    // The menu's selection starts on "against the computer" and "fast".
    static void NewGame(bool vsAI = true, bool fast = true)
    {
        Run("press play");
        // Each toggle flips the menu's default, so one toggle selects two human players or the
        // long game.
        if (!vsAI)
            Run("toggle vsAI");
        if (!fast)
            Run("toggle fast");
        Run("press accept");
    }

    // Gives a player these cards; the current player's hand is shown again.
    static void Hand(int player, params T[] types)
    {
        // Replaces the model's hand with fresh cards; the on-screen hand is rebuilt only when that
        // player is the current one.
        Game.players[player].hand = types.Select(t => Scenes.MakeCard(t, null)).ToList();
        if (Game.currentPlayerIndex == player)
            UIGame.Get().playerCards.ChangePlayer(Game.currentPlayer);
        Commands.Idle();
    }

    // Restarts the program: PlayerPrefs are written, read back, and the start runs again.
    static void Restart()
    {
        EngineHost.Shutdown();
        EngineHost.Reset();
        EngineHost.PrefsPath = EngineHost.PrefsPath;
        Commands.Boot();
    }

    [Fact]
    public void StartUpLoadsTheLanguageAndOpensTheMenu()
    {
        // The constructor's Boot has already reached the main scene with the language loaded, so
        // no command is needed.
        Assert.Equal("main", EngineHost.CurrentScene);
        Assert.True(Singleton<LocalizationManager>.Instance.isReady);

        Splash splash = new GameObject().AddComponent<Splash>();
        float start = Time.time;
        Commands.Idle();
        Assert.False(splash);
        Assert.Equal("main", EngineHost.CurrentScene);
        // The splash counts as false once destroyed, and at least 3 seconds of game time went by
        // first.
        Assert.True(Time.time - start >= 3f);
    }

    [Fact]
    public void NewGameOffersTheAdUnlessRemovedThenDealsSix()
    {
        PlayerPrefs.SetString("removeAds", "removeAds");
        NewGame();
        // Assert.Contains on the log looks for a line equal to "Show video", not one merely
        // containing it.
        Assert.DoesNotContain("Show video", EngineHost.Log);
        Run("press quit");

        PlayerPrefs.DeleteKey("removeAds");
        NewGame();
        Assert.Contains("Show video", EngineHost.Log);
        Assert.Equal("GamePerSe", EngineHost.CurrentScene);
        Assert.All(Game.players, p => Assert.Equal(6, p.hand.Count));
        Assert.Equal(6, UIGame.Get().playerCards.cards.Count);
        // Six cards dealt to each of two players leave 106 − 12 = 94 in the deck.
        Assert.Equal(106 - 12, Game.deck.cards.Count);
    }

    [Fact]
    public void SavedGameResumesTheSameTable()
    {
        NewGame(vsAI: false);
        Hand(0, T.SOLUTION_GO, T.TROUBLE_STOP, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100);
        // Commands count cards from 1, so "drag 1" moves the rigged SOLUTION_GO, which later shows
        // on p1.LEFT_UP. Each turn is: accept the turn window, draw, then drag.
        Run("press accept", "press deck", "drag 1 p1.LEFT_UP");
        Run("press accept", "press deck", "drag 2 trash");
        // Taken before quitting, so the resumed game must match it in every saved detail, not only
        // in what the asserts below look at.
        string saved = Game.ToSaveString();
        Run("press quit");

        NewGame(vsAI: false);
        // With a game saved, starting a new one offers it before dealing.
        Assert.True(Shown("SavedGame"));
        Run("press resume", "press accept");
        Assert.Equal(saved, Game.ToSaveString());
        Assert.Equal(new[] { T.SOLUTION_GO }, OnSpot("p1.LEFT_UP"));
        Assert.Single(OnSpot("trash"));
        // Compares the model's hand with the cards shown, type by type and in order.
        Assert.Equal(Game.currentPlayer.hand.Select(c => c.specificType), UIGame.Get().playerCards.cards.Select(c => c.card.specificType));
    }

    [Fact]
    public void RulesShowOneTextAtATime()
    {
        Assert.False(Shown("Rules"));
        Run("press rules");
        Assert.True(Shown("Rules"));
        RectTransform content = UIRules.Get().contentRT;
        UIRules.Get().transform.position = new Vector3(400, 300, 0);
        content.anchoredPosition = new Vector2(0, 250);
        // Opening rule 2 right after rule 1 must close rule 1 and scroll the content back to the
        // top from the 250 set above.
        Run("press rule1", "press rule2");
        Assert.False(Shown("rule1.text"));
        Assert.Equal(new Vector2(0, 0), content.anchoredPosition);
        // Read straight from the language, to show the Spanish rule texts are loaded.
        Assert.StartsWith("Las seguridades", Language.GetLang("RULE_4_TEXT"));
        Assert.Equal(Language.GetLang("RULE_2_TEXT"), Text("rule2.text"));
        content.anchoredPosition = new Vector2(0, 250);
        Run("press rule2.hide");
        Assert.False(Shown("rule2.text"));
        Assert.Equal(new Vector2(0, 0), content.anchoredPosition);
        Run("press rules.close");
        Assert.False(Shown("Rules"));
    }

    [Fact]
    public void TurnStartNamesThePlayerAndOpensTheCounterWindow()
    {
        NewGame(vsAI: false);
        Assert.Equal("JUGADOR 1", Text("name"));
        // Show marks the deck with an asterisk only once the turn window is accepted; an empty
        // deck shows "(off)" instead.
        Assert.DoesNotContain("[deck] Mazo *", Commands.Show());
        Run("press accept");
        Assert.Contains("[deck] Mazo *", Commands.Show());

        Hand(0, T.TROUBLE_FLATTIRE, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200);
        Hand(1, T.SAFETY_FLATTIRE, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200);
        // Player 1 draws and puts its flat tire on player 2, which hands the turn over. Before
        // drawing, player 2 may drag only the matching safety.
        Run("press deck", "drag 1 p2.FLATTIRE");
        Assert.Equal("JUGADOR 2", Text("name"));
        Assert.Equal(new[] { T.SAFETY_FLATTIRE }, UIGame.Get().playerCards.cards.Where(c => c.dragAvailable).Select(c => c.card.specificType));

        // The safety right after its trouble is a counter: the trouble leaves, two more cards come.
        Run("press accept", "drag 1 p2.FLATTIRE");
        // Trace: player 2's 6 rigged cards, less the safety, leave 5, and the two extra cards give
        // 7. The turn stays with player 2 (index 1).
        Assert.Equal(new[] { T.SAFETY_FLATTIRE }, OnSpot("p2.FLATTIRE"));
        Assert.Equal(7, Game.players[1].hand.Count);
        Assert.Equal(300 + 100, Game.players[1].scoresData.GetScoreAll());
        Assert.Equal(1, Game.currentPlayerIndex);
        Assert.Equal(Language.GetLang("TK"), Commands.Find<UICardPlayed>(false).First().text.text);
    }

    [Fact]
    public void DrawsFromTheDeckAndFromTheTrash()
    {
        NewGame(vsAI: false);
        // Trash and deck are pressed three times in all, yet the hand goes only from 6 to 7, so
        // one draw is taken per turn.
        Run("press accept", "press trash", "press deck", "press deck");
        Assert.Equal(7, Game.players[0].hand.Count);
        // Player 1's discard puts one card in the trash. Player 2 draws from the deck, and its
        // later trash press takes nothing, so the trash keeps that card.
        Run("drag 1 trash", "press accept", "press deck", "press trash");
        Assert.Equal(7, Game.players[1].hand.Count);
        Assert.Single(Game.trash);

        // Player 2's discard makes two in the trash. Player 1 takes one back to reach 7, and its
        // deck press adds nothing. Model and screen both end with one card in the trash.
        Run("drag 1 trash", "press accept", "press trash", "press deck");
        Assert.Equal(7, Game.players[0].hand.Count);
        Assert.Single(Game.trash);
        Assert.Single(OnSpot("trash"));

        // With the deck emptied, the next turn window shows the deck switched off.
        Game.deck.cards.Clear();
        Run("drag 1 trash", "press accept");
        Assert.Contains("[deck] Mazo (off)", Commands.Show());
    }

    [Fact]
    public void DraggedCardsGoOnlyWhereTheyMay()
    {
        NewGame(vsAI: false);
        Hand(0, T.DISTANCE_100, T.SOLUTION_GO, T.SAFETY_FUEL, T.TROUBLE_STOP, T.DISTANCE_25, T.DISTANCE_50);
        Run("press accept", "press deck", "drag 1 p1.DISTANCE");
        // Distance before any go card is refused: the hand keeps its 6 cards plus the one drawn,
        // 7.
        Assert.Equal(7, Game.players[0].hand.Count);

        // cards[1] is zero-based, so this is the second card, SOLUTION_GO. Only the spots marked
        // for it count; releasing clears the marks before the next command.
        UIGame.Get().StartDragginCard(UIGame.Get().playerCards.cards[1]);
        Assert.Equal(new[] { "p1.LEFT_UP", "trash" }, Commands.Find<UICardDropSpot>().Where(s => s.enableToDropCurrentCard).Select(s => s.name));
        UIGame.Get().ReleaseDroppableInteractions();

        // "drag 2" is that same go card, now played on player 1's own left spot.
        Run("drag 2 p1.LEFT_UP");
        Assert.Equal(Language.GetLang("SIGA"), Commands.Find<UICardPlayed>(false).First().text.text);
        // Player 2 discards its card 1, then player 1's card 1, DISTANCE_100, goes on the road now
        // that the go card is down. The 100 shows alike as miles, road slider and score.
        Run("press accept", "press deck", "drag 1 trash", "press accept", "press deck", "drag 1 p1.DISTANCE");
        Assert.Equal(100, Game.players[0].distance);
        Assert.Equal("100", Text("miles1"));
        Assert.Equal(100, Commands.Find<Slider>().First(s => s.name == "road1").value);
        Assert.Equal("100", Text("score1"));

        // A safety gives another draw in the same turn; a trouble goes on the other player.
        Run("press accept", "press deck", "drag 1 trash", "press accept", "press deck", "drag 1 p1.FUEL");
        // With the distance and go cards gone, card 1 was SAFETY_FUEL, and player 1 (index 0)
        // still holds the turn.
        Assert.Equal(0, Game.currentPlayerIndex);
        // Card 1 is now TROUBLE_STOP; playing it on player 2 ends the turn.
        Run("press deck", "drag 1 p2.LEFT_UP");
        Assert.Equal(new[] { T.TROUBLE_STOP }, OnSpot("p2.LEFT_UP"));
        Assert.Equal(1, Game.currentPlayerIndex);
    }

    [Fact]
    public void BoardDropsWhatThePlayTakesOffTheTable()
    {
        NewGame(vsAI: false);
        Hand(0, T.SOLUTION_GO, T.TROUBLE_SPEEDLIMIT, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100);
        Hand(1, T.SOLUTION_SPEEDLIMIT, T.TROUBLE_FLATTIRE, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100);
        // Player 1 puts down its go card; player 2 then plays its card 2, the flat tire, on player
        // 1.
        Run("press accept", "press deck", "drag 1 p1.LEFT_UP");
        Run("press accept", "press deck", "drag 2 p1.FLATTIRE");
        // The trouble took the go card off player 1's left spot, as the UI shows.
        Assert.Empty(OnSpot("p1.LEFT_UP"));
        Assert.Equal(new[] { T.TROUBLE_FLATTIRE }, OnSpot("p1.FLATTIRE"));

        // Player 1's card 1 is now TROUBLE_SPEEDLIMIT, put on player 2; player 2 answers with its
        // card 1, SOLUTION_SPEEDLIMIT.
        Run("press accept", "press deck", "drag 1 p2.UP_MIDDLE");
        Run("press accept", "press deck", "drag 1 p2.UP_MIDDLE");
        // The solution clears the spot instead of stacking on the trouble.
        Assert.Empty(OnSpot("p2.UP_MIDDLE"));
    }

    [Fact]
    public void TheComputerPlaysItsTurn()
    {
        NewGame(vsAI: true);
        Hand(1, T.TROUBLE_STOP, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200);
        // Player 1's discard passes the turn to the computer, named ROBOT.
        Run("press accept", "press deck", "drag 1 trash");
        Assert.Equal("ROBOT", Text("name"));
        int deck = Game.deck.cards.Count;
        // Accepting the window lets the computer play its whole turn before control returns.
        Run("press accept");
        Assert.Equal(0, Game.currentPlayerIndex);
        Assert.Equal("JUGADOR 1", Text("name"));
        // The computer drew either from the deck, which then shrank, or the single discarded card,
        // which left the trash empty.
        Assert.True(Game.deck.cards.Count < deck || Game.trash.Count == 0);
        // Drawing one and playing one leaves the computer at 6 cards, and its rigged STOP ended up
        // on player 1.
        Assert.Equal(6, Game.players[1].hand.Count);
        Assert.Equal(new[] { T.TROUBLE_STOP }, OnSpot("p1.LEFT_UP"));

        // A counter by the computer: it plays on from its larger hand and ends its turn.
        Hand(0, T.TROUBLE_FLATTIRE, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200);
        Hand(1, T.SAFETY_FLATTIRE, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200, T.DISTANCE_25);
        // Player 1's trouble is met by the computer's counter within the same accept. The computer
        // starts from 7 cards and ends its turn back on player 1.
        Run("press deck", "drag 1 p2.FLATTIRE", "press accept");
        Assert.Equal(new[] { T.SAFETY_FLATTIRE }, OnSpot("p2.FLATTIRE"));
        Assert.Equal(0, Game.currentPlayerIndex);
    }

    [Fact]
    public void ClickedCardShowsItsDescription()
    {
        NewGame(vsAI: false);
        Hand(0, T.TROUBLE_FLATTIRE, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200);
        // "click 1" is the flat tire. A trouble opens the Complex panel, listing its solution and
        // safety in that order.
        Run("press accept", "press deck", "click 1");
        Assert.True(Shown("Complex"));
        Assert.Equal(Language.GetLang("TROUBLE_FLATTIRE"), Commands.Find<Text>().First(t => t.name == "name" && t.transform.parent.name == "Complex").text);
        Assert.Equal(new[] { "SOLUTION_FLATTIRE", "SAFETY_FLATTIRE" }.Select(Language.GetLang), Commands.Find<UIMiniCounterCard>().Select(m => m.cardName.text));
        // Card 2 is DISTANCE_25, which opens the Simple panel and leaves Complex hidden.
        Run("press close", "click 2");
        Assert.True(Shown("Simple"));
        Assert.False(Shown("Complex"));
    }

    // The current player's table gets a go card and 900 miles (the debug button), then 100 more.
    static void DriveToTheEnd()
    {
        // Writes the go card straight into the current player's first played slot, bypassing any
        // drag.
        Game.currentPlayer.playedCards[0] = Scenes.MakeCard(T.SOLUTION_GO, null);
        Hand(0, T.DISTANCE_100, T.DISTANCE_25, T.DISTANCE_50, T.DISTANCE_75, T.DISTANCE_100, T.DISTANCE_200);
        // The debug button sets 900 miles, and card 1, DISTANCE_100, brings the total to 1000.
        Run("press accept", "press debug.900", "press deck", "drag 1 p1.DISTANCE");
    }

    [Fact]
    public void FastGameEndsWithTheWinnerAndReplays()
    {
        NewGame(vsAI: true);
        DriveToTheEnd();
        Assert.True(Shown("Winner"));
        Assert.Equal("JUGADOR 1", Text("name"));
        Assert.False(PlayerProfile.Get().HasSavedGame(true, true));
        Assert.Equal(100 + 400 + 300 + 500, Game.players[0].scoresData.GetScoreAll());

        Run("press replay");
        // Replay keeps both players and names and deals them 6 cards each again.
        Assert.False(Game.gameEnded);
        Assert.Equal(new[] { "JUGADOR 1", "ROBOT" }, Game.players.Select(p => p.name));
        Assert.All(Game.players, p => Assert.Equal(6, p.hand.Count));
    }

    [Fact]
    public void LongGameShowsTheResultsAndContinues()
    {
        NewGame(vsAI: false, fast: false);
        DriveToTheEnd();
        Assert.True(Shown("Results"));
        Assert.True(Shown("continue"));
        // The long game lists player 1's total, 1300, under Resultado instead of naming a winner.
        Assert.Equal("1300", Commands.Find<Text>().First(t => t.name == "p1" && t.transform.parent.parent.name == "Resultado").text);

        Run("press continue");
        Assert.False(Shown("Results"));
        Assert.Equal("JUGADOR 1", Text("name"));
        // Continue keeps the scores but resets both distances and deals a new hand, which shows on
        // screen in model order.
        Assert.Equal(new[] { 1300, 0 }, Game.players.Select(p => p.scoresData.GetScoreAll()));
        Assert.All(Game.players, p => Assert.Equal(0, p.distance));
        Assert.Equal(Game.currentPlayer.hand, UIGame.Get().playerCards.cards.Select(c => c.card));
    }

    [Fact]
    public void ScoreTableTogglesAndQuitGoesToTheMenu()
    {
        NewGame();
        // The score button opens the same Results panel during play, and close hides it.
        Run("press accept", "press score");
        Assert.True(Shown("Results"));
        Run("press close");
        Assert.False(Shown("Results"));
        Run("press quit");
        Assert.Equal("main", EngineHost.CurrentScene);
        // Quitting reaches the main scene with no Loading screen left showing.
        Assert.False(Shown("Loading"));
    }

    [Fact]
    public void SoundOptionsAreKeptAndButtonsPlayTheirSound()
    {
        Run("press rules");
        Assert.Contains(SoundManager.Get().soundsPool, s => s.isPlaying && s.clip.name == "CommonButton");
        // Sound and music are switched off before the restart, so both must be read back from the
        // saved PlayerPrefs.
        Run("press rules.close", "press sound", "press music");
        Restart();
        Assert.False(SoundManager.Get().soundOn);
        Assert.False(SoundManager.Get().musicOn);
        // The first read of "seen" answers false and the next true, so reading the flag marks it.
        Assert.False(PlayerProfile.Get().GetBool("seen"));
        Assert.True(PlayerProfile.Get().GetBool("seen"));
    }

    [Fact]
    public void ScreensShowTheLanguageFilesTexts()
    {
        // The title on the main scene comes from the Spanish language file.
        Assert.Equal("Carrera de cartas", Text("title"));
        NewGame();
        // A key not in the file reads as "MissingKey: " plus the key, so no such text may appear
        // on a dealt table.
        Assert.DoesNotContain("MissingKey", Commands.Show());
        Assert.Equal("MissingKey: NOPE", Language.GetLang("NOPE"));
    }

    [Fact]
    public void RegistersLogsOutAndLogsInWithEmail()
    {
        Run("press account", "press login.register", "type register.email ana@example.com", "type register.password uno", "type register.repeat dos", "press register.send");
        // Differing password and repeat keep the form open and show register.wrong.
        Assert.True(Shown("register.wrong"));
        Run("type register.repeat uno", "press register.send");
        Assert.Equal(Language.GetLang("last_register_step_text"), Text("error.message"));
        Assert.True(Shown("error.message"));
        // In both account tests the name shown is the address before "@" (ana, vip).
        Assert.Equal("ana", Text("player"));
        Assert.True(Shown("session"));

        Run("press session", "press session.logout");
        Assert.True(Shown("account"));
        Run("press account", "type login.email ana@example.com", "type login.password mal", "press login.enter");
        // The account service reports a wrong password and an unknown address with different error
        // keys, each shown in one shared message box.
        Assert.Equal(Language.GetLang("logIn_txt_error_s_401"), Text("error.message"));
        Run("press error.ok", "type login.password uno", "press login.enter");
        Assert.Equal("ana", Text("player"));

        Run("press session", "press session.back", "press login.forgot", "type recover.email nadie@example.com", "press recover.send");
        Assert.Equal(Language.GetLang("logIn_txt_error_g_300"), Text("error.message"));
        Run("press error.ok", "press login.forgot", "type recover.email ana@example.com", "press recover.send");
        Assert.Equal(Language.GetLang("MailSended"), Text("error.message"));
    }

    [Fact]
    public void SavedAccountLogsInAgainWithItsVipMark()
    {
        Run("press account", "press login.register", "type register.email vip@example.com", "type register.password clave", "type register.repeat clave", "press register.send");
        // Marks the account as subscribed in the account service, so the next log-in carries the
        // VIP mark and sets removeAds.
        ElvitroManager.userServices.SetActiveSubscription("vip@example.com", true);
        Run("press session", "press session.logout", "press account", "type login.email vip@example.com", "type login.password clave", "press login.enter");
        Assert.True(Shown("vip"));
        Assert.True(PlayerPrefs.HasKey("removeAds"));

        Restart();
        // After the restart the saved user data logs the account in again without any command.
        Assert.Equal("vip", Text("player"));
        Assert.True(Shown("vip"));
        // Forget removes the saved user data and writes PremiumUser as "false".
        Run("press forget");
        Assert.False(PlayerPrefs.HasKey(LoginManager.USERDATAPREF_KEY));
        Assert.Equal("false", PlayerPrefs.GetString("PremiumUser"));
    }

    [Fact]
    public void FacebookLogInAndTheWebLinks()
    {
        Run("press account", "press login.facebook");
        Assert.Equal(Language.GetLang("logIn_txt_error_r_500"), Text("error.message"));
        FB.SetStandInAccount("42", "Eva", "eva@example.com");
        Run("press error.ok", "press login.facebook");
        Assert.Equal("Eva", Text("player"));
        Run("press session", "press session.back", "press login.web", "press login.terms", "press login.privacy");
        // Web, terms and privacy each open exactly one URL on the host.
        Assert.Equal(3, EngineHost.OpenedUrls.Count);
    }

    [Fact]
    public void AvatarIsDownloadedAndSaved()
    {
        // Fixed temporary names; the output is deleted first, so its existence afterwards proves a
        // fresh write.
        string png = Path.Combine(Path.GetTempPath(), "avatar-in.png"), saved = Path.Combine(Path.GetTempPath(), "avatar-out.png");
        File.WriteAllBytes(png, new Texture2D(4, 3).EncodeToPNG());
        File.Delete(saved);
        Image avatar = Commands.Find<Image>().First(i => i.name == "avatar");
        ImageDownloader.GetImageByUrl(new Uri(png).AbsoluteUri, avatar, null, true, saved);
        Commands.Idle();
        Assert.Contains("avatar: 4x3", Commands.Show());
        Assert.True(File.Exists(saved));
    }

    [Fact]
    public void DebugToolsDriveTheGame()
    {
        NewGame(vsAI: true);
        // The debug buttons run on a game against the computer.
        Run("press debug.ai", "press accept", "press debug.5000", "press debug.900", "press deck", "drag 1 trash");
        Assert.Equal(0, Game.currentPlayerIndex);
        Assert.Equal(900, Game.players[0].distance);
        Assert.True(Game.players[0].scoresData.GetScoreAll() >= 5000);
    }

    [Fact]
    public void MainStartsTheDebugGame()
    {
        // A second Reset drops the scene the constructor booted, so Main starts again with the
        // debug object present.
        EngineHost.Reset();
        DebugUtils debug = new GameObject().AddComponent<DebugUtils>();
        // Keeps the debug object alive through the scene load, so Main can take its game.
        UnityEngine.Object.DontDestroyOnLoad(debug.gameObject);
        debug.useDebug = true;
        debug.debugGame = new CurrentGame(null);
        debug.debugGame.players.Add(new Player { name = "A" });
        debug.debugGame.players.Add(new Player { name = "B", isIA = true });
        Scenes.Register();
        EngineHost.LoadScene("main");
        // Main adopts the debug game itself and deals it like a new one: 6 cards each, 94 left.
        Assert.Same(debug.debugGame, Game);
        Assert.All(Game.players, p => Assert.Equal(6, p.hand.Count));
        Assert.Equal(106 - 12, Game.deck.cards.Count);
    }

    [Fact]
    public void VrCursorFollowsTheMouseAndClicks()
    {
        VRCursor cursor = new GameObject().AddComponent<VRCursor>();
        cursor.xSens = cursor.ySens = 1;
        int clicks = 0;
        Button button = new GameObject().AddComponent<Button>();
        button.onClick.AddListener(() => clicks++);
        Input.mousePosition = new Vector3(10, 20, 0);
        // The trigger with the button's collider gives the cursor its target before the click.
        cursor.gameObject.SendMessage("OnTriggerEnter", button.gameObject.AddComponent<Collider>());
        EngineHost.Click(0);
        EngineHost.Frame();
        Assert.Equal(new Vector3(10, 19, 0), VRInputModule.cursorPosition);
        // The button's listener counted exactly one click.
        Assert.Equal(1, clicks);
    }
}
