using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// Quest menu cell for a regular upgrade quest: a lock button while locked, else a buy button.
    /// Its animator plays the menu's appear and hide animations.
    /// </summary>
    public class QuestMenuRegularItem : BaseQuestMenuItem
    {
        [SerializeField]
        private Animator _itemAnimator;

        [SerializeField]
        private BaseQuestMenuButton _lockButton;

        [SerializeField]
        private BaseQuestMenuButton _buyButton;

        public Animator ItemAnimator => _itemAnimator;

        public override void Initialize(QuestItemPayload payload, Signal<BaseQuestMenuItem> questPressedSignal)
        {
            base.Initialize(payload, questPressedSignal);

            var isLocked = payload.UpgradeData.TargetProgress > payload.UpgradeData.CurrentProgress;
            GameObjectUtils.SafeSetActive(_lockButton.gameObject, isLocked);
            GameObjectUtils.SafeSetActive(_buyButton.gameObject, !isLocked);
            if (!isLocked)
            {
                _buyButton.Initialize(payload);
            }
            _selectedButton = isLocked ? _lockButton : _buyButton;
        }
    }
}
