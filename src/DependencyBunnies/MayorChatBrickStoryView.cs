namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// The mayor's chat that tells the story of the next layout's bricks.
    /// </summary>
    public class MayorChatBrickStoryView : MayorChatView
    {
    }
}
