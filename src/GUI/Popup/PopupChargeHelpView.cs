/*
 * Supplies its two page animation state hashes to BasePopupHelpView, which does the rest of the
 * help popup's work.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = System.Random;
using Animator = UnityEngine.Animator;

namespace BoardKings.GUI.Popup
{
    public class PopupChargeHelpView : BasePopupHelpView
    {
        /// <summary>
        /// The hashes are computed once per type and shared; the same array object is returned
        /// every time, so changing its elements would affect every instance.
        /// </summary>
        private static readonly int[] _pageAnimation = {Animator.StringToHash("Page_1"), Animator.StringToHash("Page_2")};

        protected override int[] PageAnimations
        {
            get
            {
                return _pageAnimation;
            }
        }
    }
}
