/*
 * Signal carrying the server's start-party response when a party begins.
 */
using BoardKings.PartyMode.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.PartyMode.Signals
{
	public class PartyStartedSignal : Signal<ServerResponseStartParty>
	{
	}
}
