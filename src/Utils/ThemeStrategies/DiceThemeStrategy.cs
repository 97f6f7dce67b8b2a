/*
 * Gives every node whose name starts with "dice" the dice skin material; with null data it returns
 * true for any name, so every renderer visited is cleared.
 */
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Utils.ThemeStrategies
{
    public class DiceThemeStrategy : BaseThemeStrategy< IDiceSkinAssets >
    {
        public override bool IsNameValid(string nodeName)
        {
            return nodeName.StartsWith("dice");
        }

        protected override bool InternalTryGetPlayerMaterialByName(string nodeName, IDiceSkinAssets skinData, out Material resultMaterial)
        {
            resultMaterial = null;
            if (skinData == null)
            {
                return true;
            }

            if (nodeName.StartsWith("dice"))
            {
                resultMaterial = skinData.DiceSkinMap;
                return true;
            }
            // Other names return false and keep their material.
            return false;
        }
    }
}
