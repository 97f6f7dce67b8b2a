namespace BoardKings.GUI.OverlayPopup
{
    using strange.extensions.mediation.impl;
    using strange.extensions.signal.impl;
    using UnityEngine;
    using BoardKings.Utils.Animation;

    /// <summary>
    /// The BaseOverlayPopupView is a View component specialized for displaying popups with a show and a hide animation.
    /// </summary>
    public abstract class BaseOverlayPopupView : View
    {
        private const string SHOW_ANIMATION = "Show";
        private const string HIDE_ANIMATION = "Hide";

        [SerializeField]
        private GameObject _rootObject;

        [SerializeField]
        private Animator _showHideAnimator;
        
        [SerializeField]
        private bool _backForExit;
        
        private readonly int SHOW_ANIMATION_STATE = Animator.StringToHash(SHOW_ANIMATION);
        private readonly int HIDE_ANIMATION_STATE = Animator.StringToHash(HIDE_ANIMATION);

        /// <summary>
        /// Bool value to indicate wether the user can exit the view pressing BACK.
        /// </summary>
        public bool BackForExit
        {
            get
            {
                return _backForExit;
            }
        }
        
        /// <summary>
        /// Indicates popup animation has ended.
        /// </summary>
        public readonly Signal HideAnimationCompletedSignal = new Signal();
        public readonly Signal ShowAnimationCompletedSignal = new Signal();

        /// <summary>
        /// <para>This view signals Play and Hide</para>
        /// </summary>
        public readonly Signal PlaySignal = new Signal();
        public readonly Signal HideSignal = new Signal();

        protected GameObject RootObject
        {
            get
            {
                return _rootObject;
            }
        }
        
        private bool _hideAfterShow;
        
        protected override void Awake()
        {
            // The root is hidden at Awake so the popup stays invisible until Play runs.
            _rootObject.SetActive(false);
            base.Awake();
        }

        /// <summary>
        /// Plays the animation to appear.
        /// </summary>
        public virtual void Play()
        {
            // A hide request left over from an earlier show is cleared here.
            _hideAfterShow = false;
            _rootObject.SetActive(true);
            // The exit promise is subscribed before Play starts the animation, so the end of the
            // show animation is not missed.
            _showHideAnimator.GetBehaviour<BasicOpenedAnimationState>().GetExitPromise(SHOW_ANIMATION_STATE).Then(() =>
            {
                OnShowAnimationEnded();        
            });
            _showHideAnimator.Play(SHOW_ANIMATION);
            PlaySignal.Dispatch();
        }

        /// <summary>
        /// The popup will hide as soon as its show animation finishes.
        /// </summary>
        public void ScheduleHideAfterShow()
        {
            _hideAfterShow = true;
        }

        /// <summary>
        /// Plays the hide animation to disappear.
        /// </summary>
        public virtual void Hide()
        {
            // A hide asked for while the show animation plays is put off until that animation
            // ends. It is not started at once.
            bool showIsPlaying = _showHideAnimator.GetCurrentAnimatorStateInfo(0).IsName(SHOW_ANIMATION);
            if (showIsPlaying)
            {
                _hideAfterShow = true;
                return;
            }
            
            _showHideAnimator.GetBehaviour<BasicClosedAnimationState>().GetExitPromise(HIDE_ANIMATION_STATE).Then(() =>
            {
                OnHideAnimationEnded();        
            });

            _showHideAnimator.Play(HIDE_ANIMATION);
            OnHideAnimationStarted();
            HideSignal.Dispatch();
        }

        /// <summary>
        /// Call this method when you want to do something before hide animation
        /// </summary>
        protected virtual void OnHideAnimationStarted()
        {
            
        }

        /// <summary>
        /// The root is deactivated only after the hide animation has finished, so the animation can
        /// be seen while it plays.
        /// </summary>
        protected virtual void OnHideAnimationEnded()
        {
            _rootObject.SetActive(false);
            HideAnimationCompletedSignal.Dispatch();
        }
        
        protected virtual void OnShowAnimationEnded()
        {
            ShowAnimationCompletedSignal.Dispatch();
            // Any hide requested while showing runs here. If the show animation is still current,
            // Hide may put itself off again.
            if (_hideAfterShow)
            {
                Hide();
            }
        }
    }
}
