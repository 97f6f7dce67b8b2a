using System;
using UnityEngine.SocialPlatforms;

namespace MideRel.SocialGameServices
{
	/// <summary>
	/// The platform's game service (achievements, sign-in).
	/// </summary>
	public interface ISocialGameServicesManager
	{
		ISocialPlatform Active { get; }
		void TryToAuthenticate(Action<bool> callback);
	}
}
