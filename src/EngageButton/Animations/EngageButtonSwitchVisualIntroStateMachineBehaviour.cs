namespace BoardKings.EngageButton.Animations
{
	/// <summary>
	/// Empty subclass, so intro states carry the shared progress and end signals.
	/// </summary>
	public class EngageButtonSwitchVisualIntroStateMachineBehaviour : EngageButtonSwitchVisualBaseStateMachineBehaviour
	{
	}
}
