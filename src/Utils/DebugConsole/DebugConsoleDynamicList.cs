/*
 * The concrete scroll list type for console rows; it adds nothing to its generic base.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.Utils.DebugConsole
{
    public class DebugConsoleDynamicList : BaseDynamicScrollList<DebugConsoleListItem>
	{
	}
}
