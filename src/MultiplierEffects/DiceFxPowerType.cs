/*
 * Dice effect powers whose numeric values equal the multiplier, None being zero.
 */
namespace BoardKings.MultiplierEffects
{
    public enum DiceFxPowerType {
        None = 0,
        X2 = 2,
        X3 = 3,
        X5 = 5,
        X10 = 10,
    }
}
