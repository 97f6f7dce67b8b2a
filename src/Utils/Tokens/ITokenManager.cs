namespace BoardKings.Utils.Tokens
{
    /// <summary>
    /// Lends out tokens and counts the ones not returned yet.
    /// </summary>
    public interface ITokenManager
    {
        string GetToken();

        void ReturnToken(string token);

        int BorrowedTokenCount { get; }
    }
}
