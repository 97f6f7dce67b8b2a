/*
 * Shows the train panel. The real widgets live in a TrainUIProxy prefab, which is loaded from
 * Resources at _proxyLoadPath on first use and instantiated under this view. Every public method
 * forwards into that proxy's player views, lists and Animator. The mediator must first pass the
 * services in through Initialize, because each list provider is built from them. ShowMoreList and
 * ToggleMoreListType are handed to the proxy as button callbacks. The Animator is switched off
 * once the opening animation ends so the lists can scroll, and switched back on to toggle the list
 * type. _isOpen and _isFriendList follow that animation state, and ResetPanel restores both.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUI.Base;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.GUI.TrainPanel.Animations;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Timing;
using BoardKings.Utils;
using BK.FriendConnector;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Mingleboard.Data;
using BoardKings.Timing.Timer;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.TrainPanel
{
public class TrainUIPanelView : View
{
	[SerializeField]
	private TrainPlayerListItem _listItemPrefab;
	[SerializeField]
	private string _proxyLoadPath;

	/// <summary>
	/// Raised each time the list switches between friends and revenge; the mediator plays a click
	/// sound on it.
	/// </summary>
	public event Action ToggleFriendRevenge;

	private FastPool _listItemPool;
	private bool _isOpen;
	/// <summary>
	/// Starts true to match the Friends state that ResetPanel puts the animator's second layer back
	/// into.
	/// </summary>
	private bool _isFriendList = true;

	private IProfilePictureProvider _profilePictureProvider;
	private IFriendsManagementService _friendsManagementService;
	private TrainUIPlayerButtonClickedSignal _trainUIPlayerButtonClickedSignal;

	private TrainUIProxy _proxy;
	private ITimerRunner _timeRunner;
	private IServerTimeTranslator _timeTranslator;
	private LoginContext _loginContext;
	private ILoginSettingsModel _loginSettings;
	private ICanvasScreenManager _canvasScreenManager;
	
	[SerializeField]
	[Tooltip("The height / spacing between items (in a vertical list)")]
	private float _itemHeight = 30;
	
	/// <summary>
	/// The names are hashed once here, so trigger and Play calls pass ints instead of hashing a
	/// string each time.
	/// </summary>
	private static readonly int AnimationOpenTrigger = Animator.StringToHash("Open");
	private static readonly int AnimationFriendsTrigger = Animator.StringToHash("Friends");
 	private static readonly int AnimationRevengeTrigger = Animator.StringToHash("Revenge");
 	private static readonly int AnimationCloseeTrigger = Animator.StringToHash("Close");
 	
	public void Initialize(IProfilePictureProvider profilePictureProvider, IFriendsManagementService friendsManagementService, TrainUIPlayerButtonClickedSignal onPlayerClickSignal, ITimerRunner timerRunner, IServerTimeTranslator timeTranslator, ILoginSettingsModel loginSettings, ICanvasScreenManager canvasScreenManager)
	{
		_profilePictureProvider = profilePictureProvider;
		_friendsManagementService = friendsManagementService;
		_trainUIPlayerButtonClickedSignal = onPlayerClickSignal;
		_timeRunner = timerRunner;
		_timeTranslator = timeTranslator;
		_loginSettings = loginSettings;
		_canvasScreenManager = canvasScreenManager;
	}
	
	/// <summary>
	/// The _isOpen guard stops repeated presses from stacking more one-shot exit listeners and open
	/// triggers.
	/// </summary>
	public void ShowMoreList()
	{
		if (_isOpen)
		{
			return;
		}
		
		TrainUIOpenedStateMachineBehaviour exitCloseStateBehaviour = _proxy.Animator.GetBehaviour<TrainUIOpenedStateMachineBehaviour>();
		// When the opened-state behaviour signals its exit, the Animator is switched off; the
		// one-shot listener is used up by that exit.
		exitCloseStateBehaviour.ExitSignal.AddOnce((animator, state, layer) =>
		{
			ShowMoreListFinishedOpening();
		});
		
		_proxy.Animator.SetTrigger(AnimationOpenTrigger);
		_isOpen = true;
	}
	
	public void SetFriendsPanel(bool isFacebookConnected, bool hasFriends)
	{
		_proxy.FriendsPlayerList.gameObject.SetActive(hasFriends);
		// The no-friends dialog depends on Facebook: a connected user with no friends sees the
		// Facebook one, and anyone else sees the plain one.
		BoardKings.Utils.GameObjectUtils.SafeSetActive(_proxy.NoFacebookConnectionsDialog.gameObject, !hasFriends && isFacebookConnected);
		BoardKings.Utils.GameObjectUtils.SafeSetActive(_proxy.NoConnectionsDialog.gameObject, !hasFriends && !isFacebookConnected);
	}

	public void SetRandomPlayer(BasePlayer basePlayer)
	{
		_proxy.RandomPlayerView.SetupView(basePlayer, TravelType.Random, _profilePictureProvider, _friendsManagementService.IsFriend(basePlayer), false);
	}

	public void SetRandomFriend(BasePlayer basePlayer)
	{
		_proxy.RandomFriendPlayerView.SetupView(basePlayer, TravelType.Friend, _profilePictureProvider, _friendsManagementService.IsFriend(basePlayer), true);
	}

	public void ClearRandoms()
	{
		_proxy.RandomFriendPlayerView.Reset();
		_proxy.RandomPlayerView.Reset();
	}
	
	/// <summary>
	/// The Invite row, and the Facebook row when not connected, are added only after at least one
	/// friend. A null or empty list gives an empty friends list.
	/// </summary>
	public void PopulateFriendsList(List<BasePlayer> basePlayers, bool isFacebookConnected)
	{
		List<TrainListItemWrapper> wrapedPlayers = GetWrappedPlayers(basePlayers);
		if (!basePlayers.IsNullOrEmpty())
		{
			wrapedPlayers.Add(new TrainListItemWrapper(TrainListItemType.Invite));

			if (!isFacebookConnected)
			{
				wrapedPlayers.Add(new TrainListItemWrapper(TrainListItemType.Facebook));
			}
		}

		PopulateListCommon(_proxy.FriendsPlayerList, wrapedPlayers, TravelType.Friend);
	}

	public void PopulateRevengeList(List<BasePlayer> basePlayers)
	{
		List<TrainListItemWrapper> wrapedPlayers = GetWrappedPlayers(basePlayers);
		PopulateListCommon(_proxy.RevengePlayerList, wrapedPlayers, TravelType.Revenge);
	}

	private void PopulateListCommon(TrainPlayerList playerList, List<TrainListItemWrapper> basePlayers, TravelType travelType)
	{
		if (basePlayers == null)
		{
			// A null list from GetWrappedPlayers becomes empty, so the list is still set up, with
			// no items.
			basePlayers = new List<TrainListItemWrapper>();
		}
		
		// Create provider
		// - scaling by golden aspect ratio to offset it being scaled by aspect ratio
		TrainPlayerListProvider listProvider = new TrainPlayerListProvider(_listItemPrefab.gameObject, 
			travelType, basePlayers, _trainUIPlayerButtonClickedSignal, _profilePictureProvider,
			_friendsManagementService, _timeRunner, _timeTranslator, _loginSettings, _itemHeight / _canvasScreenManager.GoldenAspectRatio, _canvasScreenManager);
		
		// Initialize
		playerList.Setup(listProvider);
	}

	private List<TrainListItemWrapper> GetWrappedPlayers(List<BasePlayer> basePlayers)
	{
		if (basePlayers == null)
		{
			return null;
		}
		
		List<TrainListItemWrapper> returnList = new List<TrainListItemWrapper>();
		
		for (int i = 0; i < basePlayers.Count; i++)
		{
			returnList.Add(new TrainListItemWrapper(basePlayers[i]));
		}
		
		return returnList;
	}

	public void ToggleMoreListType()
	{
		// The Animator may have been switched off after opening, so it is switched back on before
		// the trigger is set.
		_proxy.Animator.enabled = true;	
		_isFriendList = !_isFriendList;
		_proxy.Animator.SetTrigger(_isFriendList ? AnimationFriendsTrigger : AnimationRevengeTrigger);
		ToggleFriendRevenge.SafeInvoke();
	}
	
	public void ShowPanel()
	{
		InitializeProxy();
		
		BoardKings.Utils.GameObjectUtils.SafeSetActive(_proxy.gameObject, true);
	}
	
	public void HidePanel()
	{
		ResetPanel();

		BoardKings.Utils.GameObjectUtils.SafeSetActive(_proxy.gameObject, false);
	}
	
	/// <summary>
	/// Jumps the animator to the end of the close state on layer 0 and the friends state on layer 1
	/// instead of playing those animations. This runs only while the proxy is active in the
	/// hierarchy. The flags and both lists are reset either way.
	/// </summary>
	public void ResetPanel()
	{
		ClearRandoms();

		if (_proxy.gameObject.activeInHierarchy)
		{
			_proxy.Animator.enabled = true;
			_proxy.Animator.Play(AnimationCloseeTrigger, 0, 1f);
			_proxy.Animator.Play(AnimationFriendsTrigger, 1, 1f);
		}
		
		_isOpen = false;
		_isFriendList = true;
		_proxy.FriendsPlayerList.Clear();
		_proxy.RevengePlayerList.Clear();
	}

	/// <summary>
	/// Builds the proxy once; later calls keep the existing instance, so the button wiring and
	/// screen adjustment run one time only.
	/// </summary>
	public void InitializeProxy()
	{
		if (_proxy == null)
		{
			// Load and Create prefabs instances.
			TrainUIProxy proxyPrefab = Resources.Load<TrainUIProxy>(_proxyLoadPath);
			_proxy = Instantiate(proxyPrefab, transform, false);
			
			// Forces unit scale after parenting under this view's transform.
			_proxy.transform.localScale = Vector3.one;

			// Configure Proxy
			_proxy.InitializeButtons(ShowMoreList, ToggleMoreListType);
			_proxy.AdjustUIToScreenSize(_canvasScreenManager);
		}
	}
	
	private void ShowMoreListFinishedOpening()
	{
		TurnOffAnimatorToEnableScrolling();
	}

	private void TurnOffAnimatorToEnableScrolling()
	{
		_proxy.Animator.enabled = false;
	}

	/// <summary>
	/// Return list items to their pool. This is called after the vertical layout group has been turned off but before new list items are created
	/// </summary>
	private void ReturnListItemsToPool(Transform listParent)
	{
		BasePlayerUIView[] listItems = listParent.GetComponentsInChildren<BasePlayerUIView>();
		
		for (int i = 0; i < listItems.Length; i++)
		{
		    _listItemPool.FastDestroy(listItems[i].gameObject);
		}
	}
}
}
