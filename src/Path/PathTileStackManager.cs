/*
 * Keeps one pooled tile stack per path tile index, created at the tile's position on first
 * request, and returns every stack to the pool on deinitialization.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Path
{
	public class PathTileStackManager : MonoBehaviour, IPathTileStackManager
	{
		[SerializeField]
		private PathTileStack _pathTileStackPrefab;

		readonly Dictionary<int, ITileStack> _pathTileStackByPathTileId = new Dictionary<int, ITileStack>();

		public ITileStack GetStackForPathTile(ITileStepData pathTileViewData)
		{
			ITileStack foundTile;
			// Later requests for the same index return the same stack, whatever the tile's
			// position is by then.
			if (_pathTileStackByPathTileId.TryGetValue(pathTileViewData.PathTileIndex, out foundTile))
			{
				return foundTile;
			}

			FastPool pool = FastPoolManager.GetPool(_pathTileStackPrefab, true);
			PathTileStack newStack = pool.FastInstantiate<PathTileStack>(transform);
			newStack.transform.position = pathTileViewData.Tile.Position;

			_pathTileStackByPathTileId[pathTileViewData.PathTileIndex] = newStack;

			return newStack;
		}

		public void DeinitializeTileStacks()
		{
			FastPool pool = FastPoolManager.GetPool(_pathTileStackPrefab, true);
			// Each stored stack was created as a PathTileStack in GetStackForPathTile, so the cast
			// in this loop holds.
			foreach (PathTileStack tileStack in _pathTileStackByPathTileId.Values)
			{
				// Entries are cleared before the object goes back to the pool.
				tileStack.UnregisterAllImmediate();
				pool.FastDestroy(tileStack.gameObject);
			}

			_pathTileStackByPathTileId.Clear();
		}
	}
}
