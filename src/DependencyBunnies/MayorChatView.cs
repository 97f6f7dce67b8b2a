/*
 * Pages through the lines set in the inspector. StartChat shows the first line and each
 * OnNextClicked moves to the next. Stepping past the last line, or starting with none, fires
 * ChatFinishedSignal instead of showing text. Setup records the speaker position and raises
 * SetUpSignal, which the mediator waits on before it starts the chat.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// The mayor's chat bubble: shows its lines one at a time, each tap moving on, and signals when the last line
    /// has been read.
    /// </summary>
    public class MayorChatView : View
    {
        [SerializeField] private Text _lineText;
        [SerializeField] private Image _portrait;
        [SerializeField] [TextArea] private string[] _lines;

        public readonly Signal ChatFinishedSignal = new Signal();
        public readonly Signal SetUpSignal = new Signal();

        private int _currentLine;

        public Vector3 SpeakerPosition { get; private set; }
        public bool IsSetUp { get; private set; }

        public void Setup(Sprite portrait, Vector3 speakerPosition)
        {
            SpeakerPosition = speakerPosition;
            // A null portrait keeps the sprite already on the image.
            if (_portrait != null && portrait != null)
            {
                _portrait.sprite = portrait;
            }
            IsSetUp = true;
            SetUpSignal.Dispatch();
        }

        public void StartChat()
        {
            _currentLine = 0;
            ShowCurrentLine();
        }

        public void OnNextClicked()
        {
            _currentLine++;
            ShowCurrentLine();
        }

        private void ShowCurrentLine()
        {
            // With three lines, indices 0 to 2 are shown and the third tap moves _currentLine to
            // 3, which ends the chat; further taps dispatch the signal again.
            if (_lines == null || _currentLine >= _lines.Length)
            {
                ChatFinishedSignal.Dispatch();
                return;
            }
            if (_lineText != null)
            {
                _lineText.text = _lines[_currentLine];
            }
        }
    }
}
