/*
 * Where theme assets come from: an asset bundle or Unity Resources.
 */
namespace BoardKings.Themes
{
	public enum ThemeAssetsSourceType
	{
		AssetBundle,
		Resources
	}
}
