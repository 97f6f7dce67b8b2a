/*
 * Links one stacked content to its stack and pivot and relays their events: pivot moves come out
 * as PivotPositionChanged and stack count changes as StackPivotCountChanged. Release detaches both
 * relays and then raises TokenReleased, which the owning stack uses to remove the token.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Path
{
	public class TileStackToken : ITileStackToken
	{
		public ITileStackContent Content { get; private set; }

		public ITileStack Stack { get; private set; }

		public ITileStackPivot Pivot { get; private set; }

		public event Action<int> StackPivotCountChanged;
		public event Action<Vector3> PivotPositionChanged;
		public event Action<ITileStackToken> TokenReleased;

		public TileStackToken(ITileStackContent content, ITileStack stack, ITileStackPivot pivot)
		{
			Content = content;
			Stack = stack;
			Pivot = pivot;

			Pivot.PositionChanged += OnPivotPositionChanged;
			Stack.StackCountChanged += OnStackPivotCountChanged;
		}

		public void Release()
		{
			// Unsubscribing first means this token does not receive the count raised when the
			// stack removes it.
			Pivot.PositionChanged -= OnPivotPositionChanged;
			Stack.StackCountChanged -= OnStackPivotCountChanged;
			TokenReleased.SafeInvoke(this);
		}

		private void OnStackPivotCountChanged(int pivotCount)
		{
			StackPivotCountChanged.SafeInvoke(pivotCount);
		}

		private void OnPivotPositionChanged(Vector3 worldPosition)
		{
			PivotPositionChanged.SafeInvoke(worldPosition);
		}
	}
}
