/*
 * Builds a straight track from pooled segments, which are kept in a list ordered from rear (index
 * 0) to front (last). Each new segment takes the track's rotation and is snapped so that its
 * connection pivot meets the matching pivot at the current end, so the segments chain without
 * gaps. The first segment starts with its rear pivot on the track's own position. Animated add and
 * remove return the segment's scale tween promise. Segments are parented to the track, so setting
 * WorldPosition carries them along.
 */
using System;
using System.Collections.Generic;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.TrainSystem.Tracks
{
    public class TrainTrack : CachedTransformMonoBehaviour
    {
        [SerializeField] private TrainTrackSegment _trackSegmentPrefab = null;
        private List<TrainTrackSegment> _trainTrackSegments = new List<TrainTrackSegment>();

        /// <summary>
        /// Created lazily on the first borrow and then reused for every segment that is returned.
        /// </summary>
        private FastPool _trainTrackSegmentPool = null;
        
        public Vector3 WorldPosition
        {
            get
            {
                return CachedTransform.position;
            }
            set
            {
                CachedTransform.position = value;
            }
        }

        /// <summary>
        /// On an empty track, both end positions fall back to the track's own position.
        /// </summary>
        public Vector3 RearWorldPosition
        {
            get
            {
                if (IsEmpty)
                {
                    return WorldPosition;
                }

                return GetRearSegment().RearConnectionPivotWorldPosition;
            }
        }

        public Vector3 FrontWorldPosition
        {
            get
            {
                if (IsEmpty)
                {
                    return WorldPosition;
                }

                return GetFrontSegment().FrontConnectionPivotWorldPosition;
            }
        }

        public Vector3 GetRearWorldPositionOfSegment(int index)
        {
            return _trainTrackSegments[index].RearConnectionPivotWorldPosition;
        }

        /// <summary>
        /// Removes segments from the front one at a time, returning each to the pool, until the
        /// list is empty.
        /// </summary>
        public void Clear()
        {
            while (SegmentCount > 0)
            {
                RemoveSegment(TrainDirectionType.Front);
            }
        }

        public void OffsetAllSegments(Vector3 positionOffset)
        {
            // Only the length of positionOffset is used: every segment moves that distance along
            // the track's forward axis, so (3,0,4) shifts each segment 5 units forward.
            Vector3 worldPositionOffset = transform.forward * positionOffset.magnitude;

            foreach (TrainTrackSegment trainTrackSegment in _trainTrackSegments)
            {
                trainTrackSegment.transform.position += worldPositionOffset;
            }
        }

        public void SetAbsoluteOffsetForAllSegments(Vector3 positionOffset)
        {
            if (IsEmpty)
            {
                return;
            }

            // The rear segment's rear pivot is placed at the track position plus the offset, and
            // every other segment is then chained onto it, so the whole track shifts as one piece.
            GetRearSegment().PlaceByRearConnectionPivotAt(WorldPosition + positionOffset);
            RealignAllSegmentsToFirst();
        }

        public IPromise AddSegmentAnimated(TrainDirectionType direction)
        {
            TrainTrackSegment addedSegment = AddSegmentInternal(direction);

            switch (direction)
            {
                // A front addition tweens the new segment's rear scale pivot from 0 to 1, and a
                // back addition tweens its front scale pivot.
                case TrainDirectionType.Front:
                    return addedSegment.ScaleInFromRear();
                case TrainDirectionType.Back:
                    return addedSegment.ScaleInFromFront();
                default:
                    throw new Exception("Unknown train direction " + direction);

            }
        }

        public IPromise RemoveSegmentAnimated(TrainDirectionType direction)
        {
            TrainTrackSegment segment;
            IPromise scalePromise;

            switch (direction)
            {
                case TrainDirectionType.Front:
                    segment = GetFrontSegment();
                    scalePromise = segment.ScaleOutFromRear();
                    break;
                case TrainDirectionType.Back:
                    segment = GetRearSegment();
                    scalePromise = segment.ScaleOutFromFront();
                    break;
                default:
                    throw new Exception("Unknown train direction " + direction);
            }

            // The list entry and the pooled object are released only when the tween resolves, so
            // SegmentCount still includes the segment while it scales out.
            scalePromise.Then(() => { RemoveSegmentInternal(segment); });

            return scalePromise;
        }

        public void AddSegment(TrainDirectionType direction)
        {
            AddSegmentInternal(direction);
        }

        /// <summary>
        /// Needs at least one segment, because on an empty track the end-segment lookup indexes
        /// past the list and throws.
        /// </summary>
        public void RemoveSegment(TrainDirectionType direction)
        {
            TrainTrackSegment segment;

            switch (direction)
            {
                case TrainDirectionType.Front:
                    segment = GetFrontSegment();
                    break;
                case TrainDirectionType.Back:
                    segment = GetRearSegment();
                    break;
                default:
                    throw new Exception("Unknown train direction " + direction);
            }
            
            RemoveSegmentInternal(segment);
        }

        private TrainTrackSegment AddSegmentInternal(TrainDirectionType direction)
        {
            if (IsEmpty)
            {
                return CreateFirstSegment();
            }
            
            TrainTrackSegment segment = BorrowSegment();
            // The rotation is set before placement because the pivot offsets used to place the
            // segment depend on its orientation.
            segment.transform.rotation = transform.rotation;
            BindTrackSegmentToTrack(segment);

            switch (direction)
            {
	            case TrainDirectionType.Front:
	            {
		            TrainTrackSegment rearSegment = GetFrontSegment();
		            Vector3 rearWorldPosition = rearSegment.FrontConnectionPivotWorldPosition;
		            
		            // The new front segment's rear pivot goes on the old front segment's front
		            // pivot, and the new segment is appended.
		            segment.PlaceByRearConnectionPivotAt(rearWorldPosition);
		            _trainTrackSegments.Add(segment);
		            break;
	            }
	            case TrainDirectionType.Back:
	            {
		            TrainTrackSegment frontSegment = GetRearSegment();
		            Vector3 frontWorldPosition = frontSegment.RearConnectionPivotWorldPosition;
		            
		            // This mirrors the front case: the new segment's front pivot meets the old
		            // rear pivot, and it becomes index 0, so every existing index shifts up by
		            // one.
		            segment.PlaceByFrontConnectionPivotAt(frontWorldPosition);
		            _trainTrackSegments.Insert(0, segment);
		            break;
	            }
	            default:
		            throw new Exception("Unknown train direction " + direction);
            }

            return segment;
        }

        private void RealignAllSegmentsToFirst()
        {
            if (SegmentCount < 2)
            {
                return;
            }

            for (int i = 1; i < SegmentCount; i++)
            {
                TrainTrackSegment previousSegment = _trainTrackSegments[i - 1];
                TrainTrackSegment currentSegment = _trainTrackSegments[i];
                
                // Walks from rear to front so that each segment is placed after its predecessor
                // has moved; for example, segment 2 snaps to segment 1's already updated front
                // pivot.
                currentSegment.PlaceByRearConnectionPivotAt(previousSegment.FrontConnectionPivotWorldPosition);
            }
        }

        public int SegmentCount
        {
            get
            {
                return _trainTrackSegments.Count;
            }
        }

        private bool IsEmpty
        {
            get
            {
                return SegmentCount == 0;
            }
        }
        
        private TrainTrackSegment CreateFirstSegment()
        {
	        TrainTrackSegment segment = BorrowSegment();
	        BindTrackSegmentToTrack(segment);

	        Vector3 pivotWorldPosition = transform.position;
	        segment.PlaceByRearConnectionPivotAt(pivotWorldPosition);
	        
	        _trainTrackSegments.Add(segment);
	        
	        return segment;
        }

        private void RemoveSegmentInternal(TrainTrackSegment segment)
        {
            _trainTrackSegments.Remove(segment);
            ReturnBorrowedSegment(segment);
        }

        private void BindTrackSegmentToTrack(TrainTrackSegment segment)
        {
	        Transform segmentTransform = segment.transform;
	        // Parenting makes segments follow the track's WorldPosition, and the matched rotation
	        // keeps every segment facing along the track's forward axis.
	        segmentTransform.SetParent(transform);
	        segmentTransform.rotation = transform.rotation;
        }

        private TrainTrackSegment GetFrontSegment()
        {
            int index = (_trainTrackSegments.Count - 1);
            return _trainTrackSegments[index];
        }

        private TrainTrackSegment GetRearSegment()
        {
            return _trainTrackSegments[0];
        }

        private TrainTrackSegment BorrowSegment()
        {
            if (_trainTrackSegmentPool == null)
            {
                // Built from the serialized segment prefab on first use, so a track that never
                // adds a segment never creates a pool.
                _trainTrackSegmentPool = new FastPool(_trackSegmentPrefab.gameObject, null, true);
                _trainTrackSegmentPool.NotificationType = PoolItemNotificationType.FOLLOW_COMPONENT;
            }

            return _trainTrackSegmentPool.FastInstantiate<TrainTrackSegment>();
        }

        private void ReturnBorrowedSegment(TrainTrackSegment segment)
        {
            _trainTrackSegmentPool.FastDestroy(segment);
        }
    }
}
