/*
 * Shortens a full name to the first name plus the second word's initial, for display.
 */
namespace BoardKings.Player.Profile
{
    public static class ProfileUtils
    {
        private const string NAME_FORMAT = "{0} {1}";

        public static string GetProfileName(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return fullName;
            }

            string[] components = fullName.Split(' ');
            // "John Smith" gives "John S". A one-letter second word gives just "John", because the
            // check needs a length above 1. A single word such as "Madonna" is returned as is.
            if (components.Length > 1 && components[1].Length > 1)
            {
                 return string.Format(NAME_FORMAT, components[0], components[1][0]);
            }

            return components[0];
        }
    }
}
