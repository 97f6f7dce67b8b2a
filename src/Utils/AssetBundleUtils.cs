/*
 * Empty class with no members and no behaviour.
 */
namespace BoardKings.Utils
{
    public class AssetBundleUtils
    {
        
	}
}
