/*
 * Signal with a bool; the news panel mediator reloads news on it and ignores the flag.
 */
namespace BoardKings.GUI.News.Signals
{
	using strange.extensions.command.impl;
	using strange.extensions.signal.impl;

	public class NewsSortedSignal : Signal<bool>
	{		
	}
}
