/*
 * Plays a reward video through the quota-aware adapter with music and sound effects muted.
 * Afterwards it restores both channels, updates the session's video offer statistics and releases
 * with the video result as its parameter.
 */
using BoardKings.Analytics;
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using BoardKings.Cards.Deck;
using BoardKings.GameSettings;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.context.api;
using MideRel.VideoReward;

namespace BoardKings.VideoReward.Commands
{
	public class RewardVideoSequenceDisplayVideoCommand : BaseRewardVideoSequenceCommand
	{
		bool oldMusicMuteState;
		bool oldSFXMuteState;

		[Inject]
		public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager   { get; private set; }

		[Inject]
		public IBKCardDeckService BKCardDeckService { get; private set; }

		[Inject]
		public IGameSettingsModel GameSettingsModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; set; }

        [Inject]
        public IMusicManager MusicManager { get; set; }

        public override void RetainedExecute()
        {
            // The saved states come from the settings model, not from the channels, so afterwards
            // the channels follow the player's settings whatever state they were in before muting.
            oldMusicMuteState = GameSettingsModel.ActiveSettings.IsMusicMuted;
            oldSFXMuteState = GameSettingsModel.ActiveSettings.IsSFXMuted;

            SFXManager.Channel.IsMuted = true;
            MusicManager.Channel.IsMuted = true;

            BKVideoRewardAdapter.PlayVideo(OnVideoPlayFinished);
        }

        void OnVideoPlayFinished(RewardVideoResultType result)
		{
            SFXManager.Channel.IsMuted = oldSFXMuteState;
            MusicManager.Channel.IsMuted = oldMusicMuteState;

            // An error counts only as an error, an unrewarded video counts as requested, and a
            // rewarded video counts as both requested and completed; any other result value
            // changes no statistic.
            switch (result)
			{
				case RewardVideoResultType.VideoPlayError:
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersErrors();
					break;
				case RewardVideoResultType.VideoNotRewarded:
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersRequested();
					break;
				case RewardVideoResultType.VideoRewarded:
 					//Success!
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersRequested();
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersCompleted();
					break;
			}


			ReleaseWithParameters(result);
		}
	}
}
