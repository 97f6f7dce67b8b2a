/*
 * Supplies the broken material for a damageable component; break categories are color, sign and
 * glass.
 */
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public enum BreakCategoryType
    {
        Color,
        Sign,
        Glass
    }

    public interface IDamageMap
    {
        void Initialize();

        Material GetBrokenMaterial(IDamageableComponent damageableComponent);

        void Clean();
    }
}
