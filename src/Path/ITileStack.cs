/*
 * Stacks content on a tile: content registers with a stack, optionally at the bottom, and receives
 * a token holding its pivot. The token raises events for pivot count changes, pivot position
 * changes and its own release. The stack reports its member count, count changes and its base
 * world position.
 */
using UnityEngine;
using System;

namespace BoardKings.Path
{
	public interface ITileStackPivot
	{
		Vector3 CurrentPosition { get; set; }

		Vector3 TargetPosition { get; set; }

		event Action<Vector3> PositionChanged;

		GameObject GameObject { get; }
	}

	public interface ITileStackContent
	{
		Vector3 BottomPivot { get; }

		Vector3 TopPivot { get; }
	}

	public interface ITileStackToken
	{
		event Action<int> StackPivotCountChanged;

		event Action<Vector3> PivotPositionChanged;

		event Action<ITileStackToken> TokenReleased;

		ITileStackContent Content { get; }

		ITileStack Stack { get; }

		ITileStackPivot Pivot { get; }

		void Release ();
	}

	public interface ITileStack
	{
		event Action<int> StackCountChanged;

		void RegisterToStack (ITileStackContent content, out ITileStackToken targetPivot, bool putAtBottom = false);

		void UnregisterAllImmediate ();

        int RegisteredStackMembersCount { get; }

        Vector3 StackBaseWorldPosition { get; }
	}
}
