/*
 * Gets the tile stack for a path step and tears down all stacks.
 */
using UnityEngine;

namespace BoardKings.Path
{
	public interface IPathTileStackManager
	{
		ITileStack GetStackForPathTile(ITileStepData pathTileStepData);
		void DeinitializeTileStacks();
	}
}
