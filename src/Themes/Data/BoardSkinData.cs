/*
 * Bundles one board skin's settings behind IBoardSkinData: a skin id, Immediate and Default flags,
 * five materials, three scriptable colors, background data and layout data; ApplyNewThemeSignal
 * carries a promise of such data.
 */
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class BoardSkinData : IBoardSkinData
    {
        public bool Immediate { get; set; }
        public int SkinId { get; set; }
        public bool Default { get; set; }
        public Material ColorMap { get; set; }
        public Material ColorMapDiffuse { get; set; }
        public Material ColorMapUnlit { get; set; }
        public Material Unlit { get; set; }
        public Material MatcapGlass { get; set; }
        public ScriptableColor ShadowColor { get; set; }
        public ScriptableColor LayoutNameColor { get; set; }
        public ScriptableColor LayoutOutlineColor { get; set; }
        public ScriptableBGData BGData { get; set; }
        public ThemeLayoutData ThemeLayoutData { get; set; }
    }
}
