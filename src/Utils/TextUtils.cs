using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils
{
    public static class TextUtils
    {
        /// <summary>
        /// Writes the number in the given display and colours it by its scale.
        /// </summary>
        public static void DisplayNumberForText(Text text, long number, NumberDisplayType displayType, bool withPostfix, Color defaultColor)
        {
            text.text = StringFormattingUtils.GetNumberDisplay(number, displayType, withPostfix);
            text.color = NumberUtils.DescriptionTypeForNumber(number).NumberColor(defaultColor);
        }
    
        public static void DisplayShortSuffixedNumberForText(this Text text, long number, Color defaultColor)
        {
            DisplayNumberForText(text, number, NumberDisplayType.Short, true, defaultColor);
        }
    }
}
