/*
 * Signal raised before the live news banner shows, carrying the item to display.
 */
using DataObjects.Player.Data.News;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LiveNewsPanel.Signals
{
	public class LiveNewsWillShowSignal : Signal<BaseNewsItem> { }
}
