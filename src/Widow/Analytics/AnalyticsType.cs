/*
 * Serves as the base for analytics providers. Each event has a virtual method that does nothing
 * here, so a subclass overrides only the events it reports and the others are silently dropped.
 * Most events take an AnalyticsBuilder holding keyed data, while CustomEvent and SetUserId take
 * plain arguments. AnalyticsLog overrides every one of them.
 */
namespace Widow.Analytics
{
    /// <summary>
    /// An analytics provider. Analytics forwards every event to each registered provider; these
    /// bodies ignore it, a provider overrides the events it sends.
    /// </summary>
    public class AnalyticsType
    {
        /// <summary>
        /// Adding an event means a new empty virtual here and, for it to be logged, a matching
        /// one-line override in AnalyticsLog. The method name becomes the logged event name there.
        /// </summary>
        public virtual void AppInstall(AnalyticsBuilder ab) { }
        public virtual void AppLaunch(AnalyticsBuilder ab) { }
        public virtual void RegistrationCompleted(AnalyticsBuilder ab) { }
        public virtual void RegistrationFail(AnalyticsBuilder ab) { }
        public virtual void TutorialCompleted(AnalyticsBuilder ab) { }
        public virtual void LevelStarted(AnalyticsBuilder ab) { }
        public virtual void LevelRestarted(AnalyticsBuilder ab) { }
        public virtual void LevelExited(AnalyticsBuilder ab) { }
        public virtual void LevelCompleted(AnalyticsBuilder ab) { }
        public virtual void LevelLost(AnalyticsBuilder ab) { }
        public virtual void LevelDuration(AnalyticsBuilder ab) { }
        public virtual void PurchaseStart(AnalyticsBuilder ab) { }
        public virtual void PurchaseSuccess(AnalyticsBuilder ab) { }
        public virtual void PurchaseFail(AnalyticsBuilder ab) { }
        public virtual void SocialInvite(AnalyticsBuilder ab) { }
        public virtual void SocialRequest(AnalyticsBuilder ab) { }
        public virtual void SessionDuration(AnalyticsBuilder ab) { }
        public virtual void SessionStart(AnalyticsBuilder ab) { }
        public virtual void SessionEnd(AnalyticsBuilder ab) { }
        public virtual void Error(AnalyticsBuilder ab) { }
        public virtual void ButtonClicked(AnalyticsBuilder ab) { }
        public virtual void ItemUsed(AnalyticsBuilder ab) { }
        public virtual void CurrencyChanged(AnalyticsBuilder ab) { }
        public virtual void AdEvent(AnalyticsBuilder ab) { }
        public virtual void LogScreen(AnalyticsBuilder ab) { }
        /// <summary>
        /// Custom events carry a free-form name, a count and an optional string array rather than a
        /// builder, so they bypass the DataType keys.
        /// </summary>
        public virtual void CustomEvent(string eventName, int count, string[] data) { }
        /// <summary>
        /// Takes the id directly; AnalyticsLog sends it as the event's data.
        /// </summary>
        public virtual void SetUserId(string userId) { }
    }
}
