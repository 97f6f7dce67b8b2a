/*
 * Something with damageable components that can be damaged, optionally animated, and fixed.
 */
using System.Collections.Generic;

namespace BoardKings.Building.Damage
{
    public interface IDamageable
    {
        List<IDamageableComponent> DamageableComponents { get; }

        void Damage(bool animate);
        void Fix();
    }
}
