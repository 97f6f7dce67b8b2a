/*
 * Makes a token by Base64-encoding the 16 bytes of a new GUID, which always gives 24 characters
 * ending in "==".
 */
using System;

namespace BoardKings.Utils.Tokens
{
    public static class TokenUtils
    {
        public static string GenerateRandomToken()
        {
            var guid = Guid.NewGuid();
            return Convert.ToBase64String(guid.ToByteArray());
        }
    }
}
