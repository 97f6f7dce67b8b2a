/*
 * Collects the text of Unity log messages received after construction and hands them out as
 * newline-separated text, emptying the buffer on each read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace PirateKings.Assets.UnityTestingAutomation.Queries
{
    public class AutomationLog
    {
        readonly List<string> _savedLogs;

        public AutomationLog()
        {
            _savedLogs = new List<string>();
            SubscribeTologMessageReceivedThreaded();
        }

        void MessageReceived(string condition, string stackTrace, LogType type)
        {
            _savedLogs.Add(condition);
        }

        public string GetLogs(int lastLogsCount = -1)
        {
            var res = _savedLogs;

            // With 10 saved messages and a count of 3, this skips 7 and returns the last 3; a
            // count of -1, or one above 10, returns all of them.
            if (lastLogsCount >= 0 && lastLogsCount <= _savedLogs.Count)
                res = _savedLogs.Skip(_savedLogs.Count - lastLogsCount).ToList();

            var logsString = new StringBuilder();
            foreach (var item in res)
            {
                logsString.AppendLine(item);
            }
            // Clearing happens after the text is built, so older messages that a count left out
            // are dropped too.
            _savedLogs.Clear();

            return logsString.ToString();
        }

        void SubscribeTologMessageReceivedThreaded()
        {
            // Removing the handler first keeps it from being attached twice.
            Application.logMessageReceived -= MessageReceived;
            Application.logMessageReceived += MessageReceived;
        }
    }
}
