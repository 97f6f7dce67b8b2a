/*
 * Runs the welcome popup in which a new player picks a display name. While the popup is open, a
 * coroutine types the player's current name into the placeholder one character at a time. A
 * delayed promise accepts that default name if the input field has not been selected a few seconds
 * after the typing ends. Selecting the field hides the placeholder and the dash, and switches the
 * go button from accepting the default name to checking the typed one. An accepted name is stored
 * in the tutorial state and the popup closes; a name that is too short or contains forbidden words
 * shows a warning instead.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MideRel.Extensions;

using BoardKings.Game;
using BoardKings.GameSettings;
using BoardKings.Game.Session;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Player;
using BoardKings.Tutorial;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupEnterNameMediator : BasePopupMediator
    {
        private const string GO_BUTTON_NAME = "goButton";
        private const string INPUT_TEXT_NAME = "inputText";
        private const string INPUT_FIELD_NAME = "input";
        private const string DASH_NAME = "dash";
        private const string INPUT_PLACEHOLDER_TEXT_NAME = "inputPlaceholder";
        private const string WARNING_MESSAGE_NAME = "warningMessage";
        private const int MINIMUM_CHARACTERS_IN_NAME = 3;
        private const float DELAY_BEFORE_SHOW_NAME = 1f;
        private const float DELAY_UNTIL_NEXT_CHAR = 0.1f;
        private const int DELAY_UNTIL_TIME_OUT = 6;

        /// <summary>
        /// Built once from the tutorial state's name pattern and used to check each typed
        /// character.
        /// </summary>
        private Regex _inputCharacterRegexp;
        /// <summary>
        /// Becomes true when the input field is selected or when the go button accepts the default
        /// name; while it is true, the timeout does not accept the name.
        /// </summary>
        private bool _wasSelcted;

        #region Dependencies
        [Inject]
        public IGameSettingsModel GameSettingsModel { get; set; }

        [Inject]
        public PopupEnterNameView MedaitedPopupEnterNameView { get; private set; }

        [Inject]
        public ITutorialModel TutorialModel { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        #endregion

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.Welcome;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MedaitedPopupEnterNameView;
            }
        }

        protected override void OnInitialize()
        {
            _inputCharacterRegexp = new Regex(TutorialModel.TutorialState.NameRegex);
            PopupConfig popupConfig = new PopupConfig();

            popupConfig.SetOnClick(GO_BUTTON_NAME, OnGoButtonClicked);
            // Only the added character is checked; the current text and the index are ignored.
            popupConfig.AddValidateInput(INPUT_FIELD_NAME, (input, charIndex, addedChar) => InputValidate(addedChar));
            popupConfig.SetVisible(WARNING_MESSAGE_NAME, false);
            MedaitedPopupEnterNameView.OnSelect += OnSelect;

            popupConfig.ApplyToPopup(MedaitedPopupEnterNameView);
            StartCoroutine(ShowPlayerDefaultName());
            // Timeout = initial wait + one step per character + grace period; e.g. a 7-character
            // name gives 1 + 0.1 × 7 + 6 = 7.7 seconds.
            float delay = DELAY_BEFORE_SHOW_NAME + DELAY_UNTIL_NEXT_CHAR * PlayerModel.Name.Length;
            DelayedDispatcher.DelayedPromise(delay + DELAY_UNTIL_TIME_OUT).Then(() => OnTimeOut());
        }

        /// <summary>
        /// Reveals the default name in the placeholder: after 1 second, one more character is added
        /// every 0.1 seconds until the whole name shows, and the config is reapplied at each step.
        /// </summary>
        private IEnumerator ShowPlayerDefaultName()
        {
            string currentName = string.Empty;
            PopupConfig popupConfig = new PopupConfig();
            yield return new WaitForSeconds(DELAY_BEFORE_SHOW_NAME);

            while (currentName.Length < PlayerModel.Name.Length)
            {
                yield return new WaitForSeconds(DELAY_UNTIL_NEXT_CHAR);
                currentName += PlayerModel.Name[currentName.Length];
                popupConfig.SetText(INPUT_PLACEHOLDER_TEXT_NAME, currentName);
                popupConfig.ApplyToPopup(MedaitedPopupEnterNameView); 
            }
        }

        private void OnTimeOut()
        {
            if (!_wasSelcted)
            {
                OnEnteredGoodName(PlayerModel.Name);
            }
        }

        private void OnSelect()
        {
            _wasSelcted = true;
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetVisible(DASH_NAME, false);
            popupConfig.SetVisible(INPUT_PLACEHOLDER_TEXT_NAME, false); 
            popupConfig.ApplyToPopup(MedaitedPopupEnterNameView);
        }

        private void OnGoButtonClicked()
        {
            // With no selection, the go button takes the default name; setting the flag afterwards
            // keeps the later timeout from calling OnEnteredGoodName a second time.
            if (!_wasSelcted)
            {
                OnEnteredGoodName(PlayerModel.Name);
                _wasSelcted = true;
                return;
            }

            string inputName = GetInputText();
            CheckBadWords(inputName);
        }

        private string GetInputText()
        {
            PopupConfig popupConfig = new PopupConfig();
            return popupConfig.GetText(INPUT_TEXT_NAME, MedaitedPopupEnterNameView);
        }

        private void SetInputText(string text)
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetText(INPUT_TEXT_NAME, text);
            popupConfig.ApplyToPopup(MedaitedPopupEnterNameView);
        }

        private void CheckBadWords(string inputName)
        {
            // The forbidden words string is used as a regex pattern wrapped in groups and searched
            // anywhere in the lower-cased name, so a match inside a longer word also counts.
            Regex regex = new Regex("((" + TutorialModel.TutorialState.ForbiddenWords + "))");
            Match m = regex.Match(inputName.ToLower());
            // The length check uses the trimmed name, e.g. "  ab " counts as 2 and shows the
            // warning, while an accepted name is stored with its spaces.
            if (inputName.Trim().Length < MINIMUM_CHARACTERS_IN_NAME  || m.Success)
            {
                ShowWarningMessage(true);
            }
            else
            {
                OnEnteredGoodName(inputName);
            }
        }

        private void ShowWarningMessage(bool show)
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetVisible(WARNING_MESSAGE_NAME, show);
            popupConfig.ApplyToPopup(MedaitedPopupEnterNameView);
        }

        /// <summary>
        /// Both the timeout and the go button end here; the name is written to the tutorial state
        /// before the view closes.
        /// </summary>
        private void OnEnteredGoodName(string name)
        {
            TutorialModel.TutorialState.ChosenPlayerName = name;
            MedaitedPopupEnterNameView.Close();
        }

        private char InputValidate(char charToValidate)
        {
            // The returned char is what the InputField inserts in place of the typed character.
            return TextInputUtils.IsValidCharacter(charToValidate, _inputCharacterRegexp);
        }
    }
}
