/*
 * Pooled pivot that eases its transform toward a target position each frame and reports every
 * position write through PositionChanged, which tokens relay onward.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Path
{
	public class PathTileStackPivot : MonoBehaviour, ITileStackPivot
	{
		private Transform CachedTransform
		{
			get
			{
				// The transform is looked up once and then reused.
				if (_cachedTransform == null)
				{
					_cachedTransform = transform;
				}
				return _cachedTransform;
			}
		}

		public Vector3 CurrentPosition
		{
			get{ return CachedTransform.position; }
			set
			{
				CachedTransform.position = value;
				// Reports the position read back from the transform after the write.
				PositionChanged.SafeInvoke(CachedTransform.position);
			}
		}

		public Vector3 TargetPosition { get { return _targetPosition; } set { _targetPosition = value; } }

		public GameObject GameObject { get { return gameObject; } }
		public event Action<Vector3> PositionChanged;

		[SerializeField]
		private float _positionChangeSpeed = 5f;

		Vector3 _targetPosition = Vector3.zero;

		Transform _cachedTransform;

		#region Unity

		private void Update()
		{
			// MoveTowards never overshoots, so the distance reaches exactly 0 and movement stops;
			// at speed 5 and a 0.02-second frame, the pivot moves 0.1 units.
			if (Vector3.Distance(CurrentPosition, TargetPosition) > 0)
			{
				CurrentPosition = Vector3.MoveTowards(CurrentPosition, TargetPosition, Time.deltaTime * _positionChangeSpeed);
			}
		}

		#endregion
	}
}
