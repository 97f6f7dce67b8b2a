/*
 * Animates the board growing from one layout to the next in two promise-returning phases driven by
 * coroutines. AnimateBoardPreExpansion plays a sound and measures both boards. It then scales a
 * marker from the current board's size to the next one's, waits, and scales the ground pivot while
 * the glue handler's pre-expansion routine runs alongside, ending with particles.
 * AnimateBoardPostExpansion puts the ground pivot back to unit scale and runs the glue handler's
 * post-expansion routine. Initialize must supply the glue handler and sound manager before either
 * phase runs.
 */
using System;
using System.Collections;
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.Utils;
using RSG;
using UnityEngine;
using MideRel.Extensions;

namespace BoardKings.Board
{
    public class BoardExpansionHandler : MonoBehaviour
    {
        [SerializeField]
        float _expansionBoardAnimationDuration = 1;
        [SerializeField]
        float _expansionMarkerAnimationDuration = 1;
        [SerializeField]
        AnimationCurve _expansionAnimationCurve = AnimationCurve.EaseInOut(0,0,1,1);       
        [SerializeField]
        ParticleSystem[] _postExpansionParticleSystems;
        [SerializeField]
        Transform _expansionMarker;
        [SerializeField]
        Transform _groundScalePivot;
        [SerializeField]
        float _expansionGroundDelay;
        BoardGlueHandler _glueHandler;
        ISFXManager _sfxManager;

        public void Initialize(BoardGlueHandler glueHandler, ISFXManager sfxManager)
        {
            _glueHandler = glueHandler;
            _sfxManager = sfxManager;
        }

        public void ResetScale()
        {
            _groundScalePivot.localScale = Vector3.one;
        }

        public IPromise AnimateBoardPostExpansion()
        {
            Promise promise = new Promise();
            StartCoroutine(AnimaterBoardPostExpansion(promise.Resolve));
            return promise;
        }

        public IPromise AnimateBoardPreExpansion(GameObject currentBoard, GameObject nextBoard)
        {
            _sfxManager.Play("BoardExpansion");
            Promise promise = new Promise();
            Bounds currentBoardBounds = CalculateBoardBounds(currentBoard);
            Bounds nextBoardBounds = CalculateBoardBounds(nextBoard);
            // Per-axis ratio of next size to current size; boards of 10×1×10 and 14×1×14 give
            // (1.4, 1, 1.4).
            var expansionScaleDiff = new Vector3(nextBoardBounds.size.x / currentBoardBounds.size.x, 
                                                 nextBoardBounds.size.y / currentBoardBounds.size.y, 
                                                 nextBoardBounds.size.z / currentBoardBounds.size.z);
            // The marker starts at the current board's measured size and, scaled by the ratio,
            // ends at the next board's size: (14, 1, 14) in that example.
            var markerStartScale = currentBoardBounds.size;
            StartCoroutine(AnimaterBoardPreExpansion(expansionScaleDiff, markerStartScale, promise.Resolve));
            return promise;
        }

        IEnumerator AnimaterBoardPostExpansion(Action onEnd)
        {           
            // Undoes the ground pivot scale left by the pre-expansion phase before the glue
            // routine runs.
            ResetScale();
            yield return _glueHandler.PostExpansionRoutine();
            onEnd.SafeInvoke();          
        }

        IEnumerator AnimaterBoardPreExpansion(Vector3 scaleDifference, Vector3 markerStartScale, Action onEnd)
        {
            var targetMarkerScale = Vector3.Scale(markerStartScale, scaleDifference);
            // The marker is placed on the ground pivot and shown only for the pre-expansion phase.
            _expansionMarker.position = _groundScalePivot.position;
            _expansionMarker.gameObject.SetActive(true);
            yield return MarkerScaleOut(markerStartScale, targetMarkerScale);
            yield return new WaitForSeconds(_expansionGroundDelay);
            // The ground tween is started first and the glue routine right after, so both run
            // together; yielding on each in turn waits until both have ended.
            var groundCoro = GroundScaleOut(scaleDifference);
            var glueCoro = StartCoroutine(_glueHandler.PreExpansionRoutine());
            yield return groundCoro;
            yield return glueCoro;
            PlayerExpansionParticleEffects();
            _expansionMarker.gameObject.SetActive(false);
            onEnd.SafeInvoke();          
        }

        Coroutine MarkerScaleOut(Vector3 sourceScale, Vector3 targetScale)
        {
            return StartCoroutine(BoardUtils.ScaleTween(_expansionMarker, sourceScale, targetScale, 
                                                        _expansionAnimationCurve, _expansionMarkerAnimationDuration));
        }

        Coroutine GroundScaleOut(Vector3 targetScale)
        {           
            // The tween starts from Vector3.one whatever the pivot's current scale, and ends at
            // the size ratio.
            return StartCoroutine(BoardUtils.ScaleTween(_groundScalePivot, Vector3.one, targetScale, _expansionAnimationCurve, 
                                                        _expansionBoardAnimationDuration));
        }

        void PlayerExpansionParticleEffects()
        {
            foreach (var ps in _postExpansionParticleSystems)
            {
                ps.Play();
            }
        }

        Bounds CalculateBoardBounds(GameObject currentBoardSizeModel)
        {
            // Size per axis is the largest of any child mesh renderer's world bounds on that axis,
            // not their combined extent; the centre is zero and only the size is used.
            Vector3 boundSize = Vector3.zero;
            currentBoardSizeModel.ApplyActionOnAllChildren<Transform>(child =>
            {
                var childMesh = child.GetComponent<MeshRenderer>();
                // Children without a MeshRenderer don't affect the size; if none has one, the size
                // stays zero.
                if (childMesh == null)
                {
                    return;
                }

                boundSize.x = Mathf.Max(childMesh.bounds.size.x, boundSize.x);
                boundSize.y = Mathf.Max(childMesh.bounds.size.y, boundSize.y);
                boundSize.z = Mathf.Max(childMesh.bounds.size.z, boundSize.z);
            });
            return new Bounds(Vector3.zero, boundSize);
        }
    }
}
