namespace MiniGames
{
    public enum ActionItemType
    {
        Animation,
        Function
    }

    /// <summary>
    /// The functions a main or timer scenario item can call, by name.
    /// </summary>
    public enum ActionItemFunctionType
    {
        ApplyDamage,
        Reset,
        UpdateProgress,
        UpdateTimer,
        DecreaseProgression,
        Wait,
        SwitchLowHighObject,
        HideUi,
        ShowUi
    }

    /// <summary>
    /// The functions a choose-one scenario item can call, by name.
    /// </summary>
    public enum ActionItemFunctionChooseOneDataType
    {
        OpenSelected,
        OpenNotSelected,
        OpenAll,
        CloseSelected,
        CloseNotSelected,
        CloseAll,
        ShowAll,
        HideAll,
        Shuffle,
        Wait,
        ThrowSelected,
        ShakeItemWithHighResult,
        ReturnFlyObjectToBox
    }

    public enum MiniGameMainEventType
    {
        OnStart,
        OnInputRecived,
        OnLowResult,
        OnHighResult,
        OnFatalHit,
        OnGameTrargetReached,
        OnCollectReward,
        OnFinalReward,
        OnStartNextIterationInReplayableGame
    }

    public enum MiniGameChooseOneEventType
    {
        ChooseOneOnSelectOne
    }

    public enum MiniGameTimerEventType
    {
        TimerOnComplete
    }

    /// <summary>
    /// Which module's events a scenario name belongs to.
    /// </summary>
    public enum EventRelatedToMinigameModulType
    {
        None,
        Main,
        ChooseOne,
        Timer
    }

    public enum MiniGameTargetType
    {
        OnHighResultGameTargetReached,
        ReachProgression
    }

    public enum MiniGameUiProcessingType
    {
        PointerDistance,
        ChooseOne
    }

    public enum MiniGameUiGestureType
    {
        Tap
    }

    public enum EnemyTimerStartTriggerType
    {
        OnStart
    }
}
