/*
 * An in-game log console that captures Unity log messages through Application.logMessageReceived,
 * keeps a bounded history and acts as the item provider for a dynamic scroll list. Start builds
 * the pool and message list, registers with the list and the log event, and then hides the
 * console. The list calls Count, CreateItem and DisposeItem to show rows drawn from a pool.
 * Clicking a row opens the stack trace view, and the mail action packs the newest messages into a
 * mailto link.
 */
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BoardKings.Utils.DebugConsole
{
	public class DebugConsole : MonoBehaviour, IDynamicListProvider<DebugConsoleListItem>
	{
		private const string MAIL_PROPRIETIES_FORMAT = "mailto:{0}?subject={1}&body={2}";
		private const string WHOM_TO_MAIL = "debug@logs.example";
		private const string MAIL_SUBJECT = "Logs";
		private const int MAX_MAIL_LOG_BYTE_SIZE = 400000;

		[SerializeField] private Color _errorColor = Color.red;
		[SerializeField] private Color _warningColor = Color.yellow;
		[SerializeField] private Color _standardColor = Color.white;

		[SerializeField] private StackTraceView _stackTraceView;

		[SerializeField]
		[Tooltip("The height / spacing between items")]
		private float _itemHeight = 30;

		/// <summary>
		/// The history cap limits how many messages are stored; the character cap limits each
		/// message's text but not its stack trace.
		/// </summary>
		[SerializeField] private int _maxMessageHistory = 300;
		[SerializeField] private int _maxMessageCharacters = 400;

		[SerializeField] private DebugConsoleListItem _messagePrefab;
		[SerializeField] private DebugConsoleDynamicList _messageList;


		private List<DebugConsoleMessage> _messages;
		private FastPool _itemPool;
		/// <summary>
		/// Counts every message ever logged, so numbering keeps rising after old entries are
		/// dropped: with a history of 300, after 350 logs the rows show numbers 51 to 350.
		/// </summary>
		private int _totalLoggedMessageCount;

		public event Action<int> DisposeRequest;

		public float ItemHeight
		{
			get { return _itemHeight; }
		}

		public float ItemWidth { get; private set; }

		public void Open()
		{
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		public void ToggleShow()
		{
			gameObject.SetActive(!gameObject.activeSelf);
		}

		public void OnSendMailIconClicked()
		{
			var mailBody = string.Empty;

			// Walks from newest to oldest, so when the size limit is hit it is the oldest rows
			// that are left out.
			for (int i = _messages.Count - 1; i >= 0; i--)
			{
				var message = _messages[i];

				var logRow = Environment.NewLine;
				logRow += message.Text;
				logRow += message.StackTrace;

				// Encoding.Unicode counts two bytes per character, so the cap allows about 200000
				// characters before URL escaping; the loop stops at the first row that would
				// exceed it.
				if (Encoding.Unicode.GetByteCount(mailBody + logRow) > MAX_MAIL_LOG_BYTE_SIZE)
				{
					break;
				}

				mailBody += logRow;
			}

			SendMail(mailBody);
		}

		public DebugConsoleListItem CreateItem(int index)
		{
			var item = _itemPool.FastInstantiate<DebugConsoleListItem>();
			// Visibility is set explicitly on each item taken from the pool.
			item.IsVisible = true;

			var message = _messages[index];

			var text = message.MessageNumber + ": " + message.Text;
			item.Setup(text, GetTextColor(message.UnityLogType));

			// The lambda captures this row's message; DisposeItem's Cleanup clears Clicked, so a
			// reused pooled item keeps no old handler.
			item.Clicked += () => { DisplayStackTrace(message.Text, message.StackTrace); };

			return item;
		}

		public void DisposeItem(DebugConsoleListItem item)
		{
			item.Cleanup();
			_itemPool.FastDestroy(item);
		}

		public int Count
		{
			get { return _messages.Count; }
		}

		private void DisplayStackTrace(string title, string text)
		{
			_stackTraceView.SetText(title + ":" + "\n" + text);
			_stackTraceView.gameObject.SetActive(true);
		}

		private Color GetTextColor(LogType logType)
		{
			switch (logType)
			{
				case LogType.Error:
				case LogType.Exception:
					return _errorColor;
				case LogType.Warning:
					return _warningColor;
				default:
					return _standardColor;
			}
		}

		private void HandleLog(string logString, string stackTrace, LogType logType)
		{
			if (logString.Length > _maxMessageCharacters)
			{
				logString = logString.Substring(0, _maxMessageCharacters);
			}

			_totalLoggedMessageCount++;

			var newMessage = new DebugConsoleMessage(_totalLoggedMessageCount, logString, stackTrace, logType);
			
			_messages.Add(newMessage);

			// Oldest entries are removed first until the history fits the cap.
			while (_messages.Count > _maxMessageHistory)
			{
				_messages.RemoveAt(0);
			}

			// Makes the list query Count and rebuild its items for the new history.
			_messageList.ForceRefresh();
		}

		private void Start()
		{
			_itemPool = FastPoolManager.GetPool(_messagePrefab.gameObject);
			_messages = new List<DebugConsoleMessage>();
			_messageList.Setup(this);

			// Application.logMessageReceived is a static event, so messages are still captured
			// while the console is hidden, until OnDestroy unsubscribes.
			Application.logMessageReceived += HandleLog;

			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			Application.logMessageReceived -= HandleLog;
		}

		private void SendMail(string mailBody)
		{
			var subject = MyEscapeURL(MAIL_SUBJECT);
			var body = MyEscapeURL(mailBody);

			OpenURLUtil.OpenURL(string.Format(MAIL_PROPRIETIES_FORMAT, WHOM_TO_MAIL, subject, body));
		}

		private string MyEscapeURL(string url)
		{
			// For some reason, WWW.EscapeUrl doesn't escape spaces as %20, it uses '+' which is not compatible with mail formatting
			// This is a hack to replace spaces with the proper %20
			return WWW.EscapeURL(url).Replace("+", "%20");
		}
	}
}
