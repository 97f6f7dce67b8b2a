/*
 * Where a navigation request comes from: a promotion or a navigation button.
 */
namespace BoardKings.Navigation 
{
	public enum NavigationSourceType
	{
		Promotion,
		NavigationButton
	}
}
