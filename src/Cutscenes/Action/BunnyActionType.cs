/*
 * Actions a cutscene bunny can take: spawn, stop, move or jump to a position or bunny, toggle
 * visibility, talk, animate.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum BunnyActionType
    {
        Spawn,
        StopMovement,
        MoveToPosition,
        JumpToPosition,
        MoveToBunny,
        JumpToBunny,
        ToggleVisibility,
        Talk,
        Animate
    }
}
