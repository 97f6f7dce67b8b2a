/*
 * Common base for baked replies, typed by their server response. PreProcess runs the optional
 * PreAction, and PostProcess passes the actual response, cast to TResponse, to the optional
 * PostAction. Subclasses that override PreProcess call the base after setting their own fields, so
 * PreAction sees those fields.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
    public abstract class BaseBakedResponse<TResponse> : IBakedResponse
        where TResponse : BaseServerResponse
    {
        public Action<MockServerPlayerData, TutorialServerContext> PreAction { get; set; }

        public Action<MockServerPlayerData, TutorialServerContext, TResponse> PostAction { get; set; }

        public virtual void PreProcess(MockServerPlayerData playerData, TutorialServerContext context)
        {
            if (PreAction != null)
            {
                PreAction(playerData, context);
            }
        }

        public void PostProcess(MockServerPlayerData playerData, TutorialServerContext context, BaseServerResponse response)
        {
            if (PostAction != null)
            {
                // This cast throws if the response passed in is of another type.
                PostAction(playerData, context, (TResponse) response);
            }
        }

        public abstract void SkipStep(TutorialMockServer server, MockServerPlayerData playerData);
    }
}
