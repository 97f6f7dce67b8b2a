using BoardKings.Board;
using BoardKings.Music.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Music.Commands
{
	/// <summary>
	/// Picks the starting music from whether the current board is the player's own, and dispatches
	/// a change with a zero fade duration.
	/// </summary>
	public class StartupMusicCommand : Command
	{
		/* Bindings */
		
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public ChangeMusicSignal ChangeMusicSignal { get; private set; }

		public override void Execute()
		{
			var musicType = (MusicType)(BoardModel.IsOwnBoard ? 0: 1);
			ChangeMusicSignal.Dispatch(musicType, 0f);
		}
	}
}
