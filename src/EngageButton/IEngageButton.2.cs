namespace BoardKings.EngageButton
{
    /// <summary>
    /// A state stack. Push and Pop take explicit states, and ChangeState replaces the current state
    /// with the new one.
    /// </summary>
    public interface IEngageButton
    {
        void ChangeState(IEngageButtonState current, IEngageButtonState newState);
        void PushState(IEngageButtonState newState);
        void PopState(IEngageButtonState currentState);

        IEngageButtonState CurrentState { get; }
    }
}
