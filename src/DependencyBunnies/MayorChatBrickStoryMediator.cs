namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Runs the brick story chat like the mayor chat: starts it, then ends the chat and removes it once read.
    /// </summary>
    public class MayorChatBrickStoryMediator : MayorChatMediator
    {
    }
}
