/*
 * Slides between two full-width screens by parenting both to a mover and animating the mover one
 * root width left or right. Call Initialize first. It caches the root width, returns both screens
 * to the root, and places the default screen at x 0 with the other one width to the right.
 * SwitchContent puts the current screen at 0 and the target one width to the chosen side,
 * reparents both under the mover, and runs a timed curve animation. When the animation is done,
 * the screens go back under the root and the mover returns to 0. IsMoving is true from the first
 * animation tick until the last.
 */
using BoardKings.Utils.Animation;
using MideRel.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class ScrollContentMover : MonoBehaviour
    {
        [SerializeField] private float _contentAnimationTransitionSeconds = 0.6f;
        [SerializeField] private Transform _root;
        [SerializeField] private RectTransform _rootRect;
        [SerializeField] private AnimationCurve _contentMoveCurve;
        [SerializeField] private RectTransform _screenOneRect;
        [SerializeField] private RectTransform _screenTwoRect;
        [SerializeField] private Transform _mover;
        [SerializeField] private RectTransform _moverRect;
        [SerializeField] private float _contentYPosition;

        /// <summary>
        /// A value of +1 places the next screen to the right and moves the mover left; -1 mirrors
        /// this.
        /// </summary>
        private const int MOVE_TO_RIGHT_MULTIPLIER = 1;
        private const int MOVE_TO_LEFT_MULTIPLIER = -1;

        private bool _isMoving;
        private float _rootWidth;
        /// <summary>
        /// Set by each SwitchContent and read by ApplyCurrentScreen and AnimateMover during the
        /// same call.
        /// </summary>
        private int _currentSideMultiplier;

        public bool IsMoving {
            get { return _isMoving; }
        }

        public void Initialize(ScrollContentScreenType defaultScreen)
        {
            // Read once here, so a later change in root width is picked up only when Initialize
            // runs again.
            _rootWidth = _rootRect.rect.width;
            ResetMover();

            Vector2 inScreenPosition = new Vector2(0, _contentYPosition);
            Vector2 outOfScreenPosition = new Vector2(_rootWidth, _contentYPosition);

            _screenOneRect.anchoredPosition = defaultScreen == ScrollContentScreenType.ScreenOne
                ? inScreenPosition
                : outOfScreenPosition;

            _screenTwoRect.anchoredPosition = defaultScreen == ScrollContentScreenType.ScreenTwo
                ? inScreenPosition
                : outOfScreenPosition;
        }

        public void SwitchContent(
            ScrollContentScreenType currentScreen,
            ScrollContentScreenType targetScreen,
            bool moveRight)
        {
            _currentSideMultiplier = moveRight ? MOVE_TO_RIGHT_MULTIPLIER : MOVE_TO_LEFT_MULTIPLIER;

            RectTransform currentScreenRect = GetRectFromScreenType(currentScreen);
            RectTransform nextScreenRect = GetRectFromScreenType(targetScreen);

            ApplyCurrentScreen(currentScreenRect, nextScreenRect);
            PlayScreenTransition();
        }

        private void PlayScreenTransition()
        {
            ReparentScreensToMover();
            AnimateMover();
        }

        private void ApplyCurrentScreen(RectTransform currentRect, RectTransform nextRect)
        {
            // Example: root width 1080 moving right puts the next screen at x 1080 and the current
            // one at 0.
            nextRect.anchoredPosition = new Vector2(_rootWidth * _currentSideMultiplier, _contentYPosition);
            currentRect.anchoredPosition = new Vector2(0, _contentYPosition);
        }

        private void ReparentScreensToMover()
        {
            // SetParent with a single argument keeps world positions, so the screens do not jump
            // when placed under the mover.
            _screenOneRect.transform.SetParent(_mover);
            _screenTwoRect.transform.SetParent(_mover);
        }

        private void AnimateMover()
        {
            // Example: width 1080 moving right sends the mover to -1080, bringing the next screen
            // to where the current one was.
            float toPosition = -_rootWidth * _currentSideMultiplier;

            // The coroutine runs on the JellyMonoHelper helper object rather than on this
            // component.
            JellyMonoHelper.HelperGameObject.StartCoroutine(BKAnimationUtils.AnimateValue(
                _contentAnimationTransitionSeconds,
                (float val, bool isDone) =>
                {
                    // Set on every callback, so IsMoving turns true only at the first tick, not
                    // when SwitchContent returns.
                    _isMoving = true;

                    float curveEvaluation = _contentMoveCurve.Evaluate(val);

                    _moverRect.anchoredPosition =
                        new Vector2(Mathf.Lerp(0, toPosition, curveEvaluation), _contentYPosition);

                    if (isDone)
                    {
                        // Screens return to the root keeping their world positions, so the target
                        // stays centred when the mover snaps back to 0.
                        ResetMover();
                        _isMoving = false;
                    }
                }));
        }

        private void ResetMover()
        {
            _screenOneRect.transform.SetParent(_root);
            _screenTwoRect.transform.SetParent(_root);
            _moverRect.anchoredPosition = new Vector2(0, _contentYPosition);
        }

        private RectTransform GetRectFromScreenType(ScrollContentScreenType screenType)
        {
            // Any value other than ScreenOne maps to screen two.
            return screenType == ScrollContentScreenType.ScreenOne
                ? _screenOneRect
                : _screenTwoRect;
        }
    }
}
