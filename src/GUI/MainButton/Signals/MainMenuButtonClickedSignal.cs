/*
 * Signal raised on a main button click, carrying the button's active state at that moment.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.MainButton.Signals
{
	public class MainMenuButtonClickedSignal : Signal<MainMenuButtonStateType>
	{
	}
}
