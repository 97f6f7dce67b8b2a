using System;

namespace MideRel.InfraClient.SQS
{
	public interface ISqsCommunicator
	{
		/// <summary>
		/// Raised before and after the communicator handles the queue's answer to a sent message.
		/// </summary>
		event Action HandlingReceivedMessage;
		event Action HandledReceivedMessage;

		void SendMessage(string queuePath, object message, string messageType, Action<bool> onComplete);
	}
}
