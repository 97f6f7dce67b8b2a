/*
 * Chooses full or shortened number display for StringFormattingUtils.
 */
namespace BoardKings.Utils
{
    public enum NumberDisplayType
    {
        Full,
        Short,
    }
}
