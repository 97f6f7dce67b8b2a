/*
 * Signal whose payload bundles a Transform and a MayorChatType, so listeners receive both in one
 * object.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies.Signals
{
    public class StartMayorChatSignalContext
    {
        public Transform NewMayorTransform { get; set; }

        public MayorChatType MayorChatType { get; set; }
    }

    public class StartMayorChatSignal : Signal<StartMayorChatSignalContext>
    {
    }
}
