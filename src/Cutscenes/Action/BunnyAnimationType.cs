/*
 * Bunny animations a cutscene can play: idle or talking.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum BunnyAnimationType
    {
        Idle,
        Talk
    }
}
