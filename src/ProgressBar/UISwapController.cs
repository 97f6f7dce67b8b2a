/*
 * Alternates two UI objects by scaling one out and the other in with a DOTween sequence. After a
 * long delay the main UI shrinks and the secondary grows, holds for a shorter delay, then they
 * swap back. Swap starts the sequence unless it is already playing and can loop it without end.
 * ResetUI kills a playing sequence and shows the main UI again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions.Must;

namespace BoardKings.ProgressBar
{
    public class UISwapController : MonoBehaviour
    {
        #region Statics
        private static readonly Vector3 _scaleInValue = Vector3.one;
        /// <summary>
        /// A scale of (0,0,1) collapses x and y, which hides the object without disabling it.
        /// </summary>
        private static readonly Vector3 _scaleOutValue = Vector3.forward;

        #endregion

        #region Editor Fields

        [SerializeField] private GameObject _mainUI;
        
        [SerializeField] private GameObject _secondaryUI;
        
        [SerializeField] private float _mainDelayTime = 30f;
        
        [SerializeField] private float _secondaryDelayTime = 5f;
        
        [SerializeField] private float _swapDuration = 0.333f;

        #endregion

        #region Properties

        private Sequence _internalSequence;

        /// <summary>
        /// Built once on first access and reused until ResetUI clears it, so later Swap calls
        /// restart the same sequence.
        /// </summary>
        private Sequence SwapSequence =>
            _internalSequence ??
            (_internalSequence = DOTween.Sequence()
                .AppendInterval(_mainDelayTime)
                .Append(uiScaleTween(_mainUI, false))
                .Append(uiScaleTween(_secondaryUI, true))
                .AppendInterval(_secondaryDelayTime)
                .Append(uiScaleTween(_secondaryUI, false))
                .Append(uiScaleTween(_mainUI, true))
            );
        
        public bool IsSwapping => _internalSequence != null && _internalSequence.IsPlaying();

        #endregion
        
        #region Methods
        
        private void Awake()
        {
            SetUIState(_mainUI, true);
            SetUIState(_secondaryUI, false);
        }

        public void ResetUI()
        {
            // Only a playing sequence is killed. In any other state the UI is left unchanged and
            // the sequence is kept.
            if (!IsSwapping)
            {
                return;
            }
            
            _internalSequence.Kill();
            _internalSequence = null;
            SetUIState(_mainUI, true);
            SetUIState(_secondaryUI, false);
        }
        
        public void Swap(bool repeatForever = false)
        {
            if (IsSwapping)
            {
                return;
            }

            // A value of -1 makes DOTween loop the sequence without end.
            SwapSequence.SetLoops(repeatForever ? -1 : 0);
            SwapSequence.Restart();
        }

        private void SetUIState(GameObject ui, bool shown)
        {
            ui.transform.localScale = shown ? _scaleInValue : _scaleOutValue;
        }

        private Tween uiScaleTween(GameObject ui, bool isIn)
        {
            Vector3 value = isIn ? _scaleInValue : _scaleOutValue;
            // Growing eases out and shrinking eases in.
            var easeType = isIn ? Ease.OutSine : Ease.InSine;
            return ui.transform.DOScale(value, _swapDuration).SetEase(easeType);
        }

        #endregion
    }
}
