/*
 * Sends game analytics and error events to several destinations. Events come in through
 * ReportSpin, reportEvent or the reportEventWithStandardParameters overloads. Each path logs the
 * tag to Flurry and the Google Analytics bridge through logEvent, and posts it to reportevent.php
 * through reportEventToDataBase, which adds the shared and persistent shared parameters and
 * forwards selected tags to AppsFlyer. The constructor subscribes handlers for unhandled
 * exceptions and for Unity assert or exception logs, and these send ERROR_EVENT down the same
 * path. One instance comes from sharedManager, and the player stored by setPlayer is passed to
 * every Reporter call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public class AnalyticsManager {
        /// <summary>
        /// Tag used by both OnError overloads; the catch block in reportEventToDataBase also
        /// compares against it.
        /// </summary>
        private readonly string ERROR_EVENT = "ERROR_EVENT";
        private GoogleAnalyticBridge googleAnalytics = new GoogleAnalyticBridge ();
        private Dictionary<string, string> sharedParameters = new Dictionary<string, string> (); //these are parameters that will be always sent disregarding if the report function has any
        private Dictionary<string, string> persistentSharedParmeters = new Dictionary<string, string> (); // these parameters will never be deleted
        /// <summary>
        /// The cap is checked only when a new key is added, and the test is count greater than 5,
        /// so an insert at 5 entries is accepted and the dictionary can reach 6; overwriting an
        /// existing key is never refused.
        /// </summary>
        private const int maxSharedParamets = 5;
        /// <summary>
        /// Created in the constructor only when isEditor is false; the Flurry calls in logEvent,
        /// startSession and endSession check the same flag.
        /// </summary>
        private FlurryAgent flurry;
        private static AnalyticsManager instance;
        /// <summary>
        /// When true, OnError reports nothing and logEvent skips Flurry and Google Analytics, but
        /// reportEventToDataBase still posts to the server.
        /// </summary>
        private bool isEditor;
        /// <summary>
        /// Passed to every Reporter call; set through setPlayer.
        /// </summary>
        private IPlayer player;

        /// <summary>
        /// Runs once through sharedManager; from then on unhandled exceptions and Unity log
        /// callbacks reach this instance.
        /// </summary>
        public AnalyticsManager() {
            Debug.Log ("AnalyticsManager Register to System logs");
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            LogManager.sharedManager.RegisterForLogs (LogCallbackHandler);

            if (!isEditor) {
                flurry = new FlurryAgent ();
            }
        }

        /// <summary>
        /// Maps internal tags to Flurry display names; getFlurryEvent falls back to the raw tag, so
        /// tags missing here still reach Flurry unchanged.
        /// </summary>
        static private Dictionary<string, string> flurryEventsTagConveter = new Dictionary<string, string> () { //used to show in Flurry the event names in a more readable format
            {"SESSION_START", "Session Start"},
            {"SCATTER", "Got Scatter"},
            {"BONUS", "Got Bonus"},
            {"JACKPOT", "Got Jackpot"},
            {"BIG_WIN", "Got Big Win"},
            {"LEVEL_UP", "Level Up"},
            {"FLYING_SACK", "Got flying sack"},
            {"NO_MORE_COINS", "No More Coins"},
            {"MORE_GAMES_OPENED", "More Games Pressed"},
            {"SLIDING_OFFER_CALLED", "MelriRia sliding ad was called"},
            {"SLIDING_OFFER_SHOWN", "MelriRia sliding ad was shown"},
            {"SLIDING_OFFER_CLICKED", "MelriRia sliding ad was clicked"},
            { "PURCHASE", "Purchase" },
            { "HOURLY_COLLECT", "Collect Pressed" },
            { "GAMBLE_PRESSED", "Gamble Pressed" }

	    };

        #region Shared Parameters API
        /// <summary>
        /// Adds or overwrites a key that is sent with every server report unless the event's own
        /// parameters use the same key; new keys past the cap are dropped with a warning.
        /// </summary>
        public void setSharedParameter(string key, string value) {
            if (!sharedParameters.ContainsKey (key)) {
                if (maxSharedParamets < sharedParameters.Count) {
                    LogManager.sharedManager.LogWarnning ("AnalyticsManager::Tried to insert a Shared Parameter passed max shared parameters using key:" + key);
                    return;
                }
                sharedParameters.Add (key, value);
            } else {
                sharedParameters [key] = value;
            }
        }

        /// <summary>
        /// Removes by key only; keys that are not present are ignored.
        /// </summary>
        public void removeSharedParameter(string key, string value) {
            if(sharedParameters.ContainsKey(key)) {
                sharedParameters.Remove(key);
            }
        }

        /// <summary>
        /// Same add-or-overwrite as setSharedParameter, but with no cap, and ClearSharedParameters
        /// leaves these entries in place.
        /// </summary>
        public void setPersistentSharedParameter(string key, string value) {
            if (!persistentSharedParmeters.ContainsKey (key)) {
                persistentSharedParmeters.Add (key, value);
            } else {
                persistentSharedParmeters [key] = value;
            }
        }

        public void removePersistentSharedParameter(string key) {
            if(persistentSharedParmeters.ContainsKey(key)) {
                persistentSharedParmeters.Remove(key);
            }
        }

        /// <summary>
        /// Clears only the non-persistent shared parameters.
        /// </summary>
        public void ClearSharedParameters() {
            sharedParameters.Clear ();
        }
        #endregion

        /// <summary>
        /// Creates the single instance on the first call, which also registers the error handlers.
        /// </summary>
        public static AnalyticsManager sharedManager() {
            if (instance == null) {
                instance = new AnalyticsManager ();
            }
            return instance;
        }

        public void setPlayer(IPlayer player) {
            this.player = player;
        }

        #region Error Reporting

        /// <summary>
        /// Ignores empty args and thrown objects that are not Exceptions, and catches any failure
        /// while reporting so the handler does not rethrow.
        /// </summary>
        void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args) {
            if (args == null || args.ExceptionObject == null) {
                return;
            }

            if (!(args.ExceptionObject is Exception)) {
                return;
            }

            try {
                Exception e = (Exception)args.ExceptionObject;
                OnError (e, args.IsTerminating);
            } catch (Exception e) {
                Debug.Log (e.Message);
            }
        }

        /// <summary>
        /// Only Assert and Exception log types are reported; Error, Warning and Log entries return
        /// here.
        /// </summary>
        void LogCallbackHandler(string name, string stack, LogType type) {
            if (type != LogType.Assert && type != LogType.Exception) {
                return;
            }
            try {
                OnError (name, stack);
            } catch (Exception e) {
                Debug.Log (e.Message);
            }
        }

        /// <summary>
        /// The log message goes under Message and the stack string under StackTrace.
        /// </summary>
        void OnError(string name, string stack) {
            if (!isEditor) {
                Dictionary<string, string> eventPayload = new Dictionary<string, string>();
                eventPayload.Add("StackTrace", stack);
                eventPayload.Add("Message", name);
                reportEventWithStandardParameters(ERROR_EVENT, eventPayload);
            }
        }

        /// <summary>
        /// isTerminating is sent as "True" or "False" from bool.ToString, along with the
        /// exception's Source.
        /// </summary>
        void OnError(Exception e, bool isTerminating) {
            if (!isEditor) {
                Dictionary<string, string> eventPayload = new Dictionary<string, string>();
                eventPayload.Add("StackTrace", e.StackTrace);
                eventPayload.Add("isTerminating", isTerminating.ToString ());
                eventPayload.Add("Message", e.Message);
                eventPayload.Add("Source", e.Source);
                reportEventWithStandardParameters(ERROR_EVENT, eventPayload);
            }          
        }
        #endregion

        #region Event Reporting
        /// <summary>
        /// race_id is sent only when it differs from the "N/A" default: a call with race_id "r1"
        /// adds race_id=r1, and a call without it adds nothing.
        /// </summary>
        public void ReportSpin(long winAmount, int lines, long total_bet, string odds_id, string spin_tag, string race_id = "N/A", long original_bet = 0)
        {
           
            Dictionary<String, String> parameters = Reporter.makeSpinReport(player, winAmount, lines, total_bet, odds_id, spin_tag, original_bet);
            if (race_id != "N/A") {
                parameters.Add("race_id", race_id);
            }
            // Goes through reportEvent, so Flurry receives the full spin parameters too.
            reportEvent("SPIN", parameters);
        }

        public void startSession() {
            if (!isEditor) {
                // Flurry session keyed from GameConfig; endSession uses the same editor check.
                flurry.onStartSession (GameConfig.data.FLURRY_API_KEY);
            }
        }

        public void endSession() {
            if (!isEditor) {
                flurry.onEndSession ();
            }
        }

        /// <summary>
        /// Reports the event + the standard parameters of a REPORTEVENT action.
        /// Only use this when needs to override parameters
        /// </summary>
        /// <param name="event_tag">Event_tag.</param>
        /// <param name="parameters">Parameters.</param>
        [System.Obsolete]
        public void reportEvent(string event_tag, Dictionary<string, string> parameters = null) {
            // With no parameters, the tag is logged bare and an empty dictionary is sent, so the
            // server request carries only event_tag and the shared parameters.
            if (parameters == null) {
                logEvent (event_tag);
                parameters = new Dictionary<string, string> ();
            } else {
                logEvent (event_tag, parameters);
            }


            reportEventToDataBase (event_tag, parameters);
        }

        //sends a report only  the standard parameters
        public void reportEventWithStandardParameters(string event_tag) {
            // The server gets Reporter's standard fields, while Flurry gets only the bare tag.
            Dictionary<String, String> parameters = Reporter.makeStandardReport (player);
            reportEventToDataBase (event_tag, parameters);
            logEvent (event_tag);
        }

        //sends a report with the standard parameters + the passed parameters
        public void reportEventWithStandardParameters(string event_tag, Dictionary<string, string> parameters) {

            // The merged dictionary goes to the server, but logEvent receives only the caller's
            // parameters, so Flurry does not see the standard fields.
            Dictionary<String, String> standardParameters = Reporter.makeStandardReportWithParameters (player, parameters);
            reportEventToDataBase (event_tag, standardParameters);
            logEvent (event_tag, parameters);
        }

        /// <summary>
        /// Fields are added in order: event parameters, then shared, then persistent shared, each
        /// skipped when the event already has that key. If the event has level=3 and shared has
        /// level=2, only level=3 is sent.
        /// </summary>
        private void reportEventToDataBase(string event_tag, Dictionary<string, string> parameters) {
            try {
                ServerRequest request = ServerRequest.createRequest ();
                request.addField ("event_tag", event_tag);

                foreach (string key in parameters.Keys) {
                    request.addField (key, parameters [key]);
                }

                foreach (string key in sharedParameters.Keys) {
                    if (!parameters.ContainsKey (key)) {
                        request.addField (key, sharedParameters [key]);
                    }
                }

                foreach (string key in persistentSharedParmeters.Keys) {
                    if (!parameters.ContainsKey (key)) {
                        request.addField (key, persistentSharedParmeters [key]);
                    }
                }

                // The response is ignored; AppsFlyer forwarding runs after the request is issued
                // and gets the event parameters only.
                request.sendRequest ("reportevent.php", (ServerResponse www) => { });
                ReportToAppsflyer (event_tag, parameters);
            } catch (Exception e) {
                // A failure is logged to Flurry and the Google bridge under a fixed name before
                // the error-event check below.
                Dictionary<string, string> eventPayload = new Dictionary<string, string>();
                eventPayload.Add("message", e.Message); 
                flurry.logEvent ("reportEvent crash AnalyticsManager", eventPayload);
                googleAnalytics.logEvent ("reportEvent crash AnalyticsManager");
                // The error event goes back through reportEventToDataBase. A failure while sending
                // an error event is only logged, so it does not produce another report.
                if (event_tag == ERROR_EVENT) {
                    Debug.Log (e.Message);
                    return;
                }
                Debug.LogException (e);
                OnError (e, false);
            }
        }

        /// <summary>
        /// Forwards only four tags, each with an empty payload; interstitial clicks and free-coins
        /// video views also send a generic ad_action event.
        /// </summary>
        private void ReportToAppsflyer(string event_tag,Dictionary<string,string> parameters) {
            if(event_tag == "INTERSTITIAL_CLICKED") {
                AppsFlyer.trackRichEvent(event_tag, new Dictionary<string,string>());
                AppsFlyer.trackRichEvent("ad_action", new Dictionary<string, string>());
            }

            if(event_tag == Reporter.REPORT_FREE_COINS_VIDEO_SEEN) {
                AppsFlyer.trackRichEvent(event_tag, new Dictionary<string, string>());
                AppsFlyer.trackRichEvent("ad_action", new Dictionary<string, string>());
            }

            if (event_tag == "COIN_STORE_OPEN") {
                AppsFlyer.trackRichEvent (event_tag, new Dictionary<string, string> ());
            }

            if (event_tag == "COIN_STORE_BUY_PRESS") {
                AppsFlyer.trackRichEvent (event_tag, new Dictionary<string, string> ());
            }

        }

        /// <summary>
        /// This overload also writes the tag to LogManager; the overload with parameters does not.
        /// </summary>
        private void logEvent(string log) {
            LogManager.sharedManager.Log (log);
            if (!isEditor) {
                googleAnalytics.logEvent (log);
                flurry.logEvent (getFlurryEvent (log));
            }
        }

        private void logEvent(string log, Dictionary<string, string> parameters) {
            if (!isEditor) {
                googleAnalytics.logEvent (log);
                flurry.logEvent (getFlurryEvent (log), parameters);
            }
        }

        public void LogTimingEvent(string action) {
            googleAnalytics.logTimingEvent (action);
        }

        /// <summary>
        /// For example, "BIG_WIN" becomes "Got Big Win", while "SPIN" is not in the map and is
        /// returned as is.
        /// </summary>
        private string getFlurryEvent(string eventString) {

            string flurryEvent = eventString;

            if (flurryEventsTagConveter.ContainsKey(eventString)) {
                flurryEvent = flurryEventsTagConveter [eventString];
            }

            return flurryEvent;
        }

        #endregion
    }
    #region google_analytics

    public class GoogleAnalyticBridge {
        public GoogleAnalyticBridge() {
        }

        public void logEvent(string eventID) {
        }

        public void logEvent(string eventID, string label, int value) {
        }

        public void logTimingEvent(string action) {
        }
    }
    #endregion
}
