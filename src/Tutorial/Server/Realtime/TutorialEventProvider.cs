using System;
using BoardKings.RemoteEventService.Messages.Players.Common;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Server.Realtime
{
    /// <summary>
    /// Passes each scripted tutorial message straight on to whoever listens, as if it had come from the server.
    /// </summary>
    public class TutorialEventProvider : ITutorialEventProvider
    {
        public event Action<BaseRemotePlayerMessage> MessageReceived;

        public void SendMessage(BaseRemotePlayerMessage message)
        {
            MessageReceived.SafeInvoke(message);
        }
    }
}
