/*
 * Assets for one board skin: its id and flags, the materials used to render it, and settable
 * colors, background data and theme layout data. Materials are read-only, while colors, background
 * and layout data can be assigned.
 */
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public interface IBoardSkinData
    {
        bool Immediate { get; }
        int SkinId { get; }
        bool Default { get; }

        Material ColorMap { get; }
        Material ColorMapDiffuse { get; }
        Material ColorMapUnlit { get; }
        Material Unlit { get; }
        Material MatcapGlass { get; }

        ScriptableColor ShadowColor { get; set; }
        ScriptableColor LayoutNameColor { get; set; }
        ScriptableColor LayoutOutlineColor { get; set; }
        ScriptableBGData BGData { get; set; }
        
        ThemeLayoutData ThemeLayoutData{ get; set; }
    }
}
