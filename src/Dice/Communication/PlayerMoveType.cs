/*
 * How a player move is made: regular, energy-free, or without dice.
 */
namespace BoardKings.Dice.Communication
{
    public enum PlayerMoveType
    {
        Regular,
        EnergyFree,
        Diceless
    }
}
