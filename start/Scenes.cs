/*
 * Builds each scene's objects in code for EngineHost. Register binds three scene names to builder
 * methods. Each builder creates objects through Ui, adds the game's components and fills the
 * fields and listeners those components read. Menu builds the deck, card information, profile,
 * sound, ads, menu canvas, login panels and rules. Game builds the board, cars, hand, overlays and
 * UIGame, then wires buttons to UIGame once it exists. Creation order matters in places, as the
 * inline notes say.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Widow.Ads;
using T = Card.SpecificCardType;

namespace Host
{
    // The game's three scenes and its prefabs, built in code with the game's own scripts and wired
    // as the scene files would wire them. Art and sounds are blank placeholders.
    public static class Scenes
    {
        /// <summary>
        /// Copies of each card type in a full deck: 46 distance, 18 trouble, 38 solution and 4
        /// safety cards, 106 in all. FillDeck and Menu both walk this array in this order.
        /// </summary>
        public static readonly (T type, int count)[] ClassicDeck =
        {
            (T.DISTANCE_25, 10), (T.DISTANCE_50, 10), (T.DISTANCE_75, 10), (T.DISTANCE_100, 12), (T.DISTANCE_200, 4),
            (T.TROUBLE_STOP, 5), (T.TROUBLE_SPEEDLIMIT, 4), (T.TROUBLE_FLATTIRE, 3), (T.TROUBLE_FUEL, 3), (T.TROUBLE_CRASH, 3),
            (T.SOLUTION_GO, 14), (T.SOLUTION_SPEEDLIMIT, 6), (T.SOLUTION_FLATTIRE, 6), (T.SOLUTION_FUEL, 6), (T.SOLUTION_REPAIR, 6),
            (T.SAFETY_PRIORITY, 1), (T.SAFETY_FLATTIRE, 1), (T.SAFETY_FUEL, 1), (T.SAFETY_CRASH, 1),
        };

        // The cards that answer each trouble: its solution and its safety.
        static readonly Dictionary<T, T[]> Counters = new Dictionary<T, T[]>
        {
            { T.TROUBLE_STOP, new[] { T.SOLUTION_GO, T.SAFETY_PRIORITY } },
            { T.TROUBLE_SPEEDLIMIT, new[] { T.SOLUTION_SPEEDLIMIT, T.SAFETY_PRIORITY } },
            { T.TROUBLE_FLATTIRE, new[] { T.SOLUTION_FLATTIRE, T.SAFETY_FLATTIRE } },
            { T.TROUBLE_FUEL, new[] { T.SOLUTION_FUEL, T.SAFETY_FUEL } },
            { T.TROUBLE_CRASH, new[] { T.SOLUTION_REPAIR, T.SAFETY_CRASH } },
        };

        public static void Register()
        {
            // These names are what EngineHost.LoadScene takes; Boot loads "splash" first.
            EngineHost.RegisterScene("splash", Splash);
            EngineHost.RegisterScene("main", Menu);
            EngineHost.RegisterScene("GamePerSe", Game);
        }

        public static Card MakeCard(T type, Sprite sprite)
        {
            string name = type.ToString();
            Card card = new Card();
            card.specificType = type;
            // The general type is the part of the name before the first underscore, so
            // TROUBLE_STOP becomes CardType.TROUBLE. A name without an underscore makes Substring
            // throw.
            card.type = (Card.CardType)Enum.Parse(typeof(Card.CardType), name.Substring(0, name.IndexOf('_')));
            // Distance values come from the digits after the nine-character "DISTANCE_" prefix, so
            // DISTANCE_75 gives 75. Every other type gets 0.
            card.value = card.type == Card.CardType.DISTANCE ? int.Parse(name.Substring(9)) : 0;
            card.image2 = sprite;
            return card;
        }

        public static void FillDeck(DeckPrefab deck)
        {
            // Replaces any list already on the deck rather than adding to it.
            deck.cards = new List<Card>();
            foreach ((T type, int count) in ClassicDeck)
            {
                // One sprite per type is shared by all copies of that card. The list comes out
                // grouped by type in ClassicDeck order.
                Sprite sprite = Ui.Sprite(type.ToString());
                for (int i = 0; i < count; i++)
                    deck.cards.Add(MakeCard(type, sprite));
            }
        }

        static void Splash()
        {
            StartGameSplashes splashes = Ui.Add<StartGameSplashes>("Splash", null);
            // The splash component reads its two images from these fields, which are created as
            // its children.
            splashes.splash01 = Ui.Add<Image>("splash01", splashes.transform);
            splashes.splash02 = Ui.Add<Image>("splash02", splashes.transform);
        }

        static Main.PlayerColors Colors(Color c1, Color c2)
        {
            Main.PlayerColors colors = new Main.PlayerColors();
            colors.color01 = c1;
            colors.color02 = c2;
            return colors;
        }

        static AudioClip[] Clips(Type names)
        {
            // Makes one clip per enum name, in the enum's value order, so the array length matches
            // the enum. Each clip is a single mono sample at 44100 Hz and is not streamed.
            return Enum.GetNames(names).Select(n => AudioClip.Create(n, 1, 1, 44100, false)).ToArray();
        }

        static void Menu()
        {
            Main main = Ui.Add<Main>("Main", null);
            // Two players' colour pairs, red and blue, each a strong shade followed by a light
            // one.
            main.playersColors = new[] { Colors(new Color(0.9f, 0.2f, 0.2f), new Color(1f, 0.6f, 0.6f)), Colors(new Color(0.2f, 0.3f, 0.9f), new Color(0.6f, 0.7f, 1f)) };
            DeckPrefab deck = Ui.Add<DeckPrefab>("Deck", main.transform);
            FillDeck(deck);
            // The card information list mirrors ClassicDeck with one entry per type. Types missing
            // from Counters get an empty list. Each entry reuses the sprite of the first deck card
            // of its type, so FillDeck must run first.
            main.cardsInformation = main.gameObject.AddComponent<CardsInformation>();
            main.cardsInformation.cardsData = new List<CardsInformation.CardData>();
            foreach ((T type, int count) in ClassicDeck)
            {
                CardsInformation.CardData data = new CardsInformation.CardData();
                data.type = type;
                data.name = type.ToString();
                data.counters = Counters.ContainsKey(type) ? Counters[type].ToList() : new List<T>();
                data.sprite = deck.cards.First(c => c.specificType == type).image2;
                main.cardsInformation.cardsData.Add(data);
            }

            Ui.Add<PlayerProfile>("PlayerProfile", null);
            GameObject soundGo = Ui.Go("SoundManager", null);
            soundGo.AddComponent<AudioSource>();
            SoundManager sound = soundGo.AddComponent<SoundManager>();
            sound.sfxs = Clips(typeof(SoundManager.SoundType));
            sound.musics = Clips(typeof(SoundManager.MusicType));
            sound.audioSourcePrefab = Ui.Prefab(new GameObject("AudioSource")).AddComponent<AudioSource>();
            Ui.Add<Ads>("Ads", null);

            // The log-in panel starts before LoginManager, so the auto log-in reaches it; the
            // canvas manager hides it afterwards.
            Transform canvas = Ui.Go("Canvas", null).transform;
            Transform menu = Ui.Go("Menu", canvas).transform;
            Ui.Label("title", menu, "MENU_TITLE");
            PanelLogin login = Ui.Add<PanelLogin>("Login", canvas);
            // The selection panel starts inactive; the play button below activates it.
            UIGameSelection selection = Ui.Add<UIGameSelection>("GameSelection", canvas, false);
            Ui.Button("play", menu, "MENU_PLAY", () => selection.gameObject.SetActive(true));
            Ui.Button("rules", menu, "MENU_RULES", selection.ShowRules);
            // Both account buttons activate the login panel before opening their own sub-panel.
            // The log-out button starts hidden.
            login.LogInBtn = Ui.Button("account", menu, "MENU_ACCOUNT", () => login.gameObject.SetActive(true), login.OpenLoginPanel).gameObject;
            login.LogOutBtn = Ui.Button("session", menu, "MENU_SESSION", () => login.gameObject.SetActive(true), login.OpenCloseSessionPanel).gameObject;
            login.LogOutBtn.SetActive(false);
            login.playerName = Ui.Add<Text>("player", menu);
            login.playerAvatar = Ui.Add<Image>("avatar", menu);
            login.img_defaultAvatar = login.playerAvatar.sprite = Ui.Sprite("avatar-default");
            login.vip = Ui.Label("vip", menu, "MENU_VIP").gameObject;
            login.vip.SetActive(false);
            // handler is declared before the forget button so its lambda can capture the variable.
            // It is assigned further down, and the lambda reads it only when pressed, by which
            // time it is set.
            LoginHandler handler = null;
            Ui.Button("forget", menu, "MENU_FORGET", () => handler.LogOut());
            Ui.Button("sound", menu, "MENU_SOUND", () => SoundManager.Get().ToggleSound());
            Ui.Button("music", menu, "MENU_MUSIC", () => SoundManager.Get().ToggleMusic());

            selection.vsAI = Ui.Toggle("vsAI", selection.transform, "SELECT_VS_AI", true);
            selection.gameTypeFast = Ui.Toggle("fast", selection.transform, "SELECT_FAST", true);
            Ui.Button("accept", selection.transform, "SELECT_ACCEPT", selection.AcceptStartGame);
            Ui.Button("rules2", selection.transform, "MENU_RULES", selection.ShowRules);
            Ui.Button("close", selection.transform, "CLOSE", selection.Close);
            selection.panelgameSaved = Ui.Go("SavedGame", selection.transform, false);
            Transform saved = selection.panelgameSaved.transform;
            Ui.Label("text", saved, "SAVED_GAME");
            Ui.Button("resume", saved, "SAVED_RESUME", selection.ResumeSavedGame);
            Ui.Button("new", saved, "SAVED_NEW", selection.StartGame);
            Ui.Button("cancel", saved, "CANCEL", selection.ToggleCloseSavePanel);

            BuildLogin(login);
            Ui.Add<LoginManager>("LoginManager", null);
            // This assignment is what the forget button's lambda reads.
            handler = Ui.Add<LoginHandler>("LoginHandler", null);
            CanvasUIManager manager = Ui.Add<CanvasUIManager>("CanvasUIManager", null);
            manager.Login = login;

            // The menu's rules screen is built active with its four sections; the game scene
            // builds a second, inactive copy.
            BuildRules();
            Transform loading = Ui.Add<UILoadingScreen>("Loading", null).transform;
            Ui.Label("text", loading, "LOADING");
        }

        static void BuildLogin(PanelLogin login)
        {
            Transform t = login.transform;
            Transform logIn = Ui.Go("LogIn", t).transform;
            // Only LogIn starts active; the other four sub-panels are created inactive.
            Transform register = Ui.Go("Register", t, false).transform;
            Transform session = Ui.Go("Session", t, false).transform;
            Transform recover = Ui.Go("Recover", t, false).transform;
            Transform error = Ui.Go("Error", t, false).transform;
            // The position in this list is the index ClosePanel receives: 0 log-in, 1 register, 2
            // session, 3 recover, 4 error, matching the close and back buttons below.
            login.panels = new List<GameObject> { logIn.gameObject, register.gameObject, session.gameObject, recover.gameObject, error.gameObject };

            login.login_EmailInputField = Ui.Add<InputField>("login.email", logIn);
            login.login_PasswordInputField = Ui.Add<InputField>("login.password", logIn);
            Ui.Button("login.enter", logIn, "LOGIN_ENTER", login.LogInWithEmail);
            Ui.Button("login.facebook", logIn, "LOGIN_FACEBOOK", login.LogInWithFB);
            Ui.Button("login.register", logIn, "LOGIN_REGISTER", login.OpenRegisterPanel);
            Ui.Button("login.forgot", logIn, "LOGIN_FORGOT", login.OpenPassRecoveryPanel);
            Ui.Button("login.web", logIn, "LOGIN_WEB", login.OpenZenvobexWeb);
            Ui.Button("login.terms", logIn, "LOGIN_TERMS", login.OpenTermsAndConditions);
            Ui.Button("login.privacy", logIn, "LOGIN_PRIVACY", login.OpenPrivacyPolitics);
            Ui.Button("login.close", logIn, "CLOSE", () => login.ClosePanel(0));

            login.register_EmailInputField = Ui.Add<InputField>("register.email", register);
            login.register_PasswordInputField = Ui.Add<InputField>("register.password", register);
            login.register_RePasswordInputField = Ui.Add<InputField>("register.repeat", register);
            // The mismatch warning starts hidden.
            login.wrongPasswordField = Ui.Label("register.wrong", register, "LOGIN_WRONG_PASSWORD").gameObject;
            login.wrongPasswordField.SetActive(false);
            Ui.Button("register.send", register, "LOGIN_REGISTER", login.RegisterUserOnZENVOBEX);
            Ui.Button("register.back", register, "BACK", () => login.ClosePanel(1));

            Ui.Button("session.logout", session, "LOGIN_LOGOUT", login.Logout);
            Ui.Button("session.back", session, "BACK", () => login.ClosePanel(2));

            login.restore_RestorePassweordEmail = Ui.Add<InputField>("recover.email", recover);
            Ui.Button("recover.send", recover, "LOGIN_RECOVER", login.RestorePassword);
            Ui.Button("recover.back", recover, "BACK", () => login.ClosePanel(3));

            login.resultTitle = Ui.Add<Text>("error.title", error);
            login.resultMessage = Ui.Add<Text>("error.message", error);
            Ui.Button("error.ok", error, "OK", () => login.ClosePanel(4));
        }

        // The rules screen; it is kept between scenes.
        static UIRules BuildRules(bool active = true)
        {
            // When active is false the loop is skipped, leaving only the close button and an empty
            // texts list.
            UIRules rules = Ui.Add<UIRules>("Rules", null, active);
            rules.contentRT = Ui.Go("Content", rules.transform).GetComponent<RectTransform>();
            rules.texts = new List<Text>();
            for (int i = 1; active && i <= 4; i++)
            {
                // The section button is made without an action, then found by name to attach its
                // show listener once its text exists.
                Ui.Button("rule" + i, rules.contentRT, "RULE_" + i);
                Text text = Ui.Label("rule" + i + ".text", rules.contentRT, "RULE_" + i + "_TEXT");
                rules.texts.Add(text);
                // text is declared inside the loop, so each listener captures its own section's
                // text rather than the last one.
                rules.contentRT.Find("rule" + i).GetComponent<Button>().onClick.AddListener(() => rules.OnClickShow(text));
                // The hide button is parented under the text, which is why Dump keeps descending
                // into Text objects.
                Ui.Button("rule" + i + ".hide", text.transform, "HIDE", () => rules.HideLongText(text));
            }
            Ui.Button("rules.close", rules.transform, "CLOSE", rules.Close);
            return rules;
        }

        static GameObject CardPrefab()
        {
            // The card template carries Image, Button, CanvasGroup and Draggable besides UICard.
            // Its click goes to CardClicked, and its hidden "ai" child is what Commands reads as a
            // face-down card.
            GameObject go = new GameObject("Card");
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Draggable>();
            UICard card = go.AddComponent<UICard>();
            // The template holds an empty Card; the instances made from it get their own.
            card.card = new Card();
            card.cardImage = Ui.Add<Image>("image", go.transform);
            card.aIcontrolledImage = Ui.Add<Image>("ai", go.transform, false);
            card.cardPlaceHolderPrefab = Ui.Prefab(new GameObject("placeholder"));
            card.particularSpeedLimitBad = Ui.Sprite("SPEEDLIMIT_BAD");
            card.particularSpeedLimitGood = Ui.Sprite("SPEEDLIMIT_GOOD");
            button.onClick.AddListener(card.CardClicked);
            return Ui.Prefab(go);
        }

        static UICardDropSpot Spot(string name, Transform parent, Card.DroppableSpot kind)
        {
            // Each spot has a "glow" highlight image and a "cards" holder; Commands reads both to
            // print the spot.
            UICardDropSpot spot = Ui.Add<UICardDropSpot>(name, parent);
            spot.droppableSpot = kind;
            spot.dropHighlight = Ui.Add<Image>("glow", spot.transform);
            spot.cardsContainer = Ui.Go("cards", spot.transform);
            return spot;
        }

        static void Game()
        {
            GameObject cardPrefab = CardPrefab();
            Transform root = Ui.Go("Game", null).transform;

            UIBoard board = Ui.Add<UIBoard>("Board", root);
            board.uiCardPrefab = cardPrefab;
            board.playerPanels = new UIPlayerPanel[2];
            for (int p = 0; p < 2; p++)
            {
                // The panel's array index and playerIndex agree, 0 for player 1 and 1 for player
                // 2.
                UIPlayerPanel panel = board.playerPanels[p] = Ui.Add<UIPlayerPanel>("Panel" + (p + 1), board.transform);
                panel.playerIndex = p;
                // Creates one spot per DroppableSpot value from 0 up to DISTANCE, named like
                // "p1.DISTANCE", which is the name drag commands use. TRASH is made separately
                // below.
                for (int s = 0; s <= (int)Card.DroppableSpot.DISTANCE; s++)
                    Spot("p" + (p + 1) + "." + (Card.DroppableSpot)s, panel.transform, (Card.DroppableSpot)s);
            }
            // The trash spot sits under its own Trash container. It also gets a Button, so it is
            // both a drop target and clickable to draw from the trash.
            board.trashDrop = Spot("trash", Ui.Go("Trash", board.transform).transform, Card.DroppableSpot.TRASH);
            board.deckButton = Ui.Button("deck", board.transform, "GAME_DECK");
            board.deckGlow = Ui.Go("glow", board.deckButton.transform);
            // Its listener is attached near the end, once UIGame exists.
            Button trashButton = board.trashDrop.gameObject.AddComponent<Button>();

            UICars cars = Ui.Add<UICars>("Cars", root);
            // A straight line from (0,0) to (1,1).
            cars.speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
            UICars_Player(cars, 1);
            UICars_Player(cars, 2);

            // The hand's cards go under the "cards" child, which Commands reads by child order.
            UICurrentPlayerCards hand = Ui.Add<UICurrentPlayerCards>("Hand", root);
            hand.uiCardPrefab = cardPrefab;
            hand.handPanel = Ui.Go("cards", hand.transform);

            UITopOptions top = Ui.Add<UITopOptions>("Scores", root);
            top.textScorePlayer01 = Ui.Add<Text>("score1", top.transform);
            top.textScorePlayer02 = Ui.Add<Text>("score2", top.transform);

            UICardPlayed played = Ui.Add<UICardPlayed>("CardPlayed", root, false);
            // The animator is added without a controller here.
            played.gameObject.AddComponent<Animator>();
            played.cardImage = Ui.Add<Image>("image", played.transform);
            played.text = Ui.Add<Text>("label", played.transform);

            UIChangePlayer change = Ui.Add<UIChangePlayer>("ChangePlayer", root, false);
            change.playerName = Ui.Add<Text>("name", change.transform);
            change.playerImage01 = Ui.Add<Image>("color1", change.transform);
            change.playerImage02 = Ui.Add<Image>("color2", change.transform);
            change.playerImage = Ui.Label("person", change.transform, "GAME_PERSON").gameObject;
            change.robotImage = Ui.Label("robot", change.transform, "GAME_ROBOT").gameObject;

            UICardDescription description = BuildDescription(root);
            UIResults results = BuildResults(root);

            UIPanelWinner winner = Ui.Add<UIPanelWinner>("Winner", root, false);
            Ui.Label("title", winner.transform, "WINNER");
            winner.playerName = Ui.Add<Text>("name", winner.transform);
            winner.playerColor01 = Ui.Add<Image>("color1", winner.transform);
            winner.playerColor02 = Ui.Add<Image>("color2", winner.transform);
            winner.playerImage = Ui.Label("person", winner.transform, "GAME_PERSON").gameObject;
            winner.robotImage = Ui.Label("robot", winner.transform, "GAME_ROBOT").gameObject;
            Ui.Button("replay", winner.transform, "WINNER_REPLAY", winner.ReplayGame);

            Ui.Add<IAPlayerController>("AI", root);
            Ui.Add<DebugUtils>("DebugUtils", root);

            // UIGame comes last, so the parts it initializes have started before it.
            UIGame game = root.gameObject.AddComponent<UIGame>();
            root.gameObject.AddComponent<UIIngameAnimationsHandler>();
            game.board = board;
            game.cars = cars;
            game.playerCards = hand;
            game.topOptions = top;
            game.panelWinner = winner;
            game.results = results;
            game.cardDescription = description;
            game.uiChangePlayer = change;
            game.uiCardPlayed = played;
            game.baseCardPrefab = cardPrefab.GetComponent<UICard>();
            game.aiBlockerPanel = Ui.Go("aiBlocker", root, false);
            // A second rules screen is built inactive, so it has no sections. A second loading
            // screen is also built inactive, and both are stored on the game.
            game.rulesCanvasDEBUG = BuildRules(false);
            game.loadingScreenCanvasDEBUG = Ui.Add<UILoadingScreen>("Loading", null, false);

            // The deck and trash listeners can only be attached now, because the game component
            // was created just above.
            board.deckButton.onClick.AddListener(game.GetCardFromDeck);
            trashButton.onClick.AddListener(game.GetCardFromTrash);
            Ui.Button("accept", change.transform, "GAME_ACCEPT", game.OnAcceptNextPlayerTurn);
            Ui.Button("menu", winner.transform, "GAME_QUIT", game.QuitGame);
            Transform bar = Ui.Go("Bar", root).transform;
            Ui.Button("score", bar, "GAME_SCORE", game.ToggleScore);
            Ui.Button("quit", bar, "GAME_QUIT", game.QuitGame);
            // Debug buttons get no label key.
            Ui.Button("debug.900", bar, null, game.Debug1000Millas);
            Ui.Button("debug.5000", bar, null, game.Debug5000Score);
            Ui.Button("debug.ai", bar, null, game.ToggleAIPlayAlone);
            // The results panel keeps these two buttons as objects as well as wiring their clicks.
            results.continueButton = Ui.Button("continue", results.transform, "RESULTS_CONTINUE", game.ContinueToNextGameIfLongGame).gameObject;
            results.closeButton = Ui.Button("close", results.transform, "CLOSE", game.ToggleScore).gameObject;
        }

        static void UICars_Player(UICars cars, int p)
        {
            Transform t = Ui.Go("Player" + p, cars.transform).transform;
            Text miles = Ui.Add<Text>("miles" + p, t);
            Image circle = Ui.Add<Image>("circle", t);
            Text inCar = Ui.Add<Text>("car" + p + ".miles", t);
            Slider slider = Ui.Add<Slider>("road" + p, t);
            // Road sliders run from 0 to 1000.
            slider.maxValue = 1000;
            Image fill = Ui.Add<Image>("fill", slider.transform);
            RectTransform handle = Ui.Go("handle", slider.transform).GetComponent<RectTransform>();
            RectTransform car = Ui.Go("car", t).GetComponent<RectTransform>();
            RectTransform smoke = Ui.Go("smoke", car, false).GetComponent<RectTransform>();
            // Player 1 fills the ...01 fields and any other number fills the ...02 fields, so only
            // 1 and 2 give distinct results.
            if (p == 1)
            {
                cars.textMilesPlayer01 = miles; cars.milesPlayer01 = circle; cars.textMilesInCarPlayer01 = inCar;
                cars.sliderPlayer01 = slider; cars.fillPlayer01 = fill; cars.handlePlayer01 = handle;
                cars.carPlayer01 = car; cars.carSmokePlayer01 = smoke;
            }
            else
            {
                cars.textMilesPlayer02 = miles; cars.milesPlayer02 = circle; cars.textMilesInCarPlayer02 = inCar;
                cars.sliderPlayer02 = slider; cars.fillPlayer02 = fill; cars.handlePlayer02 = handle;
                cars.carPlayer02 = car; cars.carSmokePlayer02 = smoke;
            }
        }

        static UICardDescription BuildDescription(Transform root)
        {
            UICardDescription d = Ui.Add<UICardDescription>("Description", root, false);
            d.simpleGO = Ui.Go("Simple", d.transform);
            d.cardImage = Ui.Add<Image>("image", d.simpleGO.transform);
            d.cardName = Ui.Add<Text>("name", d.simpleGO.transform);
            d.cardDescription = Ui.Add<Text>("text", d.simpleGO.transform);
            d.panelColor = Ui.Add<Image>("color", d.simpleGO.transform);
            d.complexGO = Ui.Go("Complex", d.transform);
            d.cardImageComplex = Ui.Add<Image>("image", d.complexGO.transform);
            d.cardNameComplex = Ui.Add<Text>("name", d.complexGO.transform);
            d.cardDescriptionComplex = Ui.Add<Text>("text", d.complexGO.transform);
            d.cardCounter = Ui.Add<Text>("counters", d.complexGO.transform);
            d.panelColorComplex = Ui.Add<Image>("color", d.complexGO.transform);
            d.solutionsGO = Ui.Go("Solutions", d.complexGO.transform);
            // The mini counter card is built as its own root object and made into the
            // description's mini card prefab.
            UIMiniCounterCard mini = new GameObject("counter").AddComponent<UIMiniCounterCard>();
            mini.cardImage = Ui.Add<Image>("image", mini.transform);
            mini.cardName = Ui.Add<Text>("name", mini.transform);
            mini.bottomToColorize = Ui.Add<Image>("bottom", mini.transform);
            d.cardMiniPrefab = Ui.Prefab(mini.gameObject);
            d.colorByType = new List<UICardDescription.ColorBytype>();
            // Only TROUBLE descriptions are complex, the one type with entries in Counters. All
            // four types share white and the same counter label.
            foreach (Card.CardType type in new[] { Card.CardType.DISTANCE, Card.CardType.TROUBLE, Card.CardType.SOLUTION, Card.CardType.SAFETY })
            {
                UICardDescription.ColorBytype item = new UICardDescription.ColorBytype();
                item.type = type;
                item.complex = type == Card.CardType.TROUBLE;
                item.counter = "SOLUCIONES";
                item.color = Color.white;
                d.colorByType.Add(item);
            }
            Ui.Button("close", d.transform, "CLOSE", d.Close);
            return d;
        }

        static UIResults BuildResults(Transform root)
        {
            UIResults r = Ui.Add<UIResults>("Results", root, false);
            r.tableContainer = Ui.Go("Table", r.transform);
            // Ten rows: Detalle1 to Detalle9, then Resultado. Each row has a label keyed
            // RESULTS_ROW_i and two bars, barra_J1 and barra_J2, each holding a text named p1 or
            // p2.
            for (int i = 1; i <= 10; i++)
            {
                string row = i < 10 ? "Detalle" + i : "Resultado";
                Transform t = Ui.Go(row, r.tableContainer.transform).transform;
                Ui.Label("label", t, "RESULTS_ROW_" + i);
                for (int j = 1; j <= 2; j++)
                    Ui.Add<Text>("p" + j, Ui.Add<Image>("barra_J" + j, t).transform);
            }
            r.iconsContainer = Ui.Go("Icons", r.transform);
            for (int j = 1; j <= 2; j++)
                Ui.Add<Image>("icon", Ui.Add<Image>("J" + j, r.iconsContainer.transform).transform);
            r.subtotalPreviousGames = Ui.Label("subtotal", r.transform, "RESULTS_SUBTOTAL").gameObject;
            r.playerImage = Ui.Label("person", r.transform, "GAME_PERSON").gameObject;
            r.robotImage = Ui.Label("robot", r.transform, "GAME_ROBOT").gameObject;
            // Two empty result entries, one per player.
            r.playersResults = new List<UIResults.PlayerResultObjects> { new UIResults.PlayerResultObjects(), new UIResults.PlayerResultObjects() };
            return r;
        }
    }
}
