/*
 * Shows and hides the tutorial message box by toggling its root object. Text and alignment are set
 * only when the text field is assigned.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TutorialPanel
{
    /// <summary>
    /// The tutorial's message box.
    /// </summary>
    public class TutorialPanelView : View
    {
        [SerializeField] private GameObject _messageRoot;
        [SerializeField] private Text _messageText;

        public void ShowMessage(string text, TextAnchor alignment)
        {
            if (_messageText != null)
            {
                _messageText.text = text;
                _messageText.alignment = alignment;
            }
            MessageRoot.SetActive(true);
        }

        public void HideMessage()
        {
            MessageRoot.SetActive(false);
        }

        private GameObject MessageRoot
        {
            // With no root assigned, the view's own object is toggled instead.
            get { return _messageRoot != null ? _messageRoot : gameObject; }
        }
    }
}
