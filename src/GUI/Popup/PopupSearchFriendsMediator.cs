/*
 * On each show, clears the code input and the result. A search trims the typed code and shows
 * either the found name with a send button or a not-found text. Sending targets the player id kept
 * from the last search that matched. That id is the only state shared between search and send, and
 * the search button stays disabled while a search is in flight.
 */
using BK.FriendConnector;
using BoardKings.FriendConnector.Communication.Responses;

namespace BoardKings.GUI.Popup
{
    /// <summary>
    /// Looks a player up by friend code and, once found, lets the player send that player a friend request.
    /// </summary>
    public class PopupSearchFriendsMediator : BaseReportingPopupMediator
    {
        private const string CODE_INPUT_NAME = "codeInput";
        private const string SEARCH_BUTTON_NAME = "searchButton";
        private const string RESULT_NAME_TEXT_NAME = "resultNameText";
        private const string SEND_REQUEST_BUTTON_NAME = "sendRequestButton";
        private const string NOT_FOUND_TEXT_NAME = "notFoundText";
        private const string CLOSE_BUTTON_NAME = "closeButton";

        [Inject]
        public PopupSearchFriendsView MediatedPopupView { get; private set; }

        [Inject]
        public IFriendsManagementService FriendsManagementService { get; private set; }

        /// <summary>
        /// Public id from the latest search. It is null before any search and whenever the last
        /// search failed or matched no one, which makes the send button do nothing.
        /// </summary>
        private string _foundPlayerId;

        protected override PopupType PopupType { get { return PopupType.SearchInGameFriends; } }

        protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

        protected override void OnInitialize()
        {
            var popupConfig = new PopupConfig();
            popupConfig.SetOnClick(SEARCH_BUTTON_NAME, OnSearchClicked);
            popupConfig.SetOnClick(SEND_REQUEST_BUTTON_NAME, OnSendRequestClicked);
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnClose);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            // Clearing the id and the result on every show keeps a player found in an earlier
            // showing from being sent a request.
            _foundPlayerId = null;
            source.GetElement(CODE_INPUT_NAME).SetInputText(string.Empty);
            ShowResult(null, false);
        }

        protected override void OnBackClicked()
        {
            OnClose();
        }

        private void OnSearchClicked()
        {
            string code = MediatedPopupView.GetElement(CODE_INPUT_NAME).GetText();
            // An empty input starts no search. A code of only spaces passes this check and is
            // searched as an empty string after Trim.
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            MediatedPopupView.GetElement(SEARCH_BUTTON_NAME).SetInteractable(false);
            FriendsManagementService.SearchPlayer(code.Trim())
                .Then((ServerResponseSearchFriend response) =>
                {
                    // A response without FriendData counts as a finished search with no match, so
                    // the not-found text appears. A failed request shows the same through the
                    // Catch, and Finally re-enables the button in both cases.
                    _foundPlayerId = response.FriendData != null ? response.FriendData.PublicPlayerId : null;
                    ShowResult(response.FriendData != null ? response.FriendData.Name : null, true);
                })
                .Catch(exception => ShowResult(null, true))
                .Finally(() => MediatedPopupView.GetElement(SEARCH_BUTTON_NAME).SetInteractable(true));
        }

        private void OnSendRequestClicked()
        {
            if (_foundPlayerId == null)
            {
                return;
            }
            // The request is sent without waiting for its outcome; the popup reports Closed and
            // closes at once.
            FriendsManagementService.SendRequest(_foundPlayerId);
            ReportClosed(PopupActionType.Closed);
            MediatedPopupView.Close();
        }

        private void OnClose()
        {
            ReportClosed(PopupActionType.Cancel);
            MediatedPopupView.Close();
        }

        private void ShowResult(string playerName, bool searched)
        {
            // searched only affects the not-found text. The call ShowResult(null, false) on show
            // hides everything, while ShowResult(null, true) after a search shows only the
            // not-found text.
            bool found = playerName != null;
            MediatedPopupView.GetElement(RESULT_NAME_TEXT_NAME).SetVisible(found);
            MediatedPopupView.GetElement(RESULT_NAME_TEXT_NAME).SetText(playerName ?? string.Empty);
            MediatedPopupView.GetElement(SEND_REQUEST_BUTTON_NAME).SetVisible(found);
            MediatedPopupView.GetElement(NOT_FOUND_TEXT_NAME).SetVisible(searched && !found);
        }
    }
}
