/*
 * Lists attack outcomes; None is zero and therefore the default value.
 */
namespace BoardKings.Analytics
{
    public enum AttackType
    {
        None,
        Occupy,
        Damage,
        Destroy
    }
}
