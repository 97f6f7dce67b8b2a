/*
 * An action queued on a remote player view, called on entering the queue, on execution, on updates
 * with elapsed time, and to apply its final state.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
	public interface IQueueAction
	{
		bool IsExecuting { get; }

		void OnEnterQueue (RemotePlayerView remotePlayerView);

		void OnExecute (RemotePlayerView remotePlayerView);

		void ApplyFinalState (RemotePlayerView remotePlayerView);

		void Update (RemotePlayerView remotePlayerView, float elapsedExecutionTime);
	}
}
