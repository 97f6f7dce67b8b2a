/*
 * Regular is 0 and the default layout type.
 */
namespace BoardKings.Layouts.Tool
{
    public enum LayoutType
    {
        Regular,
        Old,
        Transition
    }
}
