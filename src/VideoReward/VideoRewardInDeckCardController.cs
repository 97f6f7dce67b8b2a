/*
 * Animates the in-deck video card through two animator bools, videos available and out of rolls,
 * and scales it to the screen relative to the scale it first had.
 */
using UnityEngine;
using Utils.GUI;

namespace BoardKings.VideoReward
{
    public class VideoRewardInDeckCardController : MonoBehaviour, IScreenUIAdjustable
    {
        #region Constants

        private const string ANIMATOR_PARAMETER_VIDEOS_AVAILABLE = "VideosAvailable";
        private const string ANIMATOR_PARAMETER_LOW_ON_ROLLS = "OutOfRolls";

        #endregion

        #region Inspector referenced fields

        [SerializeField] private Animator _animator;
        
        #endregion
        #region Other fields
        
        /// <summary>
        /// -1 marks that the original scale has not been captured yet.
        /// </summary>
        private float _originalScale = -1;

        #endregion

        #region Public methods

        public void SetVideosAvailable(bool value)
        {
            _animator.SetBool(ANIMATOR_PARAMETER_VIDEOS_AVAILABLE, value);
        }

        public void SetLowOnRolls(bool value)
        {
            _animator.SetBool(ANIMATOR_PARAMETER_LOW_ON_ROLLS, value);
        }

        #endregion

        #region IScreenUIAdjustable

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Captured only once, so repeated adjustments don't compound.
            if (_originalScale < 0)
            {
                _originalScale = transform.localScale.x;
            }

            // An original x scale of 0.8 with a golden ratio of 2 gives a uniform scale of 0.4.
            float invertedAspectRatio = _originalScale / canvasScreenManager.GoldenAspectRatio;

            transform.localScale = new Vector3(invertedAspectRatio, invertedAspectRatio, invertedAspectRatio);
        }

        #endregion
    }
}
