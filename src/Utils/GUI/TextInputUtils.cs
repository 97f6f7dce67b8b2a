using System.Text.RegularExpressions;

namespace BoardKings.Utils.GUI
{
    public static class TextInputUtils
    {
        /// <summary>
        /// For InputField.onValidateInput: returns the character when the pattern accepts it, or
        /// '\0' to drop it. A null pattern accepts everything.
        /// </summary>
        public static char IsValidCharacter(char character, Regex validCharacterRegex)
        {
            if (validCharacterRegex == null || validCharacterRegex.IsMatch(character.ToString()))
            {
                return character;
            }
            return '\0';
        }
    }
}
