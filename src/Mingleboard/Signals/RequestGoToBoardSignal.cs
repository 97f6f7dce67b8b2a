/*
 * StrangeIoC signal carrying a RequestGoToBoardData for a go-to-board request.
 */
using BoardKings.Mingleboard.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Mingleboard.Signals {
	public class RequestGoToBoardSignal : Signal<RequestGoToBoardData> { }
}
