/*
 * Holds the train panel's widget and Animator references, set in the Unity inspector. Its button
 * handlers call whatever actions the view passed to InitializeButtons. AdjustUIToScreenSize lifts
 * the container by the canvas top padding and scales the friend buttons down by the golden aspect
 * ratio.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MideRel.Extensions;
using Utils.GUI;

namespace BoardKings.GUI.TrainPanel
{
public class TrainUIProxy : MonoBehaviour, IScreenUIAdjustable
{
	public TrainBasePlayerUIView RandomPlayerView;
	public RandomFriendTrainPlayerUIView RandomFriendPlayerView;
	public BoardKings.GUI.TrainPanel.PlayerList.TrainPlayerList FriendsPlayerList;
	public BoardKings.GUI.TrainPanel.PlayerList.TrainPlayerList RevengePlayerList;
	public GameObject NoFacebookConnectionsDialog;
	public GameObject NoConnectionsDialog;
	public Animator Animator;
	
	[SerializeField]
	private RectTransform _trainUIContainerRect;
	
	[SerializeField]
	private RectTransform[] _friendsButtonsRectTransforms;
	
	private Action _showMoreAction;
	private Action _toggleMoreAction; 

	private Vector3 _friendsButtonsScale = Vector3.zero;
	
	public void InitializeButtons(Action showMoreAction, Action toggleMoreAction)
	{
		_showMoreAction = showMoreAction;
		_toggleMoreAction = toggleMoreAction;
		// The random-friend view receives the same show-more action, so it can also open the
		// expanded list.
		RandomFriendPlayerView.Initialize(showMoreAction);
	}
	
	public void ShowMoreList()
	{
		_showMoreAction.SafeInvoke();
	}
	
	public void ToggleMoreListType()	
	{
		_toggleMoreAction.SafeInvoke();
	}

	public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
	{
		// The offset is added to the current position, so each call moves the container up by
		// TopPadding again.
		_trainUIContainerRect.localPosition += canvasScreenManager.TopPadding * Vector3.up;
		
		// A zero scale means no base scale has been recorded yet. The first button's scale is
		// captured once, so later calls divide that base scale instead of compounding, and all
		// buttons get the same base.
		if (_friendsButtonsScale == Vector3.zero)
		{
			_friendsButtonsScale = _friendsButtonsRectTransforms[0].localScale;
		}
		
		// Just match width for now
		// Update: adding canvas aspect ratio correction for full screen mode
		foreach (var rect in _friendsButtonsRectTransforms)
		{
			rect.localScale = _friendsButtonsScale / canvasScreenManager.GoldenAspectRatio;
		}
	}
}
}
