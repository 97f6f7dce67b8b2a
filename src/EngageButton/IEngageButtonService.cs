/*
 * Describes the engage button's look and the signals that change its state.
 * EngageButtonVisualState is a serializable bundle of an enabled flag, a visual type and a fill
 * colour. The service exposes Strange signals to change state with two state arguments, push and
 * pop a state, and request release.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.EngageButton
{
    public enum EngageButtonVisualType
    {
        None,

        OwnBoard,
        MingleBoard,
        Hidden,

        Roll,
        Idle,
    }

    [Serializable]
    public struct EngageButtonVisualState
    {
        public bool Enabled;

        public EngageButtonVisualType VisualType;
        public UnityEngine.Color FillColor;
    }

    public interface IEngageButtonService
    {
        Signal<IEngageButtonState, IEngageButtonState> EngageButtonChangeStateSignal { get; }
        Signal<IEngageButtonState> EngageButtonPopStateSignal { get; }
        Signal<IEngageButtonState> EngageButtonPushStateSignal { get; }
        Signal EngageButtonRequestReleaseSignal { get; }
    }
}
