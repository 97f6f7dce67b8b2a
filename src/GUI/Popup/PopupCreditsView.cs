/*
 * Marker view type for the credits popup; it adds nothing to PopupView.
 */
using System;
using System.Runtime.CompilerServices;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using JetBrains.Annotations;
using Object = UnityEngine.Object;
using InvalidOperationException = System.InvalidOperationException;

namespace BoardKings.GUI.Popup
{
    public class PopupCreditsView : PopupView
    {
    }
}
