using System;
using System.Collections.ObjectModel;

namespace BoardKings.Admin
{
	//NOTE: technically this could be left without an interface, but the use of an interface is maintained.
	public interface IAdminModel
	{
		/// <summary>
		/// Values for the next roll and avatar, set by admin test tools. A null avatar id means
		/// none is set.
		/// </summary>
		byte[] NextThrowDiceResult { get;  set; }
		int? NextAvatarId { get;  set; }
		ReadOnlyCollection<string> FailableStartupCommands { get; }
		/// <summary>
		/// The index refers to the FailableStartupCommands list, while the check below is keyed by
		/// command Type.
		/// </summary>
		void SetStartupCommandToFail(int failableCommandIndex);
		bool ShouldStartaupCommandFail(Type startupCommandType);
		void ClearStartupFailure();
	}
}
