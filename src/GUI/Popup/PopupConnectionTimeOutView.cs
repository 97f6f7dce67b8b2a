/*
 * View type for the connection time-out popup; it adds nothing to PopupView.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Animator = UnityEngine.Animator;

using Object = UnityEngine.Object;
using InvalidOperationException = System.InvalidOperationException;

namespace BoardKings.GUI.Popup
{
    public class PopupConnectionTimeOutView : PopupView
    {
    }
}
