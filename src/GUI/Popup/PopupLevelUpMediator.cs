/*
 * Mediates the level-up popup. Each time the popup is shown, after the base handling, it reads the
 * current progression level and passes it to the view, which derives the three displayed numbers
 * from it.
 */
using BoardKings.Progression;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupLevelUpMediator : BasePopupMediator
    {
        [Inject] public PopupLevelUpView PopupLevelUpView { get; private set; }
        
        [Inject] public IProgressionService ProgressionService { get; private set; }

        protected override PopupType PopupType => PopupType.LevelUp;

        protected override PopupView MediatedBasePopupView => PopupLevelUpView;

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            int progressionLevel = ProgressionService.GetProgressionLevel();
            PopupLevelUpView.SetPlayerLevel(progressionLevel);
        }
    }
}
