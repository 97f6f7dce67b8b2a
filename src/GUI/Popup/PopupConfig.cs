/*
 * Builds up settings for popup elements, keyed by element name, then applies them to a view in one
 * pass. The setters only record values, and nothing touches the view until ApplyToPopup.
 * ApplyToPopup walks every element of the view and applies whatever was recorded under its name.
 * The Get methods read straight from the view instead, returning the first element whose name
 * matches, or null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;
using Animator = UnityEngine.Animator;
using BoardKings.GUI;
using BoardKings.GUI.Popup;

using BoardKings;

using RSG;


namespace BoardKings.GUI.Popup
{
    public class PopupConfig
    {
        /// <summary>
        /// Each dictionary holds one value per element name; setting a name twice keeps the last
        /// value.
        /// </summary>
        private readonly Dictionary<string, Sprite> _spriteByElementId;
        private readonly Dictionary<string, Color> _spriteColorByElementId;
        private readonly Dictionary<string, string> _textByElementId;
        private readonly Dictionary<string, string> _inputTextByElementId;
        private readonly Dictionary<string, Action> _callbackByElementId;
        private readonly Dictionary<string, bool> _visibilityByElementId;

        private readonly Dictionary<string, Action> _textInputEditEndCallbackByElementId;
        private readonly Dictionary<string, InputField.OnValidateInput> _textInputOnValidateInputCallbackByElementId;

        private readonly HashSet<string> _clickToClose;

        public PopupConfig()
        {
            _spriteByElementId = new Dictionary<string, Sprite>();
            _textByElementId = new Dictionary<string, string>();
            _inputTextByElementId = new Dictionary<string, string>();
            _spriteColorByElementId = new Dictionary<string, Color>();
            _callbackByElementId = new Dictionary<string, Action>();
            _visibilityByElementId = new Dictionary<string, bool>();

            _textInputEditEndCallbackByElementId = new Dictionary<string, Action>();
            _textInputOnValidateInputCallbackByElementId = new Dictionary<string, InputField.OnValidateInput>();

            _clickToClose = new HashSet<string>();
        }

        /// <summary>
        /// The scan is linear. With duplicate names the first element wins, and null comes back
        /// when none matches.
        /// </summary>
        public GameObject GetGameObject(string elementName, PopupView popup)
        {
            foreach (PopupElementView elementView in popup.GetElements())
            {
                if (elementView.ElementName == elementName)
                    return elementView.GetGameObject();
            }

            return null;
        }

        public void SetText(string elementName, string text)
        {
            _textByElementId[elementName] = text;
        }

        public void SetInputText(string elementName, string text)
        {
            _inputTextByElementId[elementName] = text;
        }

        public string GetText(string elementName, PopupView popup)
        {
            foreach (PopupElementView elementView in popup.GetElements())
            {
                if (elementView.ElementName == elementName)
                    return elementView.GetText();
            }

            return null;
        }

        public Animator GetAnimator(string elementName, PopupView popup)
        {
            foreach (PopupElementView elementView in popup.GetElements())
            {
                if (elementView.ElementName == elementName)
                    return elementView.GetAnimator();
            }

            return null;
        }

        public void SetSprite(string elementName, Sprite sprite)
        {
            _spriteByElementId[elementName] = sprite;
        }

        public void SetColor(string elementName, Color color)
        {
            _spriteColorByElementId[elementName] = color;
        }

        public void SetOnClick(string elementName, Action onClick)
        {
            // Replaces any earlier callback for this name, so this config attaches at most one
            // callback per element.
            _callbackByElementId[elementName] = onClick;
        }

        public void SetOnTextInputEditEnd(string elementName, Action onEditEnd)
        {
            _textInputEditEndCallbackByElementId[elementName] = onEditEnd;
        }

        public void AddValidateInput(string elementName, InputField.OnValidateInput validateInput)
        {
            _textInputOnValidateInputCallbackByElementId[elementName] = validateInput;
        }

        public void SetClickToClose(string elementName)
        {
            // A set, so repeated calls for the same name add the close only once.
            _clickToClose.Add(elementName);
        }

        public void SetVisible(string elementName, bool value)
        {
            _visibilityByElementId[elementName] = value;
        }

        private void ApplyToElement(PopupView popup, PopupElementView e)
        {
            if (_clickToClose.Contains(e.ElementName))
            {
                // Added before any other click handler from this config, so the close is attached
                // first.
                e.AddOnClick(popup.Close);
            }

            // add a common "Popup Button Clicked" action to these elements
            if (_callbackByElementId.ContainsKey(e.ElementName))
            {
                // Elements that are only click-to-close never receive OnPopupButtonClicked; it is
                // attached only alongside a callback.
                e.AddOnClick(_callbackByElementId[e.ElementName]);
                e.AddOnClick(popup.OnPopupButtonClicked);
            }

            if (_textInputEditEndCallbackByElementId.ContainsKey(e.ElementName))
            {
                e.TextInputEditEnd(_textInputEditEndCallbackByElementId[e.ElementName]);
            }

            if (_textInputOnValidateInputCallbackByElementId.ContainsKey(e.ElementName))
            {
                e.AddValidateInput(_textInputOnValidateInputCallbackByElementId[e.ElementName]);
            }
            
            if (_textByElementId.ContainsKey(e.ElementName))
            {
                e.SetText(_textByElementId[e.ElementName]);
            }

            if (_inputTextByElementId.ContainsKey(e.ElementName))
            {
                e.SetInputText(_inputTextByElementId[e.ElementName]);
            }

            if (_spriteByElementId.ContainsKey(e.ElementName))
            {
                e.SetSprite(_spriteByElementId[e.ElementName]);
            }

            if (_spriteColorByElementId.ContainsKey(e.ElementName))
            {
                e.SetColor(_spriteColorByElementId[e.ElementName]);
            }

            if (_visibilityByElementId.ContainsKey(e.ElementName))
            {
                // Visibility is applied last, after text, sprite and color have been set on the
                // element.
                e.gameObject.SetActive(_visibilityByElementId[e.ElementName]);
            }
        }

        public void ApplyToPopup(PopupView popup)
        {
            // Names that match no element are silently ignored. Elements sharing a name all
            // receive the settings, unlike the Get methods, which stop at the first match.
            foreach (PopupElementView element in popup.GetElements())
            {
                ApplyToElement(popup, element);
            }
        }
    }
}
