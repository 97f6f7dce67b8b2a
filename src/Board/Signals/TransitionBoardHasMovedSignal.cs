/*
 * Declares a strange signal whose listeners receive a Vector3 value.
 */
namespace BoardKings.Board.Signals
{
    using strange.extensions.promise.api;
    using strange.extensions.signal.impl;
    using UnityEngine;

    public class TransitionBoardHasMovedSignal : Signal<Vector3>
    {
    }
}
