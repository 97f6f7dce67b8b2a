/*
 * Byte-backed building condition, numbered in order: regular 0, damaged 1, destroyed 2.
 */
namespace BoardKings.Building
{
    public enum BuildingStateType : byte
    {
        Regular,
        Damaged,
        Destroyed
    }
}
