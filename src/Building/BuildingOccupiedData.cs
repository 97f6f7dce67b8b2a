/*
 * Quest data variant that always reports itself as occupied.
 */
namespace BoardKings.Building
{
    public class BuildingOccupiedData : BaseQuestData
    {
        public override bool IsOccupied { get { return true; } }
    }
}
