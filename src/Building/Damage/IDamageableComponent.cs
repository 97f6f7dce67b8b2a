/*
 * One damageable part: its damaged flag, break category, texture, settable material and a Fix
 * call.
 */
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public interface IDamageableComponent
    {
        bool IsDamaged { get; }

        BreakCategoryType BreakCategory { get; }

        Texture Texture { get; }

        Material DamagableMaterial { get; set; }

        void Fix();
    }
}
