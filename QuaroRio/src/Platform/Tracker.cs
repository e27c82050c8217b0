/*
 * Turns game happenings (A/B samples, currency gains, songs, ads, purchases, items, level-ups)
 * into named analytics events with string parameters and sends them to Firebase Analytics, Unity
 * Analytics, or both. Each nested helper builds a dictionary of parameters and passes it to
 * Events.Send. Events.Send checks the two tracker settings flags and calls the private per-backend
 * Send once for each enabled backend. For Firebase, every event also rebuilds a snapshot of user
 * properties from counters and the controller and sets them before the event is logged. Many
 * helpers read level progress from the controller, so the controller must be reachable whenever
 * they run.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using QuaroRio;
using UnityEngine;
using UnityEngine.Analytics;

namespace QuaroRio.Platform
{
    /// <summary>
    /// Holds no state of its own; all of its sending methods are static and reach the backends
    /// through Events.
    /// </summary>
    public class Tracker
    {
        //--------------------------
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// When true, the public Events.Send overloads forward each event to Firebase
            /// Analytics.
            /// </summary>
            public bool firebase;
            /// <summary>
            /// When true, they also forward to Unity Analytics; with both flags set, one call
            /// reports the same event twice, once per backend.
            /// </summary>
            public bool unity;
        }
        //--------------------------
        public static class AbTest
        {
            /// <summary>
            /// Reports which sample of an A/B test the player got, under the event name
            /// "abtesting"; the three values go out as given, without lowercasing.
            /// </summary>
            public static void Send(string name, string sample, string desc){
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    {"name", name},
                    { "sample", sample },
                    { "description", desc }
                };
                Events.Send( "abtesting", parameters);
            }
        }
        //-------------------------
        public static class CurrencyIncome
        {
            /// <summary>
            /// The source is sent as the enum member's name and the amount as decimal text, e.g. a
            /// gain of 250 gives item_value "250".
            /// </summary>
            public static void Send(CurrencyIncomeType type, int value){
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    { "item_source", type.ToString() },
                    { "item_value", value.ToString() }
                };
                Events.Send( "currency_income", parameters);
            }
        }
        //-------------------------
        public class ShareEvents
        {
            public ShareEvents() {
            }
            /// <summary>
            /// Every value is the fixed text "n/a", so the event only marks that a share happened.
            /// </summary>
            public static void Send(){
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    { "app", "n/a" },
                    { "song_name", "n/a" },
                    { "song_id", "n/a" },
                    { "song_type", "n/a" }
                };
                Events.Send( "share",parameters);
            }
        }

        //-------------------------
        public class StatusChange
        {
            public StatusChange() {
            }


            /// <summary>
            /// The event carries no parameters of its own; for Firebase the user-property snapshot
            /// is still set just before it is logged.
            /// </summary>
            public static void Send()
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                Events.Send("status_change", parameters);
            }
        }
        //-------------------------
        public class IapEvents
        {
            public IapEvents() {
            }
            /// <summary>
            /// Sent with no parameters; only the event name and, for Firebase, the user-property
            /// snapshot describe it.
            /// </summary>
            public static void IapImpression(){
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                Events.Send("iap_impression", parameters);
            }
            /// <summary>
            /// Sends "iap_click" with pack_name under the key "name".
            /// </summary>
            public static void IapClick(string pack_name, string pack_id, string price){
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    { "name", pack_name }
                };
                Events.Send("iap_click", parameters);
            }
        }
        //-------------------------
        public class SongEvents
        {
            public SongEvents() {
            }
            /// <summary>
            /// The event name is the SongFireEvent member's name, so renaming an enum member
            /// renames the event. songname and unlock_type are lowercased, e.g. "Rock Anthem"
            /// becomes "rock anthem"; they must not be null, since ToLower is called on them.
            /// </summary>
            public static void Send(SongFireEvent evt, string songId, string songname, string unlock_type, string time=""){
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    { "level", songId },
                    { "name", songname.ToLower()},
                    { "unlock", unlock_type.ToLower()}
                };
                // The optional time is only added when non-empty; the default "" leaves it out,
                // while a null time would throw here.
                if (time.Length > 0)
                    parameters.Add("time", time);
                Events.Send(evt.ToString(), parameters);
            }

			public static void SongStart(string songId, string songname, string unlock_type, string song_playtime, string score, string currency)
			{
				// progress is the controller's level progress as a whole percent, truncated: 0.456
				// becomes 45.6 and is sent as "45". It is read at call time.
				Dictionary<string, string> parameters = new Dictionary<string, string>{
					{ "level", songId },
					{ "name", songname.ToLower()},
					{ "unlock", unlock_type.ToLower()},
					{ "playtime", song_playtime },
					{ "score", score },
					{ "progress", ((int)(100f*QuaroRio.Settings.GetController().GetLevelProgress())).ToString() },
					{ "currency", currency }
				};
				Events.Send("song_start", parameters);
			}

			/// <summary>
			/// Takes the same fields as SongStart and sends them under "song_result", with progress
			/// read again at this moment.
			/// </summary>
			public static void SongResult(string songId, string songname, string unlock_type, string song_playtime, string score, string currency)
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>{
					{ "level", songId },
					{ "name", songname.ToLower()},
					{ "unlock", unlock_type.ToLower()},
					{ "playtime", song_playtime },
					{ "score", score },
					{ "progress", ((int)(100f*QuaroRio.Settings.GetController().GetLevelProgress())).ToString() },
					{ "currency", currency }
				};
				Events.Send("song_result", parameters);
			}
			
            /// <summary>
            /// song_time goes out under "playtime" like the other song events; this one adds
            /// challenge and song_obstacle and has no currency.
            /// </summary>
            public static void SongFail(string songId, string songname, string unlock_type, string song_time, string song_obstacle, string challenge, string score)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    { "level", songId },
                    { "name", songname.ToLower()},
                    { "unlock", unlock_type.ToLower()},
                    { "playtime", song_time },
                    { "challenge", challenge },
                    { "song_obstacle", song_obstacle },
                    { "score", score },
                    { "progress", ((int)(100f*QuaroRio.Settings.GetController().GetLevelProgress())).ToString() }
                };
                Events.Send("song_fail", parameters);
            }
        }
        //-------------------------
        public class AdsEvents
        {
            public AdsEvents() {
            }

            /// <summary>
            /// The reward is added only when it is neither null nor empty; progress is always
            /// added. The event name is the AdsEvent member's name.
            /// </summary>
            public static void Send(AdsEvent adsEvent, string reward = "")
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                if (reward != null && reward.Length > 0) parameters.Add("reward", reward);
                parameters.Add("progress", ((int)(100f * QuaroRio.Settings.GetController().GetLevelProgress())).ToString());

                Events.Send(adsEvent.ToString(), parameters);
            }

            /// <summary>
            /// Copies the caller's dictionary so that adding "progress" below does not change it.
            /// callerParameters must not be null, and must not already hold "progress", or the Add below
            /// throws ArgumentException.
            /// </summary>
            public static void Send(AdsEvent adsEvent, Dictionary<string, string> callerParameters) 
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
               
                foreach (KeyValuePair<string, string> entry in callerParameters){
                     if (parameters.ContainsKey(entry.Key)) {
                         if(!QuaroRio.Settings.IsApplicationLogsDisabled())
                             Debug.Log("event_key:" + entry.Key);
                    }
                    else {
                        parameters.Add(entry.Key, entry.Value);
                    }
                }
              
                // Progress is computed as in the other overload, as a truncated whole percent.
                parameters.Add("progress", ((int)(100f*QuaroRio.Settings.GetController().GetLevelProgress())).ToString());
                Events.Send(adsEvent.ToString(),parameters);
            }
        }
        //-------------------------
        public class ItemEvents
        {
            public ItemEvents() {
            }

            /// <summary>
            /// A null or empty itemName is replaced by itemid, so item_name is empty only if the id
            /// is. price defaults to -1 and is then sent as "-1". item_reason carries the ItemEvent
            /// member's name.
            /// </summary>
            public static void ItemBuy(ItemEvent itemEvent, string itemName, string itemType, string itemid, int price = -1){

                if(itemName == null || itemName.Length == 0)
                {
                    itemName = itemid;
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    {"item_name", itemName},
                    {"item_type", itemType},
                    {"item_id", itemid},
                    {"item_value", price.ToString()},
                    {"item_reason", itemEvent.ToString()}
                };
                Events.Send("item_buy", parameters);
           }

           /// <summary>
           /// Uses the same name fallback, but the keys here are "name" and "type" rather than the
           /// item_-prefixed keys of ItemBuy, and the id itself is not sent.
           /// </summary>
           public static void ItemUsage(string itemName, string itemType, string itemid){

                if(itemName == null || itemName.Length == 0)
                {
                    itemName = itemid;
                }

                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    {"name", itemName},
                    {"type", itemType},
                };
                Events.Send("item_usage", parameters);
           }


        }

        //-------------------------
        public class LevelEvents
        {
            public LevelEvents() {
            }
            /// <summary>
            /// Sends "level_up" with the new level as text under "value".
            /// </summary>
            public static void Send(int level){

                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    {"value", level.ToString()}
                };
                Events.Send("level_up", parameters);
           }
        }
        //-------------------------
        public class Events
        {
            public Events() {
            }
            /// <summary>
            /// Rebuilt on every Firebase send, so each counter, the currency and the times are read
            /// fresh. session_duration is Time.unscaledTime, the seconds since startup, unaffected
            /// by time scale. ccol is the currency gained since the recorded start: 340 now and 300
            /// at start gives "40". Numbers become text by concatenation with "".
            /// </summary>
            private static Dictionary<string, string> BuildUserProperties()
            {
                 return new Dictionary<string, string>(){
                        { UserKey.uid.ToString(), IronSource.Agent.getAdvertiserId() },
                        { UserKey.session.ToString(), TrackCounter.GetCounter(CountType.session)+""},
                        { UserKey.screen.ToString(), QuaroRio.Settings.GetController().GetScreenName() },
                        { UserKey.play_time.ToString(), QuaroRio.Settings.GetController().GetPlayTime()+"" },
                        { UserKey.ab.ToString(), "n/a" },

                        { UserKey.bannerads_show.ToString(), TrackCounter.GetCounter(CountType.pro_bad_imp)+"" },
                        { UserKey.bannerads_click.ToString(), TrackCounter.GetCounter(CountType.pro_bad_click)+"" },
                        { UserKey.fullads_show.ToString(), TrackCounter.GetCounter(CountType.pro_fad_imp)+"" },
                        { UserKey.fullads_click.ToString(), TrackCounter.GetCounter(CountType.pro_fad_click)+"" },
                        { UserKey.fullads_finish.ToString(),TrackCounter.GetCounter(CountType.pro_fad_finish)+"" },
                        { UserKey.videoads_show.ToString(), TrackCounter.GetCounter(CountType.pro_rad_imp)+"" },
                        { UserKey.videoads_click.ToString(), TrackCounter.GetCounter(CountType.pro_rad_click)+"" },
                        { UserKey.videoads_finish.ToString(),TrackCounter.GetCounter(CountType.pro_rad_finish)+"" },
                        { UserKey.song_start.ToString(),TrackCounter.GetCounter(CountType.pro_song_start)+"" },
                        { UserKey.song_end.ToString(),TrackCounter.GetCounter(CountType.pro_song_end)+"" },

                        { UserKey.cown.ToString(), QuaroRio.Settings.GetController().GetCurrency()+"" },
                        { UserKey.ccol.ToString(), (QuaroRio.Settings.GetController().GetCurrency()-QuaroRio.Settings.GetController().GetBeginCurrency())+""},

                        { UserKey.session_duration.ToString(), Time.unscaledTime+"" },

                        { UserKey.song_buy.ToString(), TrackCounter.GetCounter(CountType.song_buy)+"" },
                        { UserKey.lvl.ToString(), TrackCounter.GetCounter(CountType.lvl)+"" },
                        { UserKey.iapltv.ToString(), TrackCounter.GetCounter(CountType.iapltv)+"" },
                        { UserKey.appsflyer_id.ToString(), AppsFlyer.getAppsFlyerId() }

                    };
            }
            /// <summary>
            /// Single-value event: the name is also the only parameter key, e.g. Send("tutorial",
            /// "3") logs event "tutorial" with tutorial=3. With both flags off nothing is sent.
            /// </summary>
            public static void Send(string name, string value)
            {
                if(QuaroRio.Settings.GetTrackerSettings().firebase)
                    Send(TrackType.FIREBASE, name, value);
                if(QuaroRio.Settings.GetTrackerSettings().unity)
                    Send(TrackType.UNITY, name, value);
            }
            /// <summary>
            /// Works like the string overload, using the FireEvent member's name as both event name
            /// and key; val defaults to "".
            /// </summary>
            public static void Send(FireEvent fe, string val = "")
            {
                if(QuaroRio.Settings.GetTrackerSettings().firebase)
                    Send(TrackType.FIREBASE, fe.ToString(), val);
                if(QuaroRio.Settings.GetTrackerSettings().unity)
                    Send(TrackType.UNITY, fe.ToString(), val);
            }
            /// <summary>
            /// Public, yet it does not check the settings flags: the caller chooses the backend
            /// directly.
            /// </summary>
            public static void Send(TrackType type, string name, string value)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>{
                    { name, value }

                };
                Send(type,name, parameters);
            }
            /// <summary>
            /// Entry point for the helper classes: it forwards the same dictionary to each backend
            /// whose flag is on, Firebase first.
            /// </summary>
            public static void Send(string name, Dictionary<string, string>parameters)
            {
                if(QuaroRio.Settings.GetTrackerSettings().firebase)
                  Send(TrackType.FIREBASE, name, parameters);
                if(QuaroRio.Settings.GetTrackerSettings().unity)
                  Send(TrackType.UNITY, name, parameters);
            }
            /// <summary>
            /// Each branch copies the parameters into its own collection, so the caller's
            /// dictionary is not changed here.
            /// </summary>
            private static void Send(TrackType type, string name, Dictionary<string, string>parameters)
            {
                switch (type)
                {
                    case TrackType.UNITY:

                        // Unity Analytics takes object values, so the string values are copied
                        // into a Dictionary<string, object>.
                        Dictionary<string, object> parametersUnity = new Dictionary<string, object>();
                        foreach (KeyValuePair<string, string> entry in parameters)
                        {
                            if (parametersUnity.ContainsKey(entry.Key))
                            {
                                if(!QuaroRio.Settings.IsApplicationLogsDisabled())
                                    Debug.Log("event_key:" + entry.Key);
                            }
                            else
                            {
                                 parametersUnity.Add(entry.Key, entry.Value);
                            }
                        }
                        var userProperties = BuildUserProperties();
                        // The name given by the caller is used as the Unity custom event name.
                        UnityEngine.Analytics.Analytics.CustomEvent(name, parametersUnity);

                    break;
                    case TrackType.FIREBASE:

                        Dictionary<string, string> parametersFireTmp = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> entry in parameters)
                        {

                             if (parametersFireTmp.ContainsKey(entry.Key)) {
                                 if(!QuaroRio.Settings.IsApplicationLogsDisabled())
                                    Debug.Log("event_key:" + entry.Key);
                            }
                            else {
                                 parametersFireTmp.Add(entry.Key, entry.Value);
                            }
                        }

                        // Firebase takes Parameter objects, so each key/value pair becomes one
                        // Parameter, in the dictionary's enumeration order.
                        List<Parameter> parametersFire = new List<Parameter>();
                        foreach (KeyValuePair<string, string> entry in parametersFireTmp)
                        {
                            parametersFire.Add(new Parameter(entry.Key, entry.Value));
                        }
                        // User properties are pushed before LogEvent, so the event follows the
                        // freshly read values.
                        var up = BuildUserProperties();
                        foreach (KeyValuePair<string, string> entry in up)
                        {
                            // While firebaseLoaded is false, both the property calls and LogEvent
                            // are skipped; such events are not kept for later.
                            if (Firebase.Parameters.firebaseLoaded)
                                FirebaseAnalytics.SetUserProperty(entry.Key, entry.Value);                            
                        }

                        if (Firebase.Parameters.firebaseLoaded)
                            FirebaseAnalytics.LogEvent(name, parametersFire.ToArray());

                        // Unless application logs are disabled, this prints the event and the
                        // user-property snapshot, whether or not Firebase was loaded.
                        if(!QuaroRio.Settings.IsApplicationLogsDisabled())Debug.Log(
                                            "Event:" + name + " => {" + parametersFireTmp.ToStringFlattened("=", ',') +
                                              "},UserProperty: => {" + up.ToStringFlattened("=", ',') + "}"
                                          );

                    break;

                }


            }
        }
    }
}
