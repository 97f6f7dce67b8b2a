using System;
using System.Collections.Generic;

namespace BoardKings.Utils.Tokens
{
    /// <summary>
    /// A queue based token manager. Replaces the public ITokenManager API with a queue based one. Further GetToken calls will
    /// also add a token to the queue. E.g. usage, components/objects that require their entry/exit animations to be played
    /// in a specific order.
    /// </summary>
    public class QueueTokenManager : ITokenManager
    {
        /// <summary>
        /// The inner manager keeps the set of tokens out, and the queue keeps the order they were
        /// issued in.
        /// </summary>
        private readonly TokenManager _internalTokenManager = new TokenManager();
        private readonly Queue<string> _borrowedTokenQueue = new Queue<string>();

        public bool IsNextTokenToReturn(string token)
        {
            if (_borrowedTokenQueue.Count == 0)
            {
                return false;
            }

            // True only for the oldest outstanding token, compared by string value.
            return _borrowedTokenQueue.Peek() == token;
        }

        /// <summary>
        /// Generates a random Base64 string token.
        /// </summary>
        public string GetToken()
        {
            var token = _internalTokenManager.GetToken();
            _borrowedTokenQueue.Enqueue(token);
            return token;
        }

        public void ReturnToken(string token)
        {
            // Tokens must be returned in issue order. An unknown or out-of-order token, or any
            // return with nothing outstanding, throws and leaves the queue unchanged.
            if (!IsNextTokenToReturn(token))
            {
                throw new Exception("This token is not ready to dequeue");
            }

            _borrowedTokenQueue.Dequeue();
            _internalTokenManager.ReturnToken(token);
        }

        public int BorrowedTokenCount
        {
            get
            {
                // Comes from the inner set, which matches the queue length as long as tokens are
                // unique.
                return this._internalTokenManager.BorrowedTokenCount;
            }
        }

    }
}
