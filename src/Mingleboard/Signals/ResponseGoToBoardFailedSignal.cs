/*
 * StrangeIoC signal carrying the ServerResponseGoToBoard of a failed go-to-board response.
 */
using BoardKings.Mingleboard.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Mingleboard.Signals {
	public class ResponseGoToBoardFailedSignal : Signal<ServerResponseGoToBoard> { }
}
