/*
 * Serializable resource kinds: coins zero, then gems one and rolls two.
 */
namespace BoardKings.Population.ObnoNo.Scripts.Classes
{
    using System;

    [Serializable]
	public enum PopulationResourceType
	{
		Coins = 0,
		Gems,
		Rolls
	}
}
