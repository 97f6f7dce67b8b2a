using System;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.Tutorial.Server.Realtime
{
    /// <summary>
    /// Hands the tutorial's scripted player messages to the tutorial real-time channel.
    /// </summary>
    public interface ITutorialEventProvider
    {
        event Action<BaseRemotePlayerMessage> MessageReceived;

        void SendMessage(BaseRemotePlayerMessage message);
    }
}
