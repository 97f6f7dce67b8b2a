/*
 * Holds the single material used for a dice skin behind IDiceSkinAssets.
 */
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class DiceSkinAssets : IDiceSkinAssets
    {
        public Material DiceSkinMap { get; set; }
    }
}
