namespace BoardKings.EngageButton.Animations
{
	/// <summary>
	/// Empty subclass, so outro states carry the shared progress and end signals.
	/// </summary>
	public class EngageButtonSwitchVisualOutroStateMachineBehaviour : EngageButtonSwitchVisualBaseStateMachineBehaviour
	{
	}
}
