/*
 * Build targets the framework tells apart, with the editor as one of them.
 */
namespace MideRel.Utils
{
	public enum TargetPlatformType
	{
		Editor,
		Android,
		iOS,
		Amazon,
		Facebook
	}
}
