/*
 * Shared mediator for board views: size and border queries pass through to the concrete view, the
 * default theme is fetched once and then reapplied, and a layout change loads a layout config
 * before the view builds the board from it.
 */
using BoardKings.Themes;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Board.Services;
using UnityEngine;
using RSG;
using strange.extensions.mediation.impl;
using BoardKings.Themes.Data;

namespace BoardKings.Board
{
    public abstract class BasicBoardMediator : Mediator
    {
        private IBoardSkinData _defaultTheme;

        public abstract BasicBoardView MediatedView { get; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetLoader { get; private set; }
        [Inject]
        public ApplyingNewBoardSignal ApplyingNewBoardSignal { get; private set; }

        public Vector3 BoardSize
        {
            get
            {
                return MediatedView.BoardSize;
            }
        }

        /// <summary>
        /// Changed only through EnableDisableBoard, so an override that skips the base call leaves
        /// this flag stale.
        /// </summary>
        public bool IsInUse { get; private set; }

        public Vector3 GetBoardBorder(Vector3 direction)
        {
            return MediatedView.GetBoardBorder(direction);
        }

        public virtual void EnableDisableBoard(bool enabled)
        {
            IsInUse = enabled;
        }

        protected void InitDefaultTheme()
        {
            // Cached after the first call, so the loader is asked only once per mediator.
            if (_defaultTheme == null)
            {
                _defaultTheme = ThemeAssetLoader.GetDefaultSkin();
            }

            MediatedView.InitializeDefaultTheme(_defaultTheme);
        }

        protected IPromise<SO_LayoutConnections> ChangeLayout(string layoutId)
        {
            // If the lookup rejects, CreateBoard doesn't run; otherwise the returned promise
            // settles with the same config after the board is built.
            return LayoutProvider.GetLayout(layoutId).Then((layoutConfig) => { MediatedView.CreateBoard(layoutConfig); });
        }
    }
}
