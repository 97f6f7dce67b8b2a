/*
 * StrangeIoC signal pairing a RequestGoToBoardData with its successful ServerResponseGoToBoard.
 */
using BoardKings.Mingleboard.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Mingleboard.Signals {
	public class ResponseGoToBoardSuccessSignal : Signal<RequestGoToBoardData, ServerResponseGoToBoard> { }
}
