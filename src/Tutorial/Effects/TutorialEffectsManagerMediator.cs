/*
 * Adapts the injected view to the displayer contract. Each camera property reads the matching view
 * property on every access, with nothing stored here. Each effect method calls the view's matching
 * Play method. OnRegister registers the mediator under ITutorialEffectsManagerDisplayer, which is
 * the type that steps such as the police quest command ask the display manager for.
 */
using BoardKings.Game.DisplayManager;
using strange.extensions.mediation.impl;

namespace BoardKings.Tutorial.Effects
{
    /// <summary>
    /// Serves the tutorial effects view to the tutorial steps as their effects displayer.
    /// </summary>
    public class TutorialEffectsManagerMediator : Mediator, ITutorialEffectsManagerDisplayer
    {
        /// <summary>
        /// Every member below dereferences this view.
        /// </summary>
        [Inject] public TutorialEffectsManagerView MediatedView { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }

        public CameraDirectionData[] StartTutorialCameraDirectionData { get { return MediatedView.StartTutorialCameraDirectionData; } }
        public CameraDirectionData FirstUpgradeCameraDirectionData { get { return MediatedView.FirstUpgradeCameraDirectionData; } }
        public CameraDirectionData FirstVisitorCameraDirectionData { get { return MediatedView.FirstVisitorCameraDirectionData; } }
        public CameraDirectionData FixCameraDirectionData { get { return MediatedView.FixCameraDirectionData; } }
        public CameraDirectionData JailCameraDirectionData { get { return MediatedView.JailCameraDirectionData; } }
        public CameraDirectionData JailFineCameraDirectionData { get { return MediatedView.JailFineCameraDirectionData; } }
        public CameraDirectionData NoCashPiggyBankCameraDirectionData { get { return MediatedView.NoCashPiggyBankCameraDirectionData; } }
        public CameraDirectionData PoliceCarCameraDirectionData { get { return MediatedView.PoliceCarCameraDirectionData; } }
        public CameraDirectionData TownHallCameraDirectionData { get { return MediatedView.TownHallCameraDirectionData; } }

        public override void OnRegister()
        {
            // The interface type argument decides which UseDisplayer requests this registration
            // answers.
            DisplayManager.RegisterDisplayer<ITutorialEffectsManagerDisplayer>(this);
        }

        /// <summary>
        /// The Show names map one to one onto the view's Play names; for example,
        /// ShowCashJailToPoliceEffect calls PlayCashJailToPolice.
        /// </summary>
        public void ShowCashJailToPoliceEffect() { MediatedView.PlayCashJailToPolice(); }
        public void ShowCashToPiggyBankEffect() { MediatedView.PlayCashToPiggyBank(); }
        public void ShowPiggyRisingStarsEffect() { MediatedView.PlayPiggyRisingStars(); }
        public void ShowPoliceRisingStarsEffect() { MediatedView.PlayPoliceRisingStars(); }
    }
}
