/*
 * Shows the avatar choice panel; the promise resolves with the chosen value as an int.
 */
using BoardKings.Game.DisplayManager;
using strange.extensions.promise.api;

namespace BoardKings.GUI.ChooseAvatarPanel
{
    public interface IChooseAvatarPanelDisplayer : IDisplayer
    {
        IPromise<int> DisplayChoice();
    }
}
