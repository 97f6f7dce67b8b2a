/*
 * ChooseOne is 0 and the default game type.
 */
namespace BoardKings.LayoutGame
{
    public enum LayoutGameType
    {
        ChooseOne,
        HitOrMiss,
        Slider
    }
}
