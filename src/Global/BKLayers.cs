/*
 * String constants named after the UI and effects layers.
 */
namespace BoardKings.Global {
	
	public class BKLayers {

		public const string ALTERNATIVE_UI = "AlternativeUI";
		public const string UI = "UI";
		public const string EFFECTS = "Inventory3DItem";
	}
}
