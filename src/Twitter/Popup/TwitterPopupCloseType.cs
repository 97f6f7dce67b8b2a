/*
 * How the share popup was closed: dismissed, or by tweeting.
 */
namespace BoardKings.Twitter.Popup
{
	public enum TwitterPopupCloseType
	{
		Dismiss,
		Tweet
	}
}
