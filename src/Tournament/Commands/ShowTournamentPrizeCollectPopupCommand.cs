using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Utils.GUI;
using strange.extensions.command.impl;

namespace BoardKings.Tournament.Commands
{
    /// <summary>
    /// Waits for the popup queue to empty, then opens the tournament UI on its prize collection view.
    /// </summary>
    public class ShowTournamentPrizeCollectPopupCommand : Command, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        public override void Execute()
        {
            DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, displayer =>
            {
                displayer.PopupQueueEmptied.Then(() =>
                {
                    OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.PrizeCollect);
                });
            });
        }
    }
}
