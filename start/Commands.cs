/*
 * Drives the game's UI from text commands and renders the live object tree as text. Run splits a
 * line and finds the named Button, Toggle, InputField, hand card or drop spot among active
 * objects. It acts on that object as input would, then calls Idle so frames run until animations
 * stop before it replies. Show walks every root through Dump and Describe, which print one line
 * per recognizable widget and turn capitalized containers into headers. Boot must come first,
 * since it registers the scenes and loads the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // The player's side of the engine: typed commands become clicks, drags and key presses, and
    // "show" prints what the screen holds.
    public static class Commands
    {
        public const string Help =
            "show | press <button> | toggle <toggle> | type <field> <text> | drag <hand card number> <spot> | " +
            "click <hand card number> | wait <seconds> | help | quit";

        // Starts the program as the engine would: the first scene, then time until it settles.
        public static void Boot()
        {
            Scenes.Register();
            EngineHost.LoadScene("splash");
            Idle();
        }

        // Runs frames until nothing is pending and no animation is playing.
        public static void Idle()
        {
            // The predicate reports whether any active UIAnimateable still has animating set.
            EngineHost.RunUntilIdle(600, () => Find<UIAnimateable>().Any(a => a.animating));
        }

        public static IEnumerable<T> Find<T>(bool activeOnly = true) where T : Component
        {
            // With activeOnly true, objects whose hierarchy is inactive are skipped, so hidden
            // panels can't be found or pressed. One object may yield several components of T.
            return EngineHost.Objects.Where(o => !activeOnly || o.activeInHierarchy).SelectMany(o => o.GetComponents<T>());
        }

        static T Named<T>(string name) where T : Component
        {
            // Matches by exact object name and takes the first hit in object order. Names such as
            // "close" or "accept" repeat across panels, so it matters which of those panels are
            // active.
            T found = Find<T>().FirstOrDefault(c => c.name == name);
            if (found == null)
                throw new ArgumentException("nothing on the screen is called " + name);
            return found;
        }

        static UICard HandCard(string number)
        {
            if (!UIGame.Get())
                throw new ArgumentException("there is no hand on the screen");
            // Cards are taken in child order under the hand panel, and the player's numbers are
            // 1-based: "click 3" picks cards[2]. A non-number throws FormatException, which Run
            // turns into a reply.
            UICard[] cards = UIGame.Get().playerCards.handPanel.GetComponentsInChildren<UICard>();
            int n = int.Parse(number);
            if (n < 1 || n > cards.Length)
                throw new ArgumentException("the hand has cards 1 to " + cards.Length);
            return cards[n - 1];
        }

        static void Send<THandler>(GameObject go, Action<THandler> call)
        {
            // Every component on the object that implements the handler interface gets the call,
            // not just the first.
            foreach (THandler handler in go.GetComponents<Component>().OfType<THandler>())
                call(handler);
        }

        // Runs one command and the frames after it; returns what to print, or null to quit.
        public static string Run(string line)
        {
            // Splits into at most three pieces: command, target and the rest. So "type login.email
            // a b" keeps "a b" as the text. A missing argument raises IndexOutOfRangeException,
            // which the filter below turns into a message.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return string.Empty;
            try
            {
                switch (words[0])
                {
                    case "show":
                        return Show();
                    case "press":
                        Button button = Named<Button>(words[1]);
                        // A refused press returns early and skips Idle, so no frames run.
                        if (!button.interactable)
                            return words[1] + " can't be pressed now";
                        button.onClick.Invoke();
                        break;
                    case "toggle":
                        Toggle toggle = Named<Toggle>(words[1]);
                        toggle.isOn = !toggle.isOn;
                        break;
                    case "type":
                        Named<InputField>(words[1]).text = words.Length > 2 ? words[2] : string.Empty;
                        break;
                    case "click":
                        UICard clicked = HandCard(words[1]);
                        // A card's own Button decides whether clicking it is allowed, just as for
                        // plain buttons.
                        if (!clicked.GetComponent<Button>().interactable)
                            return "that card can't be clicked now";
                        clicked.GetComponent<Button>().onClick.Invoke();
                        break;
                    case "drag":
                        Drag(HandCard(words[1]), Named<UICardDropSpot>(words[2]));
                        break;
                    case "wait":
                        EngineHost.RunUntilIdle(float.Parse(words[1]), () => true);
                        break;
                    case "quit":
                        return null;
                    default:
                        return Help;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                // Only these three input errors become replies; any other exception from game code
                // propagates out of Run.
                return e.Message;
            }
            // Reached only by commands that acted. Show, quit, help, refusals and errors return
            // earlier and don't advance time.
            Idle();
            return "ok";
        }

        // Delivers a drag as the engine's event system does: begin, drag, enter, drop, end.
        public static void Drag(UICard card, UICardDropSpot spot)
        {
            // The event data has no event system attached. Its position is the spot's position and
            // its pointerDrag is the card.
            PointerEventData data = new PointerEventData(null);
            data.pointerDrag = card.gameObject;
            data.position = spot.transform.position;
            Send<IBeginDragHandler>(card.gameObject, h => h.OnBeginDrag(data));
            Send<IDragHandler>(card.gameObject, h => h.OnDrag(data));
            Send<IPointerEnterHandler>(spot.gameObject, h => h.OnPointerEnter(data));
            Send<IDropHandler>(spot.gameObject, h => h.OnDrop(data));
            Send<IEndDragHandler>(card.gameObject, h => h.OnEndDrag(data));
        }

        public static string Show()
        {
            StringBuilder text = new StringBuilder("== " + EngineHost.CurrentScene + " ==\n");
            foreach (GameObject root in EngineHost.Roots)
                Dump(root.transform, 0, text);
            // Sound state is appended only when a SoundManager exists, which the menu scene
            // creates.
            if (SoundManager.Get())
                text.Append("sound ").Append(SoundManager.Get().soundOn ? "on" : "off").Append(", music ").Append(SoundManager.Get().musicOn ? "on" : "off").Append('\n');
            return text.ToString();
        }

        // Containers (capitalized names) are headers; lower-case objects are the things shown.
        static void Dump(Transform t, int depth, StringBuilder text)
        {
            // This checks activeSelf and stops recursion here, so one inactive object hides its
            // whole subtree.
            if (!t.gameObject.activeSelf)
                return;
            string line = Describe(t.gameObject);
            StringBuilder children = new StringBuilder();
            // Texts may hold buttons (a rule's hide button); buttons, cards and spots are one line.
            if (line == null || (t.GetComponent<Text>() != null && t.GetComponent<Button>() == null))
                foreach (Transform child in t)
                    Dump(child, depth + 1, children);
            // A capitalized object that shows nothing itself becomes a header only if something
            // below it printed, so empty containers vanish. Lower-case objects without a line
            // never print a header.
            if (line == null && children.Length > 0 && char.IsUpper(t.name[0]))
                line = t.name + ":";
            if (line != null)
                text.Append(' ', depth * 2).Append(line).Append('\n');
            // Children follow their parent's line, two spaces deeper per level.
            text.Append(children);
        }

        static string CardName(UICard card)
        {
            // An active "ai" image marks a face-down card, so its type is not printed.
            return card.aIcontrolledImage.gameObject.activeSelf ? "(hidden)" : card.card.specificType.ToString();
        }

        static string Describe(GameObject go)
        {
            // Cards and spots are checked before buttons, because card objects carry a Button and
            // the trash spot gets one too. Checked later, they would print as plain buttons.
            UICard card = go.GetComponent<UICard>();
            if (card != null)
                return "card " + (card.transform.GetSiblingIndex() + 1) + ": " + CardName(card) + (card.dragAvailable ? "" : " (locked)");
            UICardDropSpot spot = go.GetComponent<UICardDropSpot>();
            if (spot != null)
                return "spot " + go.name + (spot.dropHighlight.gameObject.activeSelf ? " *" : "") + ": " +
                    string.Join(" ", spot.cardsContainer.GetComponentsInChildren<UICard>().Select(CardName));
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                Text label = go.GetComponentInChildren<Text>();
                Transform glow = go.transform.Find("glow");
                // Example: an enabled button "play" labelled "Play" prints "[play] Play". Disabled
                // and with an active "glow" child, it prints "[play] Play (off) *".
                return "[" + go.name + "]" + (label != null ? " " + label.text : "") + (button.interactable ? "" : " (off)") + (glow != null && glow.gameObject.activeSelf ? " *" : "");
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                return (toggle.isOn ? "(x) " : "( ) ") + go.name + " " + go.GetComponentInChildren<Text>().text;
            InputField field = go.GetComponent<InputField>();
            if (field != null)
                return go.name + ": \"" + field.text + "\"";
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
                return go.name + " = " + slider.value;
            Text t = go.GetComponent<Text>();
            // Empty texts print nothing. A capitalized name prints only the text, and line breaks
            // become " / ".
            if (t != null && !string.IsNullOrEmpty(t.text))
                return (char.IsUpper(go.name[0]) ? "" : go.name + ": ") + t.text.Replace("\n", " / ");
            Image image = go.GetComponent<Image>();
            // Only an object named "avatar" with a textured sprite appears, reported by its
            // texture size.
            if (image != null && image.sprite != null && image.sprite.texture != null && go.name == "avatar")
                return "avatar: " + image.sprite.texture.width + "x" + image.sprite.texture.height;
            return null;
        }
    }
}
