/*
 * Validation levels; ValidateResponse defaults to All, the highest value (2).
 */
namespace BoardKings.Game.Communication {
	public enum ResponseValidationType {
		None,
		CommunicationOnly,
		All,
	}
}
