/*
 * Spawns pooled copies of a prefab in random groups across a local plane and drifts them along the
 * emitter's forward direction, with height taken from a curve. Update first decides whether a
 * group is due, using a randomized timer and a cap on live objects, then advances every live
 * object. Each live object keeps its spawn position and a random phase. Once it has travelled past
 * _maxDistance on the XZ plane, it leaves the list and goes back to the pool, which is created
 * lazily on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Utils.ObjectEmitter
{
    public class PooledObjectEmitter : CachedTransformMonoBehaviour
    {
        [Tooltip("Prefab of the emitted object")]
        [SerializeField] private GameObject _prefabToEmit;
        [Tooltip("Curve that controls the height of the object during its lifetime")]
        [SerializeField] private AnimationCurve _heightCurve;

        [SerializeField] private int _maxTotalEmittedObjects = 20;
        [Tooltip("How many objects can be emitted in a single emission")]
        [SerializeField] private int _maxEmissionGroupSize = 3;
        [SerializeField][Tooltip("How many objects can be emitted in a single emission")] private int _minEmissionGroupSize = 3;
        [Tooltip("Maximum distance between objects emitted as a group")]
        [SerializeField] private float _maxGroupSpacing = 0.4f;
        [Tooltip("Minimum distance between objects emitted as a group")]
        [SerializeField] private float _minGroupSpacing = 0.1f;
        [Tooltip("Movement speed of objects")] [SerializeField] private float _emissionSpeed = 1.0f;
        [Tooltip("Minimum delay between emissions")] [SerializeField] private float _minEmissionDelay = 1.0f;
        [SerializeField][Tooltip("Maximum delay between emissions")] private float _maxEmissionDelay = 5.0f;
        [SerializeField][Tooltip("The cycle length of the height curve")] private float _heightCurveDistance = 1.0f;
        [Tooltip("Objects will be destroyed after travelling this much distance")]
        [SerializeField] private float _maxDistance = 10.0f;
        [Tooltip("X size of the emission plane")] [SerializeField] private float _emissionWidth = 10;
        [Tooltip("Y size of the emission plane")] [SerializeField] private float _emissionHeight = 10;

        /// <summary>
        /// Live objects in spawn order; entries are removed by index during the update loop.
        /// </summary>
        private readonly List<EmittedObject> _currentlyEmitted = new List<EmittedObject>();
        /// <summary>
        /// Starts at zero, so the first Update with Time.time above zero emits at once.
        /// </summary>
        private float _nextEmissionTime;
        private FastPool _prefabPool;

        private void CalcNextEmissionTime()
        {
            _nextEmissionTime = Random.Range(_minEmissionDelay, _maxEmissionDelay) + Time.time;
        }

        /// <summary>
        /// The cap is checked before the timer, so while at the cap the timer is not reset and a
        /// group comes as soon as the count drops below it. The cap only gates starting a group, so
        /// 19 live objects plus a group of 3 gives 22.
        /// </summary>
        private bool CheckShouldEmitAndResetEmissionTime()
        {
            if (_currentlyEmitted.Count >= _maxTotalEmittedObjects)
            {
                return false;
            }

            if (Time.time > _nextEmissionTime)
            {
                CalcNextEmissionTime();
                return true;
            }
            return false;
        }

        private FastPool GetOrCreatePool()
        {
            if (_prefabPool == null)
            {
                _prefabPool = new FastPool(_prefabToEmit);
            }

            return _prefabPool;
        }

        /// <summary>
        /// Picks a point on the emitter's local XY plane, centered on the emitter (width 10 gives x
        /// in [-5, 5]), then converts it to world space.
        /// </summary>
        private Vector3 GetRandomEmissionPoint()
        {
            float x = Random.Range(-_emissionWidth / 2, _emissionWidth / 2);
            float y = Random.Range(-_emissionHeight / 2, _emissionHeight / 2);
            var localEmissionPoint = new Vector3(x, y, 0);
            return CachedTransform.TransformPoint(localEmissionPoint);
        }

        private Vector3 GetRandomOffset(float minRange, float maxRange)
        {
            // Normalizing a random cube sample gives a direction; its length is then drawn between
            // the min and max spacing.
            var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            return dir * (Random.Range(minRange, maxRange));
        }


        private void EmitNewTransform(Vector3 worldEmissionPoint)
        {
            var pool = GetOrCreatePool();
            var emittedTransform = pool.FastInstantiate<Transform>();
            Vector3 originPos = worldEmissionPoint;
            // Parenting first, then setting world position and rotation, puts the object at the
            // chosen world point whatever the parent's transform.
            emittedTransform.SetParent(CachedTransform);
            emittedTransform.position = originPos;
            emittedTransform.rotation = CachedTransform.rotation;

            var emittedObject = new EmittedObject
            {
                OriginPosition = originPos,
                Transform = emittedTransform,
                RandomSeed = Random.Range(0f, 1f)
            };

            _currentlyEmitted.Add(emittedObject);
        }

        private void EmitGroup(int groupSize)
        {
            Vector3 emissionPoint = GetRandomEmissionPoint();
            for (int i = 0; i < groupSize; i++)
            {
                Vector3 offset = GetRandomOffset(_minGroupSpacing, _maxGroupSpacing);
                EmitNewTransform(emissionPoint + offset);
            }
        }

        private void ReturnEmittedTransform(int index)
        {
            var emittedObject = _currentlyEmitted[index];
            var pool = GetOrCreatePool();
            _currentlyEmitted.RemoveAt(index);
            pool.FastDestroy(emittedObject.Transform);
        }

        private void ProcessEmittedObject(int index, float deltaTime, out bool shouldDestroy)
        {
            var emittedObject = _currentlyEmitted[index];
            // Distance travelled is measured on the XZ plane only, because height is rewritten
            // from the curve each frame.
            Vector3 emittedPositionWithoutHeight = emittedObject.OriginPosition;
            emittedPositionWithoutHeight.y = 0;

            Vector3 tranformPositionWithoutHeight = emittedObject.Transform.position;
            tranformPositionWithoutHeight.y = 0;

            float distance = Vector3.Distance(emittedPositionWithoutHeight, tranformPositionWithoutHeight);
            // The check runs before moving, so an object already beyond the limit is returned
            // without taking another step.
            if (distance > _maxDistance)
            {
                shouldDestroy = true;
                return;
            }


            Vector3 position = emittedObject.Transform.position + (CachedTransform.forward * _emissionSpeed * deltaTime);
            // The seed shifts the curve phase so objects in a group do not bob in step. For
            // example, seed 0.3, curve distance 1 and distance 2.5 give 2.8, and the curve is
            // evaluated at 2.8 under its own wrap mode.
            float distanceFromOriginReminder = distance + (emittedObject.RandomSeed % _heightCurveDistance);
            float heightCoefficient = distanceFromOriginReminder / _heightCurveDistance;

            position.y = emittedObject.OriginPosition.y + _heightCurve.Evaluate(heightCoefficient);
            emittedObject.Transform.position = position;

            shouldDestroy = false;
        }

        private void ProcessEmittedObjects()
        {
            bool shouldDestroy;
            for (int i = 0; i < _currentlyEmitted.Count; i++)
            {
                ProcessEmittedObject(i, Time.deltaTime, out shouldDestroy);
                if (shouldDestroy)
                {
                    // Post-decrement removes index i, then steps i back so the element that shifts
                    // into slot i is still processed this pass.
                    ReturnEmittedTransform(i--);
                }
            }
        }

        private void Update()
        {
            if (CheckShouldEmitAndResetEmissionTime())
            {
                // Unity's int overload excludes the max unless min equals max, so min 2 and max 4
                // give groups of 2 or 3, and the defaults of 3 and 3 always give 3.
                EmitGroup(Random.Range(_minEmissionGroupSize, _maxEmissionGroupSize));
            }

            ProcessEmittedObjects();
        }

        protected class EmittedObject
        {
            public Vector3 OriginPosition;
            public Transform Transform;
            public float RandomSeed;
        }
    }
}
