/*
 * Hands out random string tokens and tracks in a set the ones still out, so BorrowedTokenCount is
 * the number issued and not yet returned.
 */
using System.Collections.Generic;

namespace BoardKings.Utils.Tokens
{
    public class TokenManager : ITokenManager
    {
        private readonly HashSet<string> _tokens = new HashSet<string>();

        /// <summary>
        /// Generates a random Base64 string token.
        /// </summary>
        public string GetToken()
        {
            var token = TokenUtils.GenerateRandomToken();
            _tokens.Add(token);
            return token;
        }

        public void ReturnToken(string token)
        {
            // Returning an unknown or already returned token does nothing.
            _tokens.Remove(token);
        }

        public int BorrowedTokenCount
        {
            get
            {
                return this._tokens.Count;
            }
        }

    }
}
