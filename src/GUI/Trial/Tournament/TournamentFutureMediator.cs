/*
 * Fills the future tournament view every time the page becomes enabled. With no future tournament
 * it clears the name and shows a zero countdown.
 */
using System;
using BoardKings.Timing;
using BoardKings.Tournament;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Shows the coming tournament, if the campaign has one, each time the page is shown.
    /// </summary>
    public class TournamentFutureMediator : Mediator
    {
        [Inject] public TournamentFutureView MediatedView { get; private set; }
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        public override void OnEnabled()
        {
            base.OnEnabled();
            var futureTournament = TournamentCampaignService.FutureTournamentState;
            if (futureTournament == null)
            {
                MediatedView.SetUp(null, TimeSpan.Zero);
                return;
            }
            // The start time is a Unix timestamp in seconds. Server UTC time, not the device
            // clock, is subtracted from it. For example, a start 90,061 s away gives 1 day
            // 01:01:01.
            DateTime startTime = TimestampUtil.GetUtcDateTimeFromUnixTimestampInSeconds(futureTournament.TournamentStartTime);
            // The span is computed only here, so the countdown does not tick while the page stays
            // open.
            MediatedView.SetUp(futureTournament.TournamentName, startTime - ServerTimeTranslator.CurrentUtcServerTime);
        }
    }
}
