using System;

namespace MideRel.ServerComms.Interfaces
{
	/// <summary>
	/// The transport of one attempt: IsDone turns true once Text (success) or Error is set.
	/// </summary>
	public interface IRequestResponseBus : IDisposable
	{
		string Text { get; }
		string Error { get; }
		bool IsDone { get; }
	}
}
