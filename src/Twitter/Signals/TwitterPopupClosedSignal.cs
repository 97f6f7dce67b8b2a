/*
 * Signal carrying how the Twitter popup closed; the mediator sends Dismiss or Tweet.
 */
using BoardKings.Twitter.Popup;
using strange.extensions.signal.impl;

namespace BoardKings.Twitter.Signals {
	public class TwitterPopupClosedSignal : Signal<TwitterPopupCloseType> { }
}
