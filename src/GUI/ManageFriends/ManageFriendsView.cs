/*
 * View for the manage-friends screen. Initialize hands the delegate to the scroll list, refreshes
 * it and sets it up, then switches between the list and an empty state and shows the Facebook
 * button as the delegate says. The view also moves the layout's top edge to match the screen's top
 * padding, and relays invite and search button clicks as signals for the mediator.
 */
using BoardKings.Utils;
using MideRel.UI.DynamicScrollList;
using strange.extensions.enumerator.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.ManageFriends
{
    public class ManageFriendsView: View, IScreenUIAdjustable
    {
        private const float TOP_MARGIN = 175f;
        
        [SerializeField] private ManageFriendsDynamicList _list;
        [SerializeField] private GameObject _incentivizeText;
        [SerializeField] private GameObject _emptyState;
        [SerializeField] private GameObject _loginToFBButton;
        [SerializeField] private RectTransform _verticalLayoutRect;
        
        public readonly Signal InviteClickedSignal = new Signal();
        public readonly Signal SearchClickedSignal = new Signal();

        public bool ShowIncentivizeText
        {
            get
            {
                return _incentivizeText.activeSelf;
            }
            set
            {
                _incentivizeText.SetActive(value);
            }
        }

        public void Initialize(IManageFriendsListDelegate dataProvider)
        {
            _list.Delegate = dataProvider;
            _list.ForceRefresh();
            // The list is passed as its own provider because it implements the provider interface.
            _list.Setup(_list);
            // The Facebook row does not count here: with no friends and no invites, the empty
            // state shows and the list hides even when a login row would exist.
            bool hasNothingToShow = dataProvider.FriendsCount == 0 && dataProvider.PendingInvitesCount == 0;
            
            _emptyState.SetActive(hasNothingToShow);
            _list.gameObject.SetActive(!hasNothingToShow);
            _loginToFBButton.SetActive(dataProvider.ShouldDisplayFacebookItem);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Keeps the layout's right offset and sets its top offset to TopPadding minus 175. For
            // example, a TopPadding of 50 gives -125, which moves the top edge down.
            _verticalLayoutRect.offsetMax = new Vector2(_verticalLayoutRect.offsetMax.x, canvasScreenManager.TopPadding - TOP_MARGIN);
        }

        public void InviteClicked()
        {
            InviteClickedSignal.Dispatch();
        }

        public void SearchClicked()
        {
            SearchClickedSignal.Dispatch();
        }
    }
}
