/*
 * View for the Twitter share popup; all behaviour comes from PopupView.
 */
using BoardKings.GUI.Popup;


namespace BoardKings.Twitter.Popup 
{
	public class TwitterPopupView : PopupView {}
}
