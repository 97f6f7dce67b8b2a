/*
 * Every path of TryToAuthenticate reports through the optional callback: false with no platform or
 * local user, true at once if already signed in, otherwise the platform's own sign-in result.
 */
using System;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MideRel.SocialGameServices
{
	/// <summary>
	/// Signs the local user in to the given platform, or to the engine's active one when none is
	/// given.
	/// </summary>
	public class SocialGameServicesManager : ISocialGameServicesManager
	{
		private readonly IConfigurationManager _configurationManager;
		private readonly ISocialPlatform _platform;

		public SocialGameServicesManager(IConfigurationManager configurationManager, ISocialPlatform platform)
		{
			_configurationManager = configurationManager;
			_platform = platform;
		}

		public ISocialPlatform Active
		{
			// Resolved on each read, so with no injected platform this follows whatever
			// Social.Active holds at that moment.
			get { return _platform ?? Social.Active; }
		}

		public void TryToAuthenticate(Action<bool> callback)
		{
			var active = Active;
			if (active == null || active.localUser == null)
			{
				// The callback may be null, so every exit checks it before calling.
				if (callback != null) callback(false);
				return;
			}
			if (active.localUser.authenticated)
			{
				if (callback != null) callback(true);
				return;
			}
			// The caller's callback fires only from inside Authenticate's callback, after the
			// result is logged.
			active.localUser.Authenticate(success =>
			{
				JalsaVio.Log("Social sign-in: {0}", LogLevelType.Log, success);
				if (callback != null) callback(success);
			});
		}
	}
}
