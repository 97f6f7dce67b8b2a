/*
 * A dynamic scroll list of TrainPlayerListItem rows that uses the base list's behaviour unchanged.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
	public class TrainPlayerList : BaseDynamicScrollList<TrainPlayerListItem>
	{
	}
}
