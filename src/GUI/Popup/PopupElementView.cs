/*
 * Attaches to one element of a popup so that code can drive it by name; ElementName falls back to
 * the GameObject's name when no explicit name is serialized. The sprite renderer, text, input
 * field, button and animator on the same GameObject are looked up once, on the first call that
 * needs them, and reused afterwards. Clicks arriving through Unity's event system run every
 * callback added with AddOnClick.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupElementView : 
        strange.extensions.mediation.impl.View, 
        IPointerClickHandler
    {
        [SerializeField]
        private string _elementName;
        private UnityEngine.UI.Text _text;        
        private Animator _animator;
        private InputField _inputText;
        private SpriteRenderer _spriteRend;
        private Button _button;
        /// <summary>
        /// Guards the one-time GetComponent lookups; they are never repeated, so components added
        /// to the GameObject afterwards are not picked up.
        /// </summary>
        private bool _isCached;
        /// <summary>
        /// Callbacks are only enqueued and never dequeued, so each one runs on every click, in the
        /// order it was added.
        /// </summary>
        private Queue<Action> _onClickCallbackQueue = new Queue<Action>();

        public string ElementName
        {
            get
            {
                return (string.IsNullOrEmpty(_elementName)) ? name : _elementName;
            }
            set
            {
                _elementName = value;
            }
        }

        public void OnPointerClick(PointerEventData e)
        {
            foreach (Action callback in _onClickCallbackQueue)
            {
                callback();
            }
        }

        /// <summary>
        /// A field is null when the GameObject lacks that component, so calling a setter whose
        /// component is absent throws.
        /// </summary>
        private void CacheComponentsIfNeeded()
        {
            if (_isCached)
            {
                return;
            }

            _spriteRend = GetComponent<SpriteRenderer>();
            _text = GetComponent<Text>();
            _inputText = GetComponent<InputField>();
            _button = GetComponent<Button>();
            _animator = GetComponent<Animator>();

            _isCached = true;
        }

        public void SetInteractable(bool isInteractable)
        {
            CacheComponentsIfNeeded();

            // Disables this component itself as well as the Button's interactivity.
            this.enabled = isInteractable;
            _button.interactable = isInteractable;
        }

        public void SetSprite(Sprite sprite)
        {
            CacheComponentsIfNeeded();

            _spriteRend.sprite = sprite;
        }

        public void SetColor(Color color)
        {
            CacheComponentsIfNeeded();

            _spriteRend.color = color;
        }

        public void SetText(string text)
        {
            CacheComponentsIfNeeded();

            _text.text = text;
        }

        public void SetInputText(string text)
        {
            CacheComponentsIfNeeded();

            _inputText.text = text;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public string GetText()
        {
            CacheComponentsIfNeeded();

            return _text.text;
        }

        public Animator GetAnimator()
        {
            CacheComponentsIfNeeded();
            return _animator;
        }

        public void AddOnClick(Action onClick)
        {
            CacheComponentsIfNeeded();

            _onClickCallbackQueue.Enqueue(onClick);
        }

        public void TextInputEditEnd(Action onEditEnd)
        {
            CacheComponentsIfNeeded();
            // Wraps the callback so that the edited string passed by onEndEdit is dropped.
            _inputText.onEndEdit.AddListener((UnityEngine.Events.UnityAction<string>)((string a) => onEditEnd()));
        }

        public void AddValidateInput(InputField.OnValidateInput onValidateInput)
        {
            CacheComponentsIfNeeded();
            _inputText.onValidateInput += onValidateInput;
        }

        public void SetVisible(bool value)
        {
            CacheComponentsIfNeeded();
            // Toggles the whole GameObject, so a hidden element also stops receiving clicks.
            this.gameObject.SetActive(value);
        }
    }
}
