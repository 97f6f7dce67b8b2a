/*
 * Logger that starts disabled and routes each message by its ShouldLog predicate. Levels the
 * predicate rejects are passed to SendToInfra; everything else goes to the Unity console at a
 * matching severity. BKLoggingService sets both delegates, the enabled flag and the minimum level
 * when it registers a logger, and clears them when it removes one.
 */
using System;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Logs
{
    public class BKLogger : BasicLogger
    {
        /// <summary>
        /// Set by BKLoggingService.RegisterLogger to its SendLogToInfra, and set to null on
        /// removal.
        /// </summary>
        public Action<string, LogLevelType> SendToInfra;
        public Predicate<LogLevelType> ShouldLog;

        public BKLogger(string logPrefix = null) : base(logPrefix)
        {
            // Stays off until BKLoggingService registers it and copies its own enabled flag in.
            IsEnabled = false;
        }

        protected override void OnLogged(LogLevelType logLevel, string formattedMessage)
        {
            // Messages below the JalsaVio minimum go to infra; the rest, and all messages when
            // ShouldLog is null, go to the console.
            bool shouldSendToInfra = ShouldLog != null && !ShouldLog(logLevel);
            if (shouldSendToInfra)
            {
                SendToInfra.SafeInvoke(formattedMessage, logLevel);
            }
            else
            {
                PrintMessage(logLevel, formattedMessage);
            }
        }

        private void PrintMessage(LogLevelType logLevel, string formattedMessage)
        {
            // Levels not listed here print nothing.
            switch (logLevel)
            {
                case LogLevelType.Trace:
                case LogLevelType.Log:
                    Debug.Log(formattedMessage);
                    break;
                case LogLevelType.Warn:
                    Debug.LogWarning(formattedMessage);
                    break;
                case LogLevelType.Error:
                case LogLevelType.Exception:
                    Debug.LogError(formattedMessage);
                    break;
            }
        }
    }
}
