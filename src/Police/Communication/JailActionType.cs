namespace Police.Communication
{
    /// <summary>
    /// The jailed player's choice: stay and carry on on the remote board, or go home.
    /// </summary>
    public enum JailActionType
    {
        Continue,
        GoHome
    }
}
