using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
    /// <summary>
    /// One scripted server reply of the tutorial sequence.
    /// </summary>
    public interface IBakedResponse
    {
        void PreProcess(MockServerPlayerData playerData, TutorialServerContext context);

        void PostProcess(MockServerPlayerData playerData, TutorialServerContext context, BaseServerResponse response);

        /// <summary>
        /// Replays the step through the server, so a tutorial started later keeps its effects.
        /// </summary>
        void SkipStep(TutorialMockServer server, MockServerPlayerData playerData);
    }
}
