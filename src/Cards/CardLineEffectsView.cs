/*
 * Animator-driven show and hide of the card line effect, plus recolouring of its renderers. The
 * delayed show waits _entryTime seconds before playing Show, while the immediate variant plays it
 * at once.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Cards
{

    public class CardLineEffectsView : global::strange.extensions.mediation.impl.View
    {
        private static readonly int ShowAnimationState = UnityEngine.Animator.StringToHash("Show");
        private static readonly int HideAnimationState = UnityEngine.Animator.StringToHash("Hide");
        private const string MAT_COLOR = "_Color";

        [SerializeField]
        private MeshRenderer[] _colorRenderers;
        [SerializeField]
        private Animator _animator;
        /// <summary>
        /// Seconds between a delayed show request and the Show state starting.
        /// </summary>
        [SerializeField]
        private float _entryTime = 0.2f;

        public void SetLineColor(Color lineColor)
        {
            // Only the RGB channels are replaced, and each material keeps its own alpha.
            for (int i = 0; i < _colorRenderers.Length; i++)
            {
                Color currentColor = _colorRenderers[i].material.GetColor(MAT_COLOR);
                _colorRenderers[i].material.SetColor(MAT_COLOR, new Color(lineColor.r, lineColor.g, lineColor.b, currentColor.a));
            }
        }

        public void StartDelayedAnimation()
        {
            StartCoroutine(StartDelayedAnimationCoroutine());
        }

        public void StartImmediateAnimation()
        {
            _animator.Play(ShowAnimationState);
        }

        private IEnumerator StartDelayedAnimationCoroutine()
        {
            yield return new WaitForSeconds(_entryTime);
            _animator.Play(ShowAnimationState);
        }

        public void Hide()
        {
            _animator.Play(HideAnimationState);
        }
    }
}
