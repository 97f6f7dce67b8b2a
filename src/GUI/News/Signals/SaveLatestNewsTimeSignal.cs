/*
 * Carries the whole seconds the news panel stayed open before the side panel switched away.
 */
namespace BoardKings.GUI.News.Signals
{
	using strange.extensions.command.impl;
	using strange.extensions.signal.impl;

	public class SaveLatestNewsTimeSignal : Signal<int>
	{
	}
}
