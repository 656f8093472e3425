/*
 * Turns every analytics call into one Unity log line. Each event override that takes a builder
 * hands it to Write. Write learns the event's name from the calling method through
 * CallerMemberName and joins every non-null DataType value. CustomEvent and SetUserId build their
 * own text instead. All three paths end in Send, which adds the common prefix.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Widow.Analytics
{
    /// <summary>
    /// The provider the game registers: it writes each event's name and its data to the log,
    /// e.g. "Analytics - LevelStarted: Level=2, GameMode=fast".
    /// </summary>
    public class AnalyticsLog : AnalyticsType
    {
        /// <summary>
        /// Every builder event has the same one-call body, so the logged name is simply the name of
        /// the override that ran.
        /// </summary>
        public override void AppInstall(AnalyticsBuilder ab) { Write(ab); }
        public override void AppLaunch(AnalyticsBuilder ab) { Write(ab); }
        public override void RegistrationCompleted(AnalyticsBuilder ab) { Write(ab); }
        public override void RegistrationFail(AnalyticsBuilder ab) { Write(ab); }
        public override void TutorialCompleted(AnalyticsBuilder ab) { Write(ab); }
        public override void LevelStarted(AnalyticsBuilder ab) { Write(ab); }
        public override void LevelRestarted(AnalyticsBuilder ab) { Write(ab); }
        public override void LevelExited(AnalyticsBuilder ab) { Write(ab); }
        public override void LevelCompleted(AnalyticsBuilder ab) { Write(ab); }
        public override void LevelLost(AnalyticsBuilder ab) { Write(ab); }
        public override void LevelDuration(AnalyticsBuilder ab) { Write(ab); }
        public override void PurchaseStart(AnalyticsBuilder ab) { Write(ab); }
        public override void PurchaseSuccess(AnalyticsBuilder ab) { Write(ab); }
        public override void PurchaseFail(AnalyticsBuilder ab) { Write(ab); }
        public override void SocialInvite(AnalyticsBuilder ab) { Write(ab); }
        public override void SocialRequest(AnalyticsBuilder ab) { Write(ab); }
        public override void SessionDuration(AnalyticsBuilder ab) { Write(ab); }
        public override void SessionStart(AnalyticsBuilder ab) { Write(ab); }
        public override void SessionEnd(AnalyticsBuilder ab) { Write(ab); }
        public override void Error(AnalyticsBuilder ab) { Write(ab); }
        public override void ButtonClicked(AnalyticsBuilder ab) { Write(ab); }
        public override void ItemUsed(AnalyticsBuilder ab) { Write(ab); }
        public override void CurrencyChanged(AnalyticsBuilder ab) { Write(ab); }
        public override void AdEvent(AnalyticsBuilder ab) { Write(ab); }
        public override void LogScreen(AnalyticsBuilder ab) { Write(ab); }

        public override void CustomEvent(string eventName, int count, string[] data)
        {
            // Example: eventName "Bonus", count 3 and data {"a","b"} give "Bonus x3 [a, b]". With
            // null data the bracket part is left off, but an empty array still gives "Bonus x3 []"
            // because string.Join of nothing is an empty string.
            Send("CustomEvent", eventName + " x" + count + (data == null ? "" : " [" + string.Join(", ", data) + "]"));
        }

        /// <summary>
        /// The id goes out as the data part, so a null or empty id logs only "Analytics -
        /// SetUserId".
        /// </summary>
        public override void SetUserId(string userId) { Send("SetUserId", userId); }

        /// <summary>
        /// The compiler fills eventName with the calling member's name, so a call from LevelStarted
        /// logs as "LevelStarted". A caller that passes a name explicitly replaces that.
        /// </summary>
        private static void Write(AnalyticsBuilder ab, [CallerMemberName] string eventName = "")
        {
            string data = string.Empty;
            // Keys are visited in DataType's declaration order, so the text always lists UserId
            // before Level, and so on. A null builder adds nothing for any key, and then the event
            // logs just its name.
            foreach (DataType type in Enum.GetValues(typeof(DataType)))
            {
                object val = ab == null ? null : ab.GetVal(type);
                if (val != null)
                    data += (data.Length > 0 ? ", " : "") + type + "=" + val;
            }
            Send(eventName, data);
        }

        private static void Send(string eventName, string data)
        {
            // With null or empty data the colon is dropped, so the line is only the prefix and the
            // event name.
            Debug.Log("Analytics - " + eventName + (string.IsNullOrEmpty(data) ? "" : ": " + data));
        }
    }
}
