namespace BoardKings.Twitter
{
    /// <summary>
    /// When the share popup is offered; None, the default, never offers it.
    /// </summary>
    public enum TwitterPopupModeType
    {
        None,
        OnLogin,
        OnOutOfRolls
    }
}
