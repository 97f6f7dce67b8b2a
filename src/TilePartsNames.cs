/*
 * Holds the names of a tile model's child objects as constants; the component has no behaviour.
 */
using UnityEngine;


public class TilePartsNames : MonoBehaviour {
    public const string ProgressInner = "Progress_0";
    public const string ProgressOuter = "Progress_1";
    public const string Direction     = "Direction";
    public const string TileBody      = "Color_Map";
    public const string Helpers       = "EditorHelpers";
}
