/*
 * Main menu side panel: it holds serialized references to its texts, images, buttons and animator,
 * and exposes one signal per button. The public On...Click methods only dispatch the matching
 * signal, which the mediator listens to. Setter methods and properties called by the mediator
 * update the greeting, profile image, income, cop count, inventory label, button states and show
 * or hide animation.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.PopulationMoral;
using BoardKings.Utils;

namespace BoardKings.GUI.MainMenu
{
    public class MainMenuPanelView : strange.extensions.mediation.impl.View
    {
        [SerializeField]
        private GameObject _mainMenuUI;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _cops;

        [SerializeField]
        private MainMenuPanelIncomeSection _incomeSection;

        [SerializeField]
        private Image _profileImage;

        [SerializeField]
        private Text _playerNameText;

        [SerializeField]
        private Text _inventoryText;

        [SerializeField]
        private Button _questsButton;

        [SerializeField]
        private GameObject _videoButton;

        [SerializeField]
        private Button _landmarksButton;

        [SerializeField]
        private Button _inventoryButton;

        private static readonly int ShowAnimationState = Animator.StringToHash("Show");
        private static readonly int HideAnimationState = Animator.StringToHash("Hide");

        private string _playerName;
        private bool _isFacebookUser;
        private const string COPS_TEXT_FORMAT = "{0}/{1}";
        private const string HELLO_PLAYER_FORMAT = "HELLO, {0}";
        private const string COMING_SOON_TEXT = "COMING SOON";
        private const string INVENTORY_TEXT = "THEMES";
        private const float BUTTON_DISABLED_ALPHA = 0.5f;
        private const float BUTTON_ENABLED_ALPHA = 1f;
        private const int MAX_MENU_NAME_LENGHT = 10;

        /// <summary>
        /// Dispatched by OnCloseClick; the other signals below are each dispatched by one click
        /// method.
        /// </summary>
        public readonly strange.extensions.signal.impl.Signal CloseClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal QuestsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal CollectionClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal NewsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal StoreClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal LeaderboardClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal ExtraCardClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal SettingsClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal InviteClicked = new strange.extensions.signal.impl.Signal();
        public readonly strange.extensions.signal.impl.Signal LandmarksClicked = new strange.extensions.signal.impl.Signal();

        protected override void Awake()
        {
            base.Awake();

            // Makes sure the menu content is active whenever the view wakes.
            _mainMenuUI.SetActive(true);
        }

        public Sprite ProfileImage
        {
            get { return _profileImage.sprite; }
            set{ _profileImage.sprite = value;}
        }

        /// <summary>
        /// Setting the name rebuilds the greeting at once.
        /// </summary>
        public string PlayerName
        {
            get { return _playerName; }
            set
            {
                _playerName = value;
                UpdateHelloMessage();
            }
        }

        /// <summary>
        /// Stored and returned; setting it also rebuilds the greeting, though the greeting text
        /// uses only the name.
        /// </summary>
        public bool IsFacebookUser
        {
            get { return _isFacebookUser; }
            set
            {
                _isFacebookUser = value;
                UpdateHelloMessage();
            }
        }

        /// <summary>
        /// Upper-cases the name and shortens it past 10 characters: "player" becomes "HELLO,
        /// PLAYER!", while "longplayername" becomes "HELLO, LONGPLAYER...". A name of exactly 10
        /// characters still gets "!".
        /// </summary>
        private void UpdateHelloMessage()
        {
            string name = _playerName.ToUpper();

            if (name.Length > MAX_MENU_NAME_LENGHT)
            {
                name = name.Substring(0, MAX_MENU_NAME_LENGHT) + "...";
            }
            else
            {
                name += "!";
            }

            _playerNameText.text = string.Format(HELLO_PLAYER_FORMAT, name);
        }

        /// <summary>
        /// Plays the Show or Hide state on the panel's animator.
        /// </summary>
        public void AnimateVisibility(bool visible)
        {
            if (visible)
            {
                _animator.Play(ShowAnimationState);
            }
            else
            {
                _animator.Play(HideAnimationState);
            }
        }

        public void OnCloseClick()
        {
            CloseClicked.Dispatch();
        }

        public void OnQuestsClick()
        {
            QuestsClicked.Dispatch();
        }

        public void OnCollectionsClick()
        {
            CollectionClicked.Dispatch();
        }
        
        public void OnNewsClick()
        {
            NewsClicked.Dispatch();
        }

        public void OnStoreClick()
        {
            StoreClicked.Dispatch();
        }

        public void OnLeaderboardsClick()
        {
            LeaderboardClicked.Dispatch();
        }

        public void OnExtaCardClicked()
        {
            ExtraCardClicked.Dispatch();
        }

        public void OnSettingsClick()
        {
            SettingsClicked.Dispatch();
        }

        public void OnInviteClick()
        {
            InviteClicked.Dispatch();
        }

        public void OnLandmarksClicked()
        {
            LandmarksClicked.Dispatch();
        }

        public void ApplyInventoryInteractivity(bool isInteractive)
        {
            ApplyButtonInteractivity(_inventoryButton, isInteractive);
        }

        public void ApplyQuestsInteractivity(bool isInteractive)
        {
            ApplyButtonInteractivity(_questsButton, isInteractive);
        }

        public void ApplyLandmarksInteractivity(bool isInteractive)
        {
            ApplyButtonInteractivity(_landmarksButton, isInteractive);
        }

        /// <summary>
        /// Forwards all three values to the income section, which draws them.
        /// </summary>
        public void DisplayTileIncome(float incomePercentage, long totalIncome, PopulationMoralType moral)
        {
            _incomeSection.Initialize(incomePercentage, totalIncome, moral);
        }

        public void DisplayCopsCount(int activeCops, int maxCops)
        {
            // Writes the count as active over maximum, e.g. 3 and 5 give "3/5".
            _cops.text = string.Format(COPS_TEXT_FORMAT, activeCops, maxCops);
        }

        public void HideVideoButton()
        {
            _videoButton.SetActive(false);
        }

        public void DisplayInventoryText(bool isOpen)
        {
            // Shows "THEMES" when inventory is open, otherwise "COMING SOON".
            _inventoryText.text = isOpen ? INVENTORY_TEXT : COMING_SOON_TEXT;
        }

        /// <summary>
        /// Besides toggling the button, dims it to half alpha when disabled, but only if it has a
        /// CanvasGroup.
        /// </summary>
        private void ApplyButtonInteractivity(Button button, bool isInteractable)
        {
            button.interactable = isInteractable;

            CanvasGroup canvasGroup = button.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = isInteractable ? BUTTON_ENABLED_ALPHA : BUTTON_DISABLED_ALPHA;
            }
        }

    }
}
