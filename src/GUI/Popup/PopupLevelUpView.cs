/*
 * Level-up popup view that fills three level labels from one number and closes itself when its
 * animator leaves the level-upgrade state.
 */
using BoardKings.Utils.Animation;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupLevelUpView : PopupView
    {
        private static readonly int AnimatorStateHash = Animator.StringToHash("Levelup_TW_LevelUpgrade");
        
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _currentLevel;
        [SerializeField] private Text _previousLevel;
        [SerializeField] private Text _nextLevel;

        protected override void OnShown()
        {
            base.OnShown();
            BasicClosedAnimationState animationState = _animator.GetBehaviour<BasicClosedAnimationState>();
            // Close runs only when the exit promise for that state resolves, so the popup stays up
            // until the animation has left that state.
            animationState.GetExitPromise(AnimatorStateHash).Then(() => Close());
        }

        public void SetPlayerLevel(int playerLevel)
        {
            // The passed level is shown as the previous one; for playerLevel 4 the labels read 4
            // as previous, 5 as current and 6 as next.
            _previousLevel.text = playerLevel.ToString();
            _currentLevel.text = (playerLevel + 1).ToString();
            _nextLevel.text = (playerLevel + 2).ToString();
        }
    }
}
