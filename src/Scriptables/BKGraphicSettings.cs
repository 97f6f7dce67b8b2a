/*
 * Loads the graphic data from Resources on the first read of Settings and keeps it in a static
 * field for later reads.
 */
using UnityEngine;

namespace BoardKings.Scriptables {
	public class BKGraphicSettings {

		#region Constants

		const string _loadPath = @"GraphicSettings";

		#endregion

		static BKGraphicData _settings;

		public static BKGraphicData Settings {
			get {
				if(_settings == null) {
					ScriptableBKGraphicSettings instance = Resources.Load<ScriptableBKGraphicSettings>(_loadPath);
					_settings = instance.GraphicData;
				}

				return _settings;
			}
		}
	}
}
