/*
 * Distinct signal types for back panel input: click and long press carry a Vector2, a world object
 * click carries a physics RaycastHit, and the rest carry no data.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Signals
{
    public class BackPanelLongPressSignal : Signal<Vector2> {}

    public class BackPanelViewClickSignal : Signal<Vector2> {}

    public class BackPanelViewPointerDownSignal : Signal {}

    public class BackPanelViewPointerUpSignal : Signal {}

    public class BackPanelWorldObjectClickedSignal : Signal<RaycastHit> {}

    public class BackPanelWorldObjectMissedSignal : Signal {}
}
