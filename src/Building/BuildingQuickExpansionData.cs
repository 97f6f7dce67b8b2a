/*
 * Holds a building index, a crane level and a callback action for a quick expansion.
 */
namespace BoardKings.Building
{
    using System;
    using BoardKings.Economy;

    public class BuildingQuickExpansionData
    {
        public int BuildingIndex { get; set; }
        public int CraneLevel { get; set; }
        public Action Callback { get; set; }
    }
}
