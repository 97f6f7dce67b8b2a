/*
 * A displayer that hides or shows the main player and gives its transform.
 */
using UnityEngine;
using BoardKings.Game.DisplayManager;


namespace BoardKings.Player
{
	public interface IMainPlayerDisplayer : IDisplayer
	{
		void Hide ();
		void Show ();
        Transform GetPlayerTransform();
    }
}
