/*
 * Configuration object holding remote and local landmark bundle lists, a common version number and
 * a development flag, with an empty constructor.
 */
using MideRel.Configuration.Interfaces;
using BoardKings.Landmarks.Data;

namespace BoardKings.Game.Configuration
{
	public class LandmarkSettingsConfiguration : IConfigurable
	{
		public LandmarkBundleData[] RemoteLandmarks { get; set; }

		public int CommonVersion;
		public LandmarkBundleData[] LocalLandmarks { get; set; }
		public bool UseLocalLandmarksForDevelopment { get; set; }
		
		public LandmarkSettingsConfiguration()
		{
		}
	}
}
