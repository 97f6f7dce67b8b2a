/*
 * Opens Twitter's tweet-composition page in the browser. Tweet builds a query string of
 * URL-escaped parameters, adds it to the intent address, logs the full address and opens it with
 * Application.OpenURL. BuildTweetGetParameters decides which parameters appear, and
 * AddGetParameter appends each one.
 */
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Twitter 
{
	public class SimpleTwitterManager : ITwitterManager
	{
		private const string LOGGER_PREFIX = "Twitter Manager";
		
		private const string LOG_MESSAGE_TWEET_TEMPLATE = "Tweeting: {0}";

		private const string GET_PARAMATER_SEPARATOR = "&";
		private const string GET_PARAMETER_PREFIX = "?";
		private const string GET_PARAMETER_TEMPLATE = "{0}={1}";
		
		private const string TWEET_ADDRESS = "http://twitter.com/intent/tweet";

		private const string URL_PARAM_TEXT = "text";
		private const string URL_PARAM_RELATED_URL = "url";
		private const string URL_PARAM_RELATED_ACCOUNTS = "related";
		private const string URL_PARAM_LANGUAGE = "lang";	
		
		public void Tweet(string text, string relatedURL = null, string[] relatedAccounts = null, string language = "en")
		{
			var parameters = BuildTweetGetParameters(text, relatedURL, relatedAccounts, language);
			var url = TWEET_ADDRESS + "?" + parameters;

			JalsaVio.Log(string.Format(LOG_MESSAGE_TWEET_TEMPLATE, url));
			Application.OpenURL(url);
		}

		/// <summary>
		/// text is always added. url is added only when it is non-empty, related accounts are
		/// comma-joined when any are given, and lang is added unless it is null. For example, text
		/// "Hi" with the defaults yields "text=Hi&amp;lang=en".
		/// </summary>
		protected string BuildTweetGetParameters(string text, string relatedURL, string[] relatedAccounts, string language)
		{
			var result = AddGetParameter(string.Empty, URL_PARAM_TEXT, text);
			if (!relatedURL.IsNullOrEmpty())
			{
				result = AddGetParameter(result, URL_PARAM_RELATED_URL, relatedURL);	
			}
			if (relatedAccounts != null && relatedAccounts.Length > 0)
			{
				var relatedAccountString = string.Join(",", relatedAccounts);
				result = AddGetParameter(result, URL_PARAM_RELATED_ACCOUNTS, relatedAccountString);
			}
			if (language != null)
			{
				result = AddGetParameter(result, URL_PARAM_LANGUAGE, language);
			}
			return result;
		}

		protected string AddGetParameter(string existingParameterString, string parameterName, string parameterValue)
		{
			var result = existingParameterString ?? string.Empty;
			if (!result.IsNullOrEmpty())
			{
				result += GET_PARAMATER_SEPARATOR;
			}
			result += string.Format(GET_PARAMETER_TEMPLATE, parameterName, WWW.EscapeURL(parameterValue));
			
			return result;
		}
	}
}
