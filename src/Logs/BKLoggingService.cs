/*
 * Initialize runs after injection. It loads BKLoggingServiceConfiguration, works out the combined
 * minimum level, and registers the default logger as JalsaVio.InternalLogger. GetLogger creates
 * one BKLogger per prefix on first request and wires it to this service; RemoveLogger and Dispose
 * unwire loggers. A message whose level is below JalsaVioMinLevel goes to SendLogToInfra, which
 * adds a Unity stack trace and raises MessageLogged with the mapped infra level. RegisterLogger
 * copies the enabled flag and minimum level at that moment, so later changes do not reach loggers
 * already created.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.InfraClient.Logging;
using MideRel.InfraClient.Logging.Configuration;
using MideRel.InfraClient.Logging.Sources;
using MideRel.Logs;
using strange.extensions.injector.api;

namespace BoardKings.Logs
{
    /// <summary>
    /// Creates prefix-keyed loggers and feeds messages from below the JalsaVio level to
    /// MessageLogged for the remote sink.
    /// </summary>
    public class BKLoggingService : IDisposable, ILoggingSource, IJellyLogger, IBKLoggingService
    {
        public event Action<LogLevelType, string> ReceivedLog;
        /// <summary>
        /// Raised only from SendLogToInfra, with the message, a stack trace and the mapped infra
        /// level.
        /// </summary>
        public event Action<string, string, LoggingLevelType> MessageLogged;

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        /// <summary>
        /// Exposes FilterMessage as a delegate, stripping pretty-print headers from a message.
        /// </summary>
        public Func<string, string> MessageFilteringFunction => FilterMessage;
        public string LogPrefix { get; set; }

        public bool IsEnabled { get; set; }
        public LogLevelType MinLogLevel { get; set; }

        /// <summary>
        /// The combined minimum from FigureOutMinLogLevel. This field, not the MinLogLevel
        /// property, is what gets copied into each logger.
        /// </summary>
        private LogLevelType _minLogLevel;

        private BKLoggingServiceConfiguration _config;

        private readonly System.Collections.Generic.Dictionary<string, BKLogger> _loggers = new System.Collections.Generic.Dictionary<string, BKLogger>();
        /// <summary>
        /// Has no prefix and is never put in _loggers, so RemoveAllLoggers and Dispose leave it
        /// wired.
        /// </summary>
        private readonly BKLogger _defaultLogger = new BKLogger();

        private const string LOGGER_NOT_FOUND = "ERROR: Logger {0} does not exist.";

        [PostConstruct]
        public void Initialize()
        
        {
            // Must load first: FigureOutMinLogLevel reads it. IsEnabled must also be set before
            // RegisterLogger copies it, or the default logger would stay disabled.
            _config = ConfigurationManager.GetConfiguration<BKLoggingServiceConfiguration>();
            FigureOutMinLogLevel();
            IsEnabled = _config.IsEnabled;
            RegisterLogger(_defaultLogger);
            JalsaVio.InternalLogger = _defaultLogger;
        }

        public IJellyLogger GetLogger(string prefix)
        {
            BKLogger logger;
            // Later calls with the same prefix return the same instance. A null prefix makes the
            // dictionary throw ArgumentNullException.
            if (!_loggers.TryGetValue(prefix, out logger))
            {
                logger = new BKLogger(prefix);
                RegisterLogger(logger);
                _loggers.Add(prefix, logger);
            }
            
            return logger;
        }

        public void RemoveLogger(string prefix)
        {
            BKLogger logger;
            if (_loggers.TryGetValue(prefix, out logger))
            {
                UnregisterLogger(logger);
                _loggers.Remove(prefix);
            }
            else
            {
                // Removing an unknown prefix only logs a warning through the default logger.
                Log(string.Format(LOGGER_NOT_FOUND, prefix), LogLevelType.Warn);
            }
        }

        public void RemoveAllLoggers()
        {
            // Keys are copied to an array because RemoveLogger changes the dictionary; enumerating
            // Keys directly would throw InvalidOperationException.
            string[] prefixes = _loggers.Keys.ToArray();
            foreach (string prefix in prefixes)
            {
                RemoveLogger(prefix);
            }
        }

        public void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters)
        {
            // Goes through the default logger, so it follows the same local-or-infra routing.
            _defaultLogger.Log(message, logLevel, parameters);
        }

        public void Dispose()
        {
            RemoveAllLoggers();
        }

        /// <summary>
        /// Takes the lower of the JalsaVio and infra minimums, so the loggers let through every
        /// level that either side wants.
        /// </summary>
        private void FigureOutMinLogLevel()
        {
            var infraConfiguration = ConfigurationManager.GetConfiguration<InfraLoggingConfiguration>();
            _minLogLevel = _config.JalsaVioMinLevel;
            // The infra level is mapped to a LogLevelType, e.g. infra Debug becomes Log. The
            // smaller of the two enum values wins.
            var infraMinLogLevel = (LogLevelType)FromInfraLoggingLevel(infraConfiguration.MinLoggingLevel);
            if (infraMinLogLevel < _minLogLevel)
            {
                _minLogLevel = infraMinLogLevel;
            }
        }

        private void RegisterLogger(BKLogger logger)
        {
            // Hands the logger this service's routing predicate and infra sender; both read the
            // shared _config.
            logger.ShouldLog = ShouldLog;
            logger.SendToInfra = SendLogToInfra;
            logger.IsEnabled = IsEnabled;
            logger.MinLogLevel = _minLogLevel;
        }

        private void UnregisterLogger(BKLogger logger)
        {
            // Disabling comes first, before the delegates are cleared.
            logger.IsEnabled = false;
            logger.ShouldLog = null;
            logger.SendToInfra = null;
        }

        private bool ShouldLog(LogLevelType logLevel)
        {
            // True prints locally; false sends the message to infra.
            return logLevel >= _config.JalsaVioMinLevel;
        }

        private void SendLogToInfra(string message, LogLevelType logLevel)
        {
            // Captured at the logging call, before the empty-message check.
            string stackTrace = StackTraceUtility.ExtractStackTrace();
            // Null or empty messages are dropped and raise no event.
            if (!string.IsNullOrEmpty(message))
            {
                MessageLogged.SafeInvoke(message, stackTrace, GetInfraLoggingLevel(logLevel));
            }
        }

        private string FilterMessage(string message)
        {
            try
            {
                // Removes every header like "[Info (9:05) - 3]": a word, a time in parentheses, a
                // dash and a number, all inside square brackets.
                message = FilterPrettyLogging.Replace(message, string.Empty);
            }
            catch (Exception)
            {
            }

            return message;
        }

        private LoggingLevelType GetInfraLoggingLevel(LogLevelType logLevel)
        {
            switch (logLevel)
            {
                case LogLevelType.Error:
                case LogLevelType.Exception:
                    return LoggingLevelType.Error;
                case LogLevelType.Warn:
                    return LoggingLevelType.Warn;
                case LogLevelType.Trace:
                case LogLevelType.Log:
                    return LoggingLevelType.Debug;
            }

            // Any level not listed maps to None.
            return LoggingLevelType.None;
        }

        private int FromInfraLoggingLevel(LoggingLevelType infraLogLevel)
        {
            switch (infraLogLevel)
            {
                case LoggingLevelType.Error:
                case LoggingLevelType.Fatal:
                    return (int)LogLevelType.Error;
                case LoggingLevelType.Warn:
                    return (int)LogLevelType.Warn;
                case LoggingLevelType.Debug:
                    return (int) LogLevelType.Log;
            }

            // Infra levels other than Error, Fatal, Warn and Debug map to Exception.
            return (int)LogLevelType.Exception;
        }

        /// <summary>
        /// Building blocks joined in order into REGEX_PRETTY_PRINT below.
        /// </summary>
        private const string REGEX_START_BRACE = @"(\[)";
        private const string REGEX_END_BRACE = @"(\])";
        private const string REGEX_WORD_BRACE = @"((?:[a-z][a-z]+))";
        private const string REGEX_WHITE_SPACE = @"(\s+)";
        private const string REGEX_START_ROUND_BRACE = @"(\()";
        private const string REGEX_END_ROUND_BRACE = @"(\))";
        private const string REGEX_TIME_BRACE = @"((?:(?:[0-1][0-9])|(?:[2][0-3])|(?:[0-9])):(?:[0-5][0-9])(?::[0-5][0-9])?(?:\s?(?:am|AM|pm|PM))?)";
        private const string REGEX_DASH = @"(-)";
        private const string REGEX_INT = @"(\d+)";
        private const string REGEX_PRETTY_PRINT = REGEX_START_BRACE + REGEX_WORD_BRACE + REGEX_WHITE_SPACE + REGEX_START_ROUND_BRACE + REGEX_TIME_BRACE + REGEX_END_ROUND_BRACE + REGEX_WHITE_SPACE + REGEX_DASH + REGEX_WHITE_SPACE + REGEX_INT + REGEX_END_BRACE;
        /// <summary>
        /// Static, so it is built once and shared by every instance. IgnoreCase also lets the word
        /// part and am/pm match either case.
        /// </summary>
        private static readonly Regex FilterPrettyLogging = new Regex(REGEX_PRETTY_PRINT, RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
}
