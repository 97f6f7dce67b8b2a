/*
 * Parameterless signal; the news panel mediator handles it by starting its timer and refreshing
 * the times.
 */
namespace BoardKings.GUI.News.Signals
{
	using strange.extensions.command.impl;
	using strange.extensions.signal.impl;

	public class ShowNewsPanelSignal : Signal { }
}
