/*
 * Stacks content vertically on a path tile. Each registered content gets a pooled pivot and a
 * token, and list order decides stacking: the first entry sits at the base and each later one is
 * raised by the heights of those below it. Pivots receive target positions and glide to them on
 * their own, while a newly added pivot is placed at its target at once. Releasing a token removes
 * it, returns its pivot to the pool, restacks the rest and reports the new count.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Path
{
	public class PathTileStack : MonoBehaviour, ITileStack
	{
		public event Action<int> StackCountChanged;

		public int RegisteredStackMembersCount { get { return _tileStack.Count; } }

		public Vector3 StackBaseWorldPosition { get { return transform.position + _stackBaseOffset; } }

		[SerializeField] private PathTileStackPivot _pivotPrefab;
		[SerializeField] private Vector3 _stackBaseOffset = Vector3.zero;

		/// <summary>
		/// Ordered bottom to top, with index 0 at the stack base.
		/// </summary>
		readonly List<TileStackToken> _tileStack = new List<TileStackToken>();

		public void RegisterToStack(ITileStackContent content, out ITileStackToken token, bool putAtButtom = false)
		{
			PathTileStackPivot newPivot = BorrowStackPivot();
			// The token subscribes to this stack's count event in its constructor, so it also
			// receives the count raised below.
			var newToken = new TileStackToken(content, this, newPivot);
			newToken.TokenReleased += OnTokenReleased;

			// Putting an entry at the bottom shifts every existing entry up by the new content's
			// height, and those pivots then move there over several frames.
			if (putAtButtom)
			{
				_tileStack.Insert(0, newToken);
			}
			else
			{
				_tileStack.Add(newToken);
			}

			newToken.Pivot.CurrentPosition = GetNextStackPosition();
			RecalculatePivotPositions();
			// Only the new pivot snaps to its target; the others keep gliding from where they are.
			newPivot.CurrentPosition = newPivot.TargetPosition;
			StackCountChanged.SafeInvoke(_tileStack.Count);
			token = newToken;
		}

		private void OnTokenReleased(ITileStackToken token)
		{
			UnregisterFromStack(token);
		}

		private void UnregisterFromStack(ITileStackToken borrowedToken)
		{
			// Comparison is by reference, and a token not in this stack leaves the stack
			// unchanged.
			for (int i = 0; i < _tileStack.Count; i++)
			{
				TileStackToken existingToken = _tileStack[i];
				if (existingToken == borrowedToken)
				{
					// The released token has already unsubscribed from the count event, so only
					// the remaining tokens receive the new count.
					_tileStack.Remove(existingToken);
					RevertStackPivot(existingToken.Pivot);
					RecalculatePivotPositions();
					StackCountChanged.SafeInvoke(_tileStack.Count);
					return;
				}
			}
		}

		public void UnregisterAllImmediate()
		{
			// Drops every entry at once and raises no count event.
			_tileStack.Clear();
			RecalculatePivotPositions();
		}

		private void RecalculatePivotPositions()
		{
			// For example, with base B and contents of heights (0,1,0) then (0,2,0), the targets
			// are B and B+(0,1,0); the last height only affects anything added above.
			Vector3 position = StackBaseWorldPosition;

			foreach (TileStackToken token in _tileStack)
			{
				token.Pivot.TargetPosition = position;
				Vector3 newHeightOffset = token.Content.TopPivot - token.Content.BottomPivot;
				position += newHeightOffset;
			}
		}

		/// <summary>
		/// Sums the height of every registered content above the base; it is called after the new
		/// token is added, so that token's own height is included.
		/// </summary>
		private Vector3 GetNextStackPosition()
		{
			Vector3 position = Vector3.zero;

			foreach (TileStackToken token in _tileStack)
			{
				Vector3 newHeightOffset = token.Content.TopPivot - token.Content.BottomPivot;
				position += newHeightOffset;
			}

			return StackBaseWorldPosition + position;
		}

		private PathTileStackPivot BorrowStackPivot()
		{
			return FastPoolManager.GetPool(_pivotPrefab, true).FastInstantiate<PathTileStackPivot>(transform);
		}

		private void RevertStackPivot(ITileStackPivot toRevert)
		{
			FastPoolManager.GetPool(_pivotPrefab, true).FastDestroy(toRevert.GameObject);
		}

		private Color PickGizmoColor(int pivotIndex)
		{
			switch (pivotIndex)
			{
				case 0:
					return Color.black;
				case 1:
					return Color.red;
				case 2:
					return Color.blue;
				case 3:
					return Color.cyan;
				case 4:
					return Color.green;
				case 5:
					return Color.yellow;
				case 6:
					return Color.magenta;
				case 7:
					return Color.gray;
				default:
					return Color.white;
			}
		}

		private void OnDrawGizmos()
		{
			int currentIndex = 0;
			foreach (TileStackToken token in _tileStack)
			{
				// Adds the integer distance of the stack base from the origin to the entry index,
				// modulo 8; for example, entry 2 at magnitude 13.7 gives (2+13)%8 = 7, which is
				// gray.
				int pickerIndex = (currentIndex++ + ((int) token.Stack.StackBaseWorldPosition.magnitude)) % 8;
				Color colorToSet = PickGizmoColor(pickerIndex);
				colorToSet.a = 0.5f;
				Gizmos.color = colorToSet;

				// The cube sits at the pivot raised by half the content height, and the sphere at
				// the content's own bottom pivot raised by the same amount.
				Vector3 cubPosition = token.Pivot.CurrentPosition + ((token.Content.TopPivot - token.Content.BottomPivot) * 0.5f);
				Vector3 spherePosition = token.Content.BottomPivot + ((token.Content.TopPivot - token.Content.BottomPivot) * 0.5f);
				Gizmos.DrawCube(cubPosition, Vector3.one);
				Gizmos.DrawSphere(spherePosition, 0.5f);	
			}
		}
	}
}
