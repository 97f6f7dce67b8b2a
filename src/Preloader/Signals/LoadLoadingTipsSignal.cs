/*
 * Signal carrying loading tips, which LoadingTipsMediator loads and starts cycling.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Preloader.Signals
{
    public class LoadLoadingTipsSignal : Signal<List<LoadingTipItem>>
    {
        
    }
}
