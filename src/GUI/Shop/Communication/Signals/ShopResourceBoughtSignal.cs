/*
 * Reports a bought resource to listeners. The context gives its resource type, the amount to show
 * and a world position.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class ShopResourceBoughtSignalContext{
        public ResourceType Type { get; set; }
        public long ResourceVisualAmount { get; set; }
        public Vector3 WorldPosition { get; set; }
    }

    public class ShopResourceBoughtSignal : Signal<ShopResourceBoughtSignalContext> {}
}
