using MideRel.UI.DynamicScrollList;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Scroll list of trial leaderboard rows; on narrow screens its content is scaled down by the
    /// inverse golden aspect ratio.
    /// </summary>
    public class TournamentLeaderboardDynamicList : BaseDynamicScrollList<TournamentLeaderboardItem>, IScreenUIAdjustable
    {
        [SerializeField]
        private RectTransform _scaledContent;

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            if (_scaledContent == null)
            {
                return;
            }

            var scale = 1f / canvasScreenManager.GoldenAspectRatio;
            _scaledContent.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
