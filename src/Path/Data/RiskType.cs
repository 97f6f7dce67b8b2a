/*
 * Risk kinds for path data, None being zero.
 */
namespace BoardKings.Path.Data
{
    public enum RiskType
    {
        None,
        OccupyRisk,
        DamageRisk,
        Airplane,
        Barrier,
        Chances,
        Gems,
        Gift,
        Jail,
        Stars,
        Trap
    }
}
