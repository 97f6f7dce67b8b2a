/*
 * Copies a perk's fields into a new object that also carries capacity indicator numbers. The view
 * receives perk data and display parameters together, and the mediator dispatches this object on
 * selection.
 */
using BoardKings.LevelUp.Communication;

namespace BoardKings.GUI.LevelUp
{
	public class PerkDataWrapper : PerkData
	{
		public PerkDataWrapper(PerkData original)
		{
			PerkType = original.PerkType;
			ItemType = original.ItemType;
			BuyToken = original.BuyToken;
			RefillEnergy = original.RefillEnergy;
			RefillEnergyToMax = original.RefillEnergyToMax;
			Amount = original.Amount;
		}
		
		public CapacityIndicatorParameters CapacityIndicatorParameters { get; set; }
	}
}
