/*
 * Holds loading-screen tips: LoadTips adds a list, GetRandomTip draws one, and IsTipsListEmpty
 * reports whether any are held.
 */
using System.Collections.Generic;

namespace BoardKings.Preloader
{
    public interface ILoadingTipsModel
    {
        List<LoadingTipItem> Tips { get; }
        bool IsTipsListEmpty { get; }

        void LoadTips(List<LoadingTipItem> tipsToAdd);
        string GetRandomTip();
    }
}
