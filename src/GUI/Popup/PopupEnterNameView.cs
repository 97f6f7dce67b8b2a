/*
 * Raises OnSelect whenever Selected is called, letting the name mediator react to the input being
 * selected.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupEnterNameView : PopupView
    {
        public event Action OnSelect;

        public void Selected()
        {
            OnSelect.SafeInvoke();
        }
    }
}
