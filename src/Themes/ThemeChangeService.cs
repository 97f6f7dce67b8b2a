/*
 * Starts a theme change: it asks the loader for board skin data, hands that promise to
 * ApplyNewThemeSignal, and dispatches ThemeChangedSignal once it resolves.
 */
using RSG;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;

namespace BoardKings.Themes
{
	public class ThemeChangeService : IThemeChangeService
	{
		[Inject]
		public ThemeChangedSignal ThemeChangedSignal { get; private set; }

		[Inject]
		public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

		[Inject]
		public IThemeAssetsLoader ThemeAssetLoader { get; private set; }
		
		private Promise<IBoardSkinData> _currentPendingThemePromise;

		public void ChangeTheme(ThemeChangeData themeChangeData)
		{
			if (_currentPendingThemePromise != null)
			{
				// Rejecting an earlier request that is still pending stops its Then from firing
				// ThemeChangedSignal after a newer change has begun.
				_currentPendingThemePromise.Reject(null);
				_currentPendingThemePromise = null;
			}

			Promise<IBoardSkinData> boardSkinDataProm = ThemeAssetLoader.GetBoardSkinDataPromise(themeChangeData) as Promise<IBoardSkinData>;
			ApplyNewThemeSignal.Dispatch(boardSkinDataProm);

			_currentPendingThemePromise = boardSkinDataProm;
			boardSkinDataProm.Then(_ => {

				_currentPendingThemePromise = null;
				ThemeChangedSignal.Dispatch();
			});
		}		
	}
}
