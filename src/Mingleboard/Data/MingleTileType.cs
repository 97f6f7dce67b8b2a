/*
 * Remote-board tile kinds, travel reasons and building damage outcomes; the first two fit in one
 * byte.
 */
namespace BoardKings.Mingleboard.Data
{
	public enum MingleTileType : byte
	{
		PiggyBank,
		Damage,
		Destroy,
		Occupy,
		Cop,
		TrainStation,
		Key,
		Cash,
		Premium,
		Empty,
		GoToJail
	}

	public enum TravelType : byte
	{
		Random,
		Revenge,
		Friend
	}

	public enum BuildingDamageType
	{
		None,
		Damage,
		Destroy
	}
}
