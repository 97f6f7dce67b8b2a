/*
 * Applies damage to a damageable, optionally animated; damage is either regular or toilet paper.
 */
namespace BoardKings.Building.Damage
{
    public enum DamageType
    {
        Regular,
        ToiletPaper
    }

    public interface IDamageService
    {
        void ApplyDamage(IDamageable damageable, bool animate);

        DamageType DamageType { get; }

        void Initialize();
    }
}
