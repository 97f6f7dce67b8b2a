/*
 * Strange signal carrying a list of news items together with a bool flag.
 */
namespace BoardKings.GUI.News.Signals
{
	using System.Collections.Generic;
	using strange.extensions.command.impl;
	using strange.extensions.signal.impl;
	using DataObjects.Player.Data.News;

	public class LoadNewsSignal : Signal<List<BaseNewsItem>, bool>
	{
	}
}
