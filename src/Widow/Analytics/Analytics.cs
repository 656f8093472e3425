/*
 * Fans each analytics call out to every registered backend through one lazily created shared
 * instance. Any static event method calls Get(), which builds the instance on first use; the
 * constructor fills the backend list and then raises onAnalyticsInstanceCreated. Each static
 * method then forwards the same AnalyticsBuilder, or raw arguments, to each AnalyticsType in list
 * order. The list is private and fixed at construction, so the constructor decides which backends
 * receive events.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Widow.Analytics
{
    public class Analytics
    {

        /// <summary>
        /// Holds the backends that receive every forwarded call. It is filled once in the
        /// constructor, and the iteration order sets the order in which backends see each event.
        /// </summary>
        private List<AnalyticsType> AnaliticsTypes;
        /// <summary>
        /// Shared instance, null until the first Init() or Get() call.
        /// </summary>
        private static Analytics instance;
        public delegate void OnAnalyticsInstanceCreatedAction();
        /// <summary>
        /// Raised once, from inside the constructor, after instance is assigned. Subscribe before
        /// the first Init() or Get() call, or the event is missed.
        /// </summary>
        public static event OnAnalyticsInstanceCreatedAction onAnalyticsInstanceCreated;

        /// <summary>
        /// The constructor is private, so Get() is the only way to create an instance.
        /// </summary>
        private Analytics()
        {
            // This is assigned before the event is raised, so a handler that calls Get() gets this
            // object rather than starting a second construction.
            instance = this;
            // Only an AnalyticsLog is registered here, so every call below reaches exactly that
            // one backend.
            AnaliticsTypes = new List<AnalyticsType> { new AnalyticsLog() };
            // Handlers run inside the constructor, so they finish before the first Get() call
            // returns.
            OnAnalyticsInstanceCreatedInternalEvent();
        }

        /// <summary>
        /// Forces creation early, so the created event fires at a chosen moment rather than on the
        /// first analytics call.
        /// </summary>
        public static void Init()
        {
            Analytics.Get();
        }

        public static Analytics Get()
        {
            // The first call constructs and stores the instance, and later calls return the stored
            // one, so any static method below can be the call that creates it.
            return instance == null ? instance = new Analytics() : instance;
        }

        void OnAnalyticsInstanceCreatedInternalEvent()
        {
            if (onAnalyticsInstanceCreated != null)
                onAnalyticsInstanceCreated();
        }




        public void SendIdentificationEvent()
        {
        }

        public void ExampleEvent()
        {
            Debug.LogError("Analytics - Iniciando el envio de example event.");
            Debug.LogError("Analytics - Seteo el customer ID in FacebookId.");
            Debug.LogError("Analytics - seteo el birth year.");
            Debug.LogError("Analytics - seteo el gender.");
            Debug.LogError("Analytics - envio el design event.");
        }


        // APP Run

        public static void AppInstall(AnalyticsBuilder ab = null)
        {
            // The builder is optional here and is passed on as null when omitted, so backends must
            // accept a null builder for AppInstall and AppLaunch.
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.AppInstall(ab);
        }

        public static void AppLaunch(AnalyticsBuilder ab = null)
        {
            foreach(AnalyticsType type in Get().AnaliticsTypes)
                type.AppLaunch(ab);
        }


        // Lifecycle

        public static void RegistrationCompleted(AnalyticsBuilder ab)
        {
            // From here on the builder is required by signature, but nothing checks it before
            // forwarding; each backend receives the reference as given.
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.RegistrationCompleted(ab);
        }

        public static void RegistrationFail(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.RegistrationFail(ab);
        }

        public static void TutorialCompleted(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.TutorialCompleted(ab);
        }

        // Progression

        public static void LevelStarted(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LevelStarted(ab);
        }

        public static void LevelRestarted(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LevelRestarted(ab);
        }

        public static void LevelExited(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LevelExited(ab);
        }

        public static void LevelCompleted(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LevelCompleted(ab);
        }

        public static void LevelLost(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LevelLost(ab);
        }

        public static void LevelDuration(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LevelDuration(ab);
        }


        // Monetization

        public static void PurchaseStart(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.PurchaseStart(ab);
        }

        public static void PurchaseSuccess(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.PurchaseSuccess(ab);
        }

        public static void PurchaseFail(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.PurchaseFail(ab);
        }

        // Social

        public static void SocialInvite(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.SocialInvite(ab);
        }

        public static void SocialRequest(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.SocialRequest(ab);
        }

        // Retention

        public static void SessionDuration(AnalyticsBuilder ab)
        {
            // SessionStart, SessionDuration and SessionEnd are forwarded independently, and this
            // class enforces no ordering between them.
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.SessionDuration(ab);
        }

        public static void SessionStart(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.SessionStart(ab);
        }

        public static void SessionEnd(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.SessionEnd(ab);
        }

        // Error

        public static void Error(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.Error(ab);
        }

        //Design


        public static void ButtonClicked(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.ButtonClicked(ab);
        }


        public static void ItemUsed(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.ItemUsed(ab);
        }

        public static void CurrencyChanged(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.CurrencyChanged(ab);
        }


        // Ad

        public static void AdEvent(AnalyticsBuilder ab)
        {
            // Ad, screen and design events follow the same pattern, with one pass over the backend
            // list per call.
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.AdEvent(ab);
        }

        public static void LogScreen(AnalyticsBuilder ab)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.LogScreen(ab);
        }

        /// <summary>
        /// Takes a name, a count and optional string data instead of a builder, and passes them
        /// through unchanged, with null data when omitted.
        /// </summary>
        public static void CustomEvent(string eventName, int count, string[] data = null)
        {
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.CustomEvent(eventName, count, data);
        }

        // User

        public static void SetUserId(string userId)
        {
            // The user id is passed to each backend as given, including null or empty values, with
            // no validation here.
            foreach (AnalyticsType type in Get().AnaliticsTypes)
                type.SetUserId(userId);
        }
    }
}
