/*
 * Serializable load states for promotion assets, from uninitialized through pending to an outcome.
 */
using System;

namespace BoardKings.Promotion
{
    [Serializable]
    public enum PromotionAssetsStateType
    {
        Uninitialized,
        Pending,
        Success,
        Failiure,
    }
}
