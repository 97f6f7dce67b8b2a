using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Base of every popup view: shown and closed by the popup manager, carries the context of the
    /// current request and finds its named elements for PopupConfig. Close callbacks run once.
    /// </summary>
    public class PopupView : View
    {
        public readonly Signal BackClickedSignal = new Signal();
        public readonly Signal ButtonClickedSignal = new Signal();
        public readonly Signal<PopupView> OnShow = new Signal<PopupView>();

        [SerializeField] private bool _backForExit = true;

        private readonly List<Action> _onCloseActions = new List<Action>();
        private List<PopupElementView> _elements;

        private bool _isQueued;
        private bool _isShowing;

        public object Context { get; set; }
        public string TriggerName { get; set; }
        public bool BackForExit { get { return _backForExit; } }

        /// <summary>
        /// A queued popup waits hidden until the popup manager shows it.
        /// </summary>
        public bool IsQueued
        {
            get { return _isQueued; }
            set
            {
                _isQueued = value;
                if (value)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void ShowPopup()
        {
            IsQueued = false;
            _isShowing = true;
            if (gameObject.activeSelf)
            {
                PopupShown();
                return;
            }
            // Activation enables the mediator, which calls PopupShown.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Ignored until the popup manager shows the popup, so a prefab enabled on creation does not
        /// report a show before its context is set.
        /// </summary>
        public void PopupShown()
        {
            if (!_isShowing)
            {
                return;
            }
            OnShown();
            OnShow.Dispatch(this);
        }

        public virtual void Close()
        {
            _isShowing = false;
            gameObject.SetActive(false);
            OnClosed();

            List<Action> onCloseActions = new List<Action>(_onCloseActions);
            _onCloseActions.Clear();
            foreach (Action onClose in onCloseActions)
            {
                onClose();
            }
        }

        public void RegisterOnClose(Action onClose)
        {
            _onCloseActions.Add(onClose);
        }

        public void PressedBack()
        {
            BackClickedSignal.Dispatch();
        }

        public void OnPopupButtonClicked()
        {
            ButtonClickedSignal.Dispatch();
        }

        protected virtual void OnShown()
        {
        }

        protected virtual void OnClosed()
        {
        }

        public IEnumerable<PopupElementView> GetElements()
        {
            if (_elements == null)
            {
                ForceCacheElements();
            }
            return _elements;
        }

        public PopupElementView GetElement(string elementName)
        {
            foreach (PopupElementView element in GetElements())
            {
                if (element.ElementName == elementName)
                {
                    return element;
                }
            }
            return null;
        }

        protected void ForceCacheElements()
        {
            _elements = new List<PopupElementView>(GetComponentsInChildren<PopupElementView>(true));
        }

        protected void RemoveElement(string elementName)
        {
            if (_elements != null)
            {
                _elements.RemoveAll(element => element.ElementName == elementName);
            }
        }

        /// <summary>
        /// Drops elements whose objects were destroyed.
        /// </summary>
        protected void CleanUpElements()
        {
            if (_elements != null)
            {
                _elements.RemoveAll(element => element == null);
            }
        }
    }
}
