/*
 * Plays a track chosen from the injected music type with the injected fade duration. Gatcha and
 * TownHall share one track. None fades out and stops over a fixed 2 seconds, ignoring the injected
 * duration. An unknown type is logged at exception level and changes nothing. The logger is
 * created after injection so Execute can use it.
 */
using BoardKings.Audio.Music;
using BoardKings.Logs;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Music.Commands
{
	public class ChangeMusicCommand : Command
	{
		private const string LOGGER_PREFIX = "ChangeMusicCommand";


		/* Bindings */
		
		[Inject] public MusicType MusicType { get; private set; }
		[Inject] public float FadeDuration { get; private set; }
		[Inject] public IMusicManager MusicManager { get; private set; }


		/* Private Members */

		private IJellyLogger _logger;


		/* Dependencies */

		[Inject] public IBKLoggingService BKLoggingService { get; set; }


		[PostConstruct]
		public void Initialize()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
		}

		public override void Execute()
		{
			switch (MusicType)
			{
				case MusicType.Local:
					MusicManager.Play("BoardMusic", FadeDuration);
					break;

				case MusicType.Mingle:
					MusicManager.Play("MingleBoardMusic", FadeDuration);
					break;

				case MusicType.Gatcha:
				case MusicType.TownHall:
					MusicManager.Play("GatchaMachineMusic", FadeDuration);
					break;

				case MusicType.Party:
					MusicManager.Play("PartyMusic", FadeDuration);
					break;
				
				case MusicType.None:
					// Returns early, so the generic change log below is skipped.
					MusicManager.FadeOutAndStop(2f);
					_logger.Log("Stopping music", LogLevelType.Log);
					return;

				default:
					_logger.Log("Failed changing music, Unknown music type: " + MusicType, LogLevelType.Exception);
					return;
			}

			_logger.Log("Changing music to " + MusicType, LogLevelType.Log);
		}
	}
}
