/*
 * Stores loading tips and returns a random one, avoiding repeats until every tip has been shown.
 * The returned tips are recorded in _viewedTips. Once none are left unviewed the record is cleared
 * and selection starts again from the full list, so the tip just shown can come up again straight
 * away. An empty list logs a warning and yields an empty string.
 */
using System.Collections.Generic;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Preloader
{
    public class LoadingTipsModel : ILoadingTipsModel
    {
        private readonly HashSet<LoadingTipItem> _viewedTips = new HashSet<LoadingTipItem>();

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        public List<LoadingTipItem> Tips { get; private set; }

        public bool IsTipsListEmpty
        {
            get { return Tips.IsNullOrEmpty(); } 
        }

        public void LoadTips(List<LoadingTipItem> tipsToAdd)
        {
            // A new list is created only when IsTipsListEmpty reports true. Otherwise the new tips
            // are appended to the existing ones.
            if (IsTipsListEmpty)
            {
                Tips = new List<LoadingTipItem>();
            }
            Tips.AddRange(tipsToAdd);
        }

        public string GetRandomTip()
        {
            if (IsTipsListEmpty)
            {
                BKLoggingService.Log("Tips items list is null or empty", LogLevelType.Warn);
                return string.Empty;
            }
            
            // With a single tip it is returned directly and never added to _viewedTips.
            if (Tips.Count == 1)
            {
                return Tips[0].Tip;
            }
            
            LoadingTipItem loadingTipItem;
            if (_viewedTips.Count != 0)
            {
                var notViewedTips = Tips.FindAll(x => !_viewedTips.Contains(x));
                if (notViewedTips.Count == 0)
                {
                    _viewedTips.Clear();
                    // When every tip has been viewed, the record is reset and the whole list
                    // becomes eligible again.
                    notViewedTips = Tips;
                }

                // Random.Range with int arguments excludes the upper bound, so the index stays
                // within 0 to Count-1.
                loadingTipItem = notViewedTips[Random.Range(0, notViewedTips.Count)];
            }
            else
            {
                loadingTipItem = Tips[Random.Range(0, Tips.Count)];
            }
            
            _viewedTips.Add(loadingTipItem);
            return loadingTipItem.Tip;
        }
    }
}
