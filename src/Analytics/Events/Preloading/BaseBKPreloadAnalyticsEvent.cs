/*
 * Base for pre-login analytics events: each one carries a session id, a game id that defaults to
 * "BK", optional identity and error strings, and timing values. The timing values are set by field
 * initializers, so they record when the object was constructed, not when it was sent. IsPrelogin
 * starts true.
 */
using BoardKings.Timing;
using MideRel.Analytics;
using UnityEngine;
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events.Preloading
{
    public abstract class BaseBKPreloadAnalyticsEvent : BaseBKAnalyticsEvent
    {
        private const string DEFAULT_GAME_ID = "BK";
        
        /// <summary>
        /// When serialized with Newtonsoft.Json, these two fields are written under the keys
        /// SessionID and GameID instead of their field names.
        /// </summary>
        [JsonProperty(PropertyName = "SessionID")]
        public int SessionId;
        
        [JsonProperty(PropertyName = "GameID")]
        public string GameId = DEFAULT_GAME_ID;
        
        [DefaultValue(0)]
        public long TimeStamp = TimestampUtil.GetCurrentTimestampInTicks();
        
        /// <summary>
        /// Unity's unscaled time in seconds since startup, which Time.timeScale does not affect.
        /// </summary>
        public float SinceStart = Time.unscaledTime;
        public bool IsPrelogin = true;

        [DefaultValue(null)]
        public string FBID;
        
        [DefaultValue(null)]
        public string TPID;
        
        [DefaultValue(null)]
        public string ErrorCode;
        
        [DefaultValue(null)]
        public string ErrorMessage;
        
        [DefaultValue(null)]
        public string Env;

        protected BaseBKPreloadAnalyticsEvent(string eventName) : base(eventName)
        {
        }

    }
}
