/*
 * A signal dispatched with a UIPanelType and one untyped object argument.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.Utils.GUI
{
	public class CloseUIPanelSignal : Signal<UIPanelType, object>
	{
		
	}
}
