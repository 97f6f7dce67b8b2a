/*
 * Contract that tutorial steps borrow through the display manager: named camera spots for camera
 * moves, and four effect triggers that take no arguments and return nothing.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.Tutorial.Effects
{
    public interface ITutorialEffectsManagerDisplayer : IDisplayer
    {
        /// <summary>
        /// The only member that gives several spots; every other camera member gives a single one.
        /// </summary>
        CameraDirectionData[] StartTutorialCameraDirectionData { get; }
        CameraDirectionData FirstUpgradeCameraDirectionData { get; }
        CameraDirectionData FirstVisitorCameraDirectionData { get; }
        CameraDirectionData FixCameraDirectionData { get; }
        CameraDirectionData JailCameraDirectionData { get; }
        CameraDirectionData JailFineCameraDirectionData { get; }
        CameraDirectionData NoCashPiggyBankCameraDirectionData { get; }
        CameraDirectionData PoliceCarCameraDirectionData { get; }
        CameraDirectionData TownHallCameraDirectionData { get; }

        void ShowCashJailToPoliceEffect();
        void ShowCashToPiggyBankEffect();
        void ShowPiggyRisingStarsEffect();
        void ShowPoliceRisingStarsEffect();
    }
}
