/*
 * None is 0 and the default at-risk state.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileAtRiskStateType
    {
        None,
        Damage,
        Destroy,
        Occupy
    }
}
