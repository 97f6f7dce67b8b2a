/*
 * Builds the travel-target panel and turns clicks in it into travel requests. When
 * SelectAttackTargetSignal delivers travel data, SetupPanel takes the random target and revenge
 * list from it, copies and sorts the friends from the friends service, copies friend scores onto
 * matching revenge players, drops the random target from the friends, pops one suggested friend,
 * and pushes all of it into the view. Clicks come back through TrainUIPlayerButtonClickedSignal
 * and become a RequestGoToBoardSignal dispatch, a Facebook connect or an invite share. _autoShowUI
 * gates both SetupPanel and the ShowTrainUISignal subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.Session;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils.StrangeIOC;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BK.FriendConnector;
using MideRel.Extensions;
using Utils.GUI;

namespace BoardKings.GUI.TrainPanel
{
public class TrainUIPanelMediator : BaseMediator<TrainUIPanelView>, ITrainPanelDisplayer
{
	[Inject] 
	public IFriendsManagementService FriendsManagementService { get; private set; }
	
	[Inject] 
	public IDisplayManager DisplayManager { get; private set; }
	
	[Inject]
	public IProfilePictureProvider ProfilePictureProvider { get; private set; }

	[Inject]
	public IBKFacebookService BKFacebookService { get; private set; }

	[Inject] 
	public ILoginSettingsModel LoginSettingsModel { get; private set; }

	[Inject] 
	public ILoginSettingsModel loginSettings { get; private set; }
	
	[Inject] 
	public ITimerRunner TimerRunner { get; private set; }
	
	[Inject] 
	public IServerTimeTranslator ServerTimeTranslator { get; private set; }

	[Inject] 
	public SelectAttackTargetSignal SelectAttackTargetSignal { get; set; }
	
	[Inject] 
	public ShowTrainUISignal ShowTrainUISignal { get; set; }
	
	[Inject] 
	public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }
	
	[Inject] 
	public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }
	
	[Inject]
	public IShareGameService ShareGameService { get; set; }
	
	[Inject]
	public ISessionModel SessionModel { get; set; }
	
	[Inject]
	public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
	
	[Inject]
	public ICanvasScreenManager CanvasScreenManager { get; private set; }
	
	[Inject]
	public RequestGoToBoardSignal RequestGoToBoardSignal { get; set; }
	
	[Inject]
	public ISFXManager SFXManager { get; set; }

	/// <summary>
	/// Kept in the order the travel data delivered it, not sorted, because the revenge click
	/// handler sends a player's position in this list as RevengeIndex.
	/// </summary>
	private List<BasePlayer> _revengeList;
	private List<BasePlayer> _friendsList;
	private BasePlayer _randomPlayer;
	/// <summary>
	/// True while ShowTrainUI is subscribed to ShowTrainUISignal; OnRegister and
	/// ChangeAutoShowState keep the flag and the subscription in step.
	/// </summary>
	private bool _autoShowUI = false;

	[PostConstruct]
	public void Initialize()
	{
		MediatedView.Initialize(ProfilePictureProvider, FriendsManagementService, TrainUIPlayerButtonClickedSignal, 
			TimerRunner, ServerTimeTranslator, loginSettings, CanvasScreenManager);
		// Registers this mediator with the display manager under the ITrainPanelDisplayer
		// interface.
		DisplayManager.RegisterDisplayer<ITrainPanelDisplayer>(this);

		MediatedView.ToggleFriendRevenge += OnToggleFriendRevenge;
	}

	public override void OnRegister()
	{
		base.OnRegister();
		SelectAttackTargetSignal.AddListener(SetupPanel);
		TrainUIPlayerButtonClickedSignal.AddListener(OnBasePlayerButtonClicked);
		ShowTrainUISignal.AddListener(ShowTrainUI);
		_autoShowUI = true;
	}

	public override void OnRemove()
	{
		MediatedView.ToggleFriendRevenge -= OnToggleFriendRevenge;
		SelectAttackTargetSignal.RemoveListener(SetupPanel);
		TrainUIPlayerButtonClickedSignal.RemoveListener(OnBasePlayerButtonClicked);
		ShowTrainUISignal.RemoveListener(ShowTrainUI);
		_autoShowUI = false;
		base.OnRemove();
	}
	
	public void OnToggleFriendRevenge()
	{
		SFXManager.Play("TrainUIclick");
	}

	/// <summary>
	/// Returns early when the state is unchanged, so the listener is never added twice or removed
	/// when absent.
	/// </summary>
	public void ChangeAutoShowState(bool autoShow)
	{
		if (_autoShowUI == autoShow)
		{
			return;
		}
		
		if (autoShow)
		{
			ShowTrainUISignal.AddListener(ShowTrainUI);
		}
		else
		{
			ShowTrainUISignal.RemoveListener(ShowTrainUI);
		}

		_autoShowUI = autoShow;
	}

	/// <summary>
	/// Copies the friend list so that later removals leave the service's own list untouched;
	/// returns null when the service has no friends.
	/// </summary>
	private List<BasePlayer> CloneSortedFriendList()
	{
		List<BasePlayer> originalList = FriendsManagementService.Friends;
		if (originalList.IsNullOrEmpty())
		{
			return null;
		}

		var clonedList = new List<BasePlayer>(originalList);
		List<BasePlayer> sortedList = GetSortedPlayersList(clonedList);

		return sortedList;
	}
	
	private void SetupPanel(TravelToRemoteBoardData travelToRemoteBoardData)
	{
		if (!_autoShowUI)
		{
			return;
		}
		
		// The proxy has to exist before any of the view's Set and Populate calls below, because
		// they all write into it.
		MediatedView.InitializeProxy();

		_randomPlayer = travelToRemoteBoardData.RandomTarget;

		_revengeList = null;
		if (travelToRemoteBoardData.RevengeList != null)
		{
			_revengeList = travelToRemoteBoardData.RevengeList.Cast<BasePlayer>().ToList();
		}

		// The same player objects appear in this copy and in the sorted revenge list, so the score
		// sync below changes the player objects themselves.
		List<BasePlayer> friendsClone = CloneSortedFriendList();
		List<BasePlayer> revengeList = GetSortedPlayersList(_revengeList);

		SyncRevengeListFromFriendScores(revengeList, friendsClone);

		// Removes the random target from the friend copy, so the same player is not also offered
		// as a friend.
		if (!friendsClone.IsNullOrEmpty())
		{
			friendsClone.Remove(_randomPlayer);
		}

		BasePlayer suggestedPlayer = null;
		if (!friendsClone.IsNullOrEmpty())
		{
			suggestedPlayer = PopSuggestedPlayer(friendsClone);
		}

		MediatedView.SetRandomFriend(suggestedPlayer);
		MediatedView.SetRandomPlayer(_randomPlayer);
		MediatedView.PopulateFriendsList(friendsClone, BKFacebookService.IsLoggedIn);
		MediatedView.PopulateRevengeList(revengeList);
		// A friend count of one leaves the list empty after the suggestion is popped, so the panel
		// counts a suggestion as having friends.
		MediatedView.SetFriendsPanel(BKFacebookService.IsLoggedIn, !friendsClone.IsNullOrEmpty() || suggestedPlayer != null);
	}

	/// <summary>
	/// Sort keys, highest first: online with a bonus reward, then online, then bonus reward, then
	/// score. For example, A online with score 900, B offline with a bonus and score 50, and C
	/// online with a bonus and score 10 sort as C, A, B. Returns null for a null or empty source.
	/// </summary>
	private List<BasePlayer> GetSortedPlayersList(ICollection<BasePlayer> source)
	{
		if (source.IsNullOrEmpty())
		{
			return null;
		}

		return source
			.OrderByDescending(player => player.IsOnline && player.IsBonusReward)
			.ThenByDescending(player => player.IsOnline)
			.ThenByDescending(player => player.IsBonusReward)
			.ThenByDescending(player => player.Score)
			.ToList();
	}

	private void ShowTrainUI()
	{
		SFXManager.Play("TrainUIOpen");
		MediatedView.ShowPanel();
	}

	/// <summary>
	/// Gives each revenge player the score of the friend with the same PublicPlayerId. If two
	/// friends share an id, the later one wins. Revenge players with no id are skipped.
	/// </summary>
	private void SyncRevengeListFromFriendScores(List<BasePlayer> revengeList, List<BasePlayer> friendList)
	{
		if (revengeList.IsNullOrEmpty() || friendList.IsNullOrEmpty())
		{
			return;
		}

		var friendDict = new Dictionary<string, BasePlayer>();
		foreach (BasePlayer friend in friendList)
		{
			friendDict[friend.PublicPlayerId] = friend;
		}

		foreach (BasePlayer revengePlayer in revengeList)
		{
			if (revengePlayer.PublicPlayerId == null)
			{
				continue;
			}

			bool found = friendDict.TryGetValue(revengePlayer.PublicPlayerId, out BasePlayer friendPlayer);
			if (found)
			{
				revengePlayer.Score = friendPlayer.Score;
			}
		}
	}

	private void OnBasePlayerButtonClicked(TrainPlayerClickData data)
	{
		if (data == null)
		{
			return;
		}

		SFXManager.Play("TrainUIclick");

		if (data.ItemType != TrainListItemType.Player)
		{
			HandleNonPlayerClick(data.ItemType);
			return;
		}

		if (data.Player == null)
		{
			return;
		}

		// This switch runs only for player rows; Facebook and Invite rows were handled and
		// returned above.
		switch (data.TravelType)
		{
			case TravelType.Random:
				RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData
				{
					// Only set this here so when we travel normally we will travel to random even when the current random was the user who is revenging
					TravelToType = TravelType.Random
				});
				break;
			case TravelType.Revenge:
				// Compares by reference against the unsorted revenge list to find the index the
				// board request expects. Every matching position dispatches its own request.
				for (int i = 0; i < _revengeList.Count; i++)
				{
					if (_revengeList[i] == data.Player)
					{
						RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData
						{
							TravelToType = TravelType.Revenge,
							RevengeIndex = (byte) i
						});
					}
				}
				break;
			case TravelType.Friend:
				RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData
				{
					TravelToType = TravelType.Friend,
					FriendFBID = data.Player.FacebookId,
					FriendPublicPlayerId = data.Player.PublicPlayerId,
					IsSuggested = data.IsSuggested
				});
				break;
		}

		// The panel is hidden after every player click, including a travel type that matches no
		// case.
		MediatedView.HidePanel();
	}

	private void HandleNonPlayerClick(TrainListItemType itemType)
	{
		switch (itemType)
		{
			case TrainListItemType.Facebook:
				ConnectToFacebookSignal.Dispatch();
				break;
			case TrainListItemType.Invite:
				// Invite data comes from the last login response held in the session model.
				InviteMetaData inviteMetaData = SessionModel.LastLoginResponse.InviteMetaData;
				SendInviteClickedAnalyticEvent(inviteMetaData.ShareURL);
				ShareGameService.ShareGame(inviteMetaData);
				break;
		}
	}

	private void SendInviteClickedAnalyticEvent(string shareURL)
	{
		var analyticsEvent =
			new BKAnalyticsEventInviteFriendClicked(shareURL,
				BKAnalyticsEventInviteFriendClicked.TriggeredByType.Travel);
		BKAnalyticsManager.SendSessionEvent(analyticsEvent);
	}

	/// <summary>
	/// Picks a friend in narrowing steps. It keeps friends at or above MinSuggestedFriendScore,
	/// then prefers those who are online, and among them those with a bonus reward. With no online
	/// friend it prefers a bonus friend instead. Each step narrows only when it leaves someone.
	/// Example: threshold 100 with A (150, online), B (200, online, bonus) and C (50, online,
	/// bonus) keeps A and B, then B. If no friend passes the threshold, any friend is picked at
	/// random. The chosen friend is removed from friendList so it is not listed twice.
	/// </summary>
	private BasePlayer PopSuggestedPlayer(List<BasePlayer> friendList)
	{
		if (friendList == null || friendList.Count == 0)
		{
			return null;
		}

		int minScoreThreshold = LoginSettingsModel.LoginSettings.MinSuggestedFriendScore;

		// 最小スコア以上でフィルタリング
		List<BasePlayer> filteredPlayers = friendList.FindAll(player => player.Score >= minScoreThreshold);

		// オンラインプレイヤーを優先
		List<BasePlayer> onlineSet = filteredPlayers.Where(player => player.IsOnline).ToList();
		if (onlineSet.Count > 0)
		{
			filteredPlayers = onlineSet;

			// 報酬プレイヤーを優先
			List<BasePlayer> onlineRewardSet = filteredPlayers.Where(player => player.IsBonusReward).ToList();
			if (onlineRewardSet.Count > 0)
			{
				filteredPlayers = onlineRewardSet;
			}
		}
		else
		{
			// オンラインプレイヤーがいない場合、報酬プレイヤーを優先
			List<BasePlayer> rewardSet = filteredPlayers.Where(player => player.IsBonusReward).ToList();
			if (rewardSet.Count > 0)
			{
				filteredPlayers = rewardSet;
			}
		}

		// プレイヤーを選ぶ
		BasePlayer basePlayer;
		if (filteredPlayers.Count > 0)
		{
			basePlayer = filteredPlayers.GetRandom();
		}
		else
		{
			basePlayer = friendList.GetRandom(); // フォールバック
		}

		// リストからプレイヤーを削除
		friendList.Remove(basePlayer);

		return basePlayer;
	}
}
}
