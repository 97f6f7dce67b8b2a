/*
 * Holds the client session. It builds a device identifier after injection, keeps the last login
 * response and travel number, and persists through LanviTor the last login server timestamp and a
 * client session counter. The PostConstruct Initialize reads the stored login time before
 * Initalize(loginResponse) overwrites it. As a result, FetchLastLoginTime reports the previous
 * session's login, not the current one. PlayerKey and SessionNumber return fallbacks and log an
 * error until Initalize has supplied a login response.
 */
using System;
using System.Globalization;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.SaveManger;
using strange.extensions.context.impl;
using MideRel.Extensions;

namespace BoardKings.Game.Session
{
    public class SessionModel : ISessionModel
    {
        private const string   LOGGER_PREFIX                = "SessionModel";
        
        
        private const           string CLIENT_SESSION_NUMBER_KEY = "ClientSessionNumber";
        /// <summary>
        /// 0 means not loaded yet; the ClientSessionNumber getter loads and increments it lazily on
        /// first read.
        /// </summary>
        private       int    _clientSessionNumber = 0;
        
        private const string PLAYERPREFS_LAST_LOGIN_TIME = "LastLoginTime";

        private       IJellyLogger _logger;

        [Inject]
        public IBKLoggingService BKLoggingService { get; set; }
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        /// <summary>
        /// Read once during injection and never refreshed by SaveLastLoginTime, so it keeps the
        /// earlier login's time for this object's lifetime.
        /// </summary>
        private long? _lastLoginTimeInTicks;

        public SessionModel()
        {
        }

        [PostConstruct]
        public void Initialize()
        {
            _logger            = BKLoggingService.GetLogger(LOGGER_PREFIX);
            PlayerIdentifier   = new PlayerIdentifierData
            {
                UniqueDeviceId = GetUniqueDeviceId()
            };

            // Must run before any new login response is saved, otherwise the previous value would
            // be lost.
            _lastLoginTimeInTicks = GetLastLoginTime();
        }

        /// <summary>
        /// Setting LastLoginResponse is what makes IsInitialized true and enables PlayerKey and
        /// SessionNumber.
        /// </summary>
        public void Initalize(ServerResponseLogin loginResponse)
        {
            LastLoginResponse = loginResponse;

            TravelNumber = loginResponse.TravelNumber;

            SaveLastLoginTime();
        }
        
        public long? FetchLastLoginTime()
        {
            return _lastLoginTimeInTicks;
        }

         
        private void SaveLastLoginTime()
        {
            // Written as invariant-culture text so that GetLastLoginTime can read it back with
            // long.Parse on any device locale.
            string lastLoginTimeString = LastLoginResponse.ServerTimestamp.ToString(CultureInfo.InvariantCulture);
            LanviTor.SaveString(PLAYERPREFS_LAST_LOGIN_TIME, lastLoginTimeString);
        }

        /// <summary>
        /// Each call increments and persists the counter. Example: stored 4 becomes 5, is saved,
        /// and is returned. The getter calls this only while the field is 0 or less, so it runs
        /// once per instance.
        /// </summary>
        private void LoadClientSessionNumber()
        {
            _clientSessionNumber = LanviTor.Load(CLIENT_SESSION_NUMBER_KEY, 0);
            _clientSessionNumber++;
            LanviTor.SaveInt(CLIENT_SESSION_NUMBER_KEY, _clientSessionNumber);
        }
        
        /// <summary>
        /// A non-empty LoginDeviceId from server configuration overrides the generated identifier.
        /// </summary>
        private string GetUniqueDeviceId()
        {
            BKServerConfiguration serverConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            if (!String.IsNullOrEmpty(serverConfiguration.LoginDeviceId))
            {
                return serverConfiguration.LoginDeviceId;
            }
            return JellyUniqueIdentifierUtil.GetUniqueIdentifier();
        }
        
        /// <summary>
        /// Returns null when nothing was stored yet, for example before the first completed login.
        /// </summary>
        private long? GetLastLoginTime()
        {
            string lastLoginTimeString = LanviTor.Load(PLAYERPREFS_LAST_LOGIN_TIME, string.Empty);
            if (string.IsNullOrEmpty(lastLoginTimeString))
            {
                return null;
            }

            return long.Parse(lastLoginTimeString.ToString(CultureInfo.InvariantCulture));
        }

        public PlayerIdentifierData PlayerIdentifier { get; private set; }
        public   string PlayerKey
        {
            get
            {
                // Returns an empty string before login instead of dereferencing a null response.
                if (!IsInitialized)
                {
                    _logger.Log("Retrieving player key out of session", LogLevelType.Error);
                    return string.Empty;
                }
                return LastLoginResponse.Key; 
            }
            
        }

        public int TravelNumber   { get ; set ; }

        public int SessionNumber                         
        {
            get
            {
                // Returns -1 before login, a value a real session number is not expected to take.
                if (!IsInitialized)
                {
                    _logger.Log("Retrieving session number out of session", LogLevelType.Error);
                    return -1;
                }
                return LastLoginResponse.SessionNumber;
            }
        }
        
        public int ClientSessionNumber
        {
            get
            {
                if (_clientSessionNumber <= 0)
                {
                    LoadClientSessionNumber();
                }
                return _clientSessionNumber;
            }
        }
        
        public bool              IsInitialized => LastLoginResponse != null;

        public ServerResponseLogin LastLoginResponse { get; private set; }
    }
}
