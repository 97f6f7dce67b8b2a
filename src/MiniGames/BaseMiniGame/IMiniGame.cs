/*
 * Generic mini-game contract: Setup takes a typed config, Execute runs it, and four signals report
 * setup, execution, finish and cleanup.
 */
using strange.extensions.signal.impl;


namespace BoardKings.MiniGames.BaseMiniGame
{
	public interface IMiniGame<T> where T : IMiniGameConfig
	{
		Signal MiniGameSetupComplete{ get; }
		Signal MiniGameExecuted{ get; }
		Signal MiniGameFinished{ get; }
		Signal MiniGamePostCleanup{ get; }

		void Execute ();
		void Setup (T config);
	}
}
