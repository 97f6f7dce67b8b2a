using UnityEngine;

namespace MideRel.Utils
{
	/// <summary>
	/// Keep track of our deployment platform and return the correct deployment platform based on which platform we are in.
	/// </summary>
	public static class TargetPlatformHelper
	{
		private static TargetPlatformType _currentDeploymentPlatform = TargetPlatformType.Android;
		public static TargetPlatformType CurrentDeploymentPlatform
		{
			get
			{
				// The backing field has no setter in this class, so outside the editor this always
				// returns Android.
				if (Application.isEditor)
				{
					return TargetPlatformType.Editor;
				}
				return _currentDeploymentPlatform;
			}
		}
	}
}
