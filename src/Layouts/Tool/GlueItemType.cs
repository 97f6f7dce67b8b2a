/*
 * Smal to Card take 0 to 8 by position and Special is set to 10, so 9 has no name.
 */
namespace BoardKings.Layouts.Tool
{
    public enum GlueItemType
    {
        Smal,
        Tall,
        Medium,
        Large,
        Huge,
        Fence,
        Float,
        Big,
        Card,
        Special = 10
    }
}
