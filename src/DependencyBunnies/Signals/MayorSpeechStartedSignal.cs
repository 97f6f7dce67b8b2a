/*
 * Strange signal that passes a single Vector3 to its listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.DependencyBunnies.Signals {
    public class MayorSpeechStartedSignal : Signal<Vector3> {

    }
}
