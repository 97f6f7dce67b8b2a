/*
 * Quest button that resets its Animator on initialization and fires its Play trigger when the
 * owning quest item accepts the press.
 */
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuAnimatedButton : QuestMenuButton
    {
        private static readonly int PlayHash = Animator.StringToHash("Play");
        
        [SerializeField]
        protected Animator _animator;

        #region Implementation of the BaseQuestMenuButton

        public override void Initialize(BaseQuestMenuItem.QuestItemPayload payload)
        {
            base.Initialize(payload);
            // Rebind returns the animator to its default state, clearing any earlier Play.
            _animator.Rebind();
        }

        public override void PressAccepted()
        {
            _animator.SetTrigger(PlayHash);
        }

        #endregion
    }
}
