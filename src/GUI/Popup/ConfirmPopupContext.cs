/*
 * Popup context holding a single bool promise, created fresh for each instance, through which the
 * popup's outcome is delivered.
 */
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.GUI.Popup
{
	public class ConfirmPopupContext
	{
    	public IPromise<bool> ConfirmPromise = new Promise<bool>();
	}
}
