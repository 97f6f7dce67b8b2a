/*
 * Plain settings holder implementing IConfigurable: two arrays of LayoutBundleData, one remote and
 * one local, and a flag UseLocalLayoutsForDevelopment, with no logic of its own.
 */
#region USINGS

using BoardKings.LoginSettings;

using MideRel.Configuration.Interfaces;

#endregion USINGS

namespace BoardKings.Game.Configuration
{
	#region CLASSES

	public class LayoutSettingsConfiguration : IConfigurable
	{
        #region PROPERTIES
        
        public LayoutBundleData[] RemoteLayouts { get; set; }
        public LayoutBundleData[] LocalLayouts { get; set; }
        public bool UseLocalLayoutsForDevelopment { get; set; }

        #endregion PROPERTIES
    }

	#endregion CLASSES
}
