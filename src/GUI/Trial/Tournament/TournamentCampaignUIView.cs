/*
 * A Unity view that does not open or close itself when asked through UIPanel. Instead it turns
 * Open and Close into signals for the mediator, which then calls ShowPage or Hide back on it. The
 * open state is simply whether the root object is active. Each page is switched explicitly on or
 * off, so switching pages hides the previous one. Page fields left unassigned are skipped.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Utils.GUI;
using UIPanel = BoardKings.Utils.GUI.IUIPanel;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// The tournament UI: one page at a time out of the running tournament's leaderboard, the coming tournament
    /// and the finished tournament's prize collection.
    /// </summary>
    public class TournamentCampaignUIView : View, UIPanel, IScreenUIAdjustable
    {
        [SerializeField] private GameObject _root;
        [SerializeField] private GameObject _currentPage;
        [SerializeField] private GameObject _futurePage;
        [SerializeField] private GameObject _prizeCollectPage;

        public readonly Signal<TournamentCampaignViewType> OpenRequestedSignal = new Signal<TournamentCampaignViewType>();
        public readonly Signal<TournamentCampaignViewType> CloseRequestedSignal = new Signal<TournamentCampaignViewType>();

        public bool IsOpen
        {
            get { return Root.activeSelf; }
        }

        public void Open(object context)
        {
            // A context that isn't a TournamentCampaignViewType, null included, falls back to
            // Current. For example, Open(TournamentCampaignViewType.Future) shows the future page,
            // while Open(null) shows the Current page.
            OpenRequestedSignal.Dispatch(context is TournamentCampaignViewType ? (TournamentCampaignViewType)context : TournamentCampaignViewType.Current);
        }

        public void Close(object context)
        {
            // Uses the same fallback as Open. The mediator does not use the type when closing.
            CloseRequestedSignal.Dispatch(context is TournamentCampaignViewType ? (TournamentCampaignViewType)context : TournamentCampaignViewType.Current);
        }

        public void ShowPage(TournamentCampaignViewType viewType)
        {
            // Activates the root first. Each page is then set on or off, and a view type matching
            // none of the checks leaves every page hidden.
            Root.SetActive(true);
            SetActive(_currentPage, viewType == TournamentCampaignViewType.Current);
            SetActive(_futurePage, viewType == TournamentCampaignViewType.Future);
            // Completed and PrizeCollect share the prize collection page.
            SetActive(_prizeCollectPage, viewType == TournamentCampaignViewType.PrizeCollect || viewType == TournamentCampaignViewType.Completed);
        }

        public void Hide()
        {
            Root.SetActive(false);
        }

        /// <summary>
        /// Always dispatches Current, which the close path does not read.
        /// </summary>
        public void OnCloseClicked()
        {
            CloseRequestedSignal.Dispatch(TournamentCampaignViewType.Current);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Only a RectTransform can be padded, so on a plain Transform the adjustment is
            // skipped.
            var rectTransform = transform as RectTransform;
            if (rectTransform != null)
            {
                // Changes only the top edge (offsetMax.y) and keeps the right edge offset. For
                // example, a TopPadding of -40 puts the top edge 40 units below its anchor.
                rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, canvasScreenManager.TopPadding);
            }
        }

        private static void SetActive(GameObject page, bool isActive)
        {
            if (page != null)
            {
                page.SetActive(isActive);
            }
        }

        /// <summary>
        /// Unity's overloaded null check also treats a destroyed root as missing. In either case
        /// IsOpen, ShowPage and Hide act on this component's own GameObject.
        /// </summary>
        private GameObject Root
        {
            get { return _root != null ? _root : gameObject; }
        }
    }
}
