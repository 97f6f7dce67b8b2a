/*
 * Runs a choose-one pick round. Init spawns one item per configured init point and gives each its
 * list index and the OnSelect callback. Activate plays the round: reset results, reveal the items
 * while input is locked, then wait until a pick has been answered. OnSelect sends the picked index
 * to the communicator, and its callback marks which item shows the high result.
 * PlayScenarioSequence then runs the scenario steps, dispatching named function steps to the open,
 * close, show, throw and shake helpers. Those helpers use _selectedItem and the thrown object's
 * saved parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniGames;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.LayoutGame
{
	public class MiniGameChooseOneManager : MonoBehaviour
	{
		/// <summary>
		/// Animator trigger names passed to each item's ActivateTrigger; OPEN, CLOSE, SHOW and HIDE
		/// drive the group helpers below, and SHAKE is used on the item showing the high result.
		/// </summary>
		private string TRIGGER_OPEN = "Open";
		private string TRIGGER_CLOSE = "Close";
		private string TRIGGER_SHOW = "Show";
		private string TRIGGER_HIDE = "Hide";
		private string TRIGGER_SHAKE = "Shake";

		/// <summary>
		/// Set only from the server response in OnSelect; Activate leaves it unchanged, so it holds
		/// the last answer until the next pick.
		/// </summary>
		public bool IsHighResult { get; private set; }
		
		/// <summary>
		/// Init adds items in InitPoints order, so an item's position here equals the Index it was
		/// given, which SetFakeHighItem relies on when skipping the selected item.
		/// </summary>
		public List<ChooseOneItem> Items;
		public ChooseOneItem ItemBasePrefab;

		/// <summary>
		/// Raised by the OnSelect response callback and polled once per frame by
		/// WaitTillInputSucces, which clears it before it starts waiting.
		/// </summary>
		private bool _isInputSucces;
		/// <summary>
		/// Item last picked by the player; the Open, Close and Throw helpers act on it or leave it
		/// out.
		/// </summary>
		private ChooseOneItem _selectedItem;

		MiniGameDataConnections _connections;
		ILayoutGameCommunicator _communicator;
		/// <summary>
		/// Inner object moved by ThrowSelected; its former parent is kept next so
		/// ReturnFlyObjectToBox can put it back.
		/// </summary>
		Transform flyingObject;
		Transform flyingObjectStartParent;
		ILayoutGameUIDispalyer _ui;

		/// <summary>
		/// Clean runs first so repeated Init calls don't stack spawned items. Each init point gets
		/// one item at its position and rotation, parented to this transform and given its loop
		/// index, OnSelect and the body prefab. When ItemBasePrefab is unset nothing spawns, but
		/// the references are still stored.
		/// </summary>
		public void Init (MiniGameDataConnections connections, ILayoutGameCommunicator communicator, ILayoutGameUIDispalyer uiDisplayer)
		{
			Clean ();

			_connections = connections;
			_communicator = communicator;
			_ui = uiDisplayer;
			
			if (ItemBasePrefab != null)
			{
				for (int i = 0; i < _connections.ChooseOneData.InitPoints.Count; i++)
				{
					var item = _connections.ChooseOneData.InitPoints[i];
					
					GameObject itemGo = Instantiate (ItemBasePrefab.gameObject, item.Pos.position, item.Pos.rotation, transform);
					var globeItem = itemGo.GetComponent<ChooseOneItem> ();
					globeItem.Init(i, OnSelect, connections.ChooseOneData.BodyPrefab);
					globeItem.SetResult (false);
					Items.Add (globeItem);
				}
			}
		}

		/// <summary>
		/// Drops the stored references, then destroys every spawned item and starts a fresh list;
		/// when Items.IsNullOrEmpty() holds it returns right after clearing the references.
		/// </summary>
		public void Clean ()
		{
			_connections = null;
			_communicator = null;
			_ui = null;
			
			if (Items.IsNullOrEmpty())
				return;

			
			foreach (var item in Items)
			{
				Destroy (item.gameObject);
			}

			Items = new List<ChooseOneItem> ();
		}

		/// <summary>
		/// Input stays locked while the items appear and the init scenario plays, so nothing can be
		/// picked mid-animation. After unlocking, the coroutine parks in WaitTillInputSucces until
		/// the OnSelect callback answers, then plays the selected scenario.
		/// </summary>
		public IEnumerator Activate ()
		{
			for (int i = 0; i < Items.Count; i++)
			{
				Items[i].SetResult(false);
			}

			SetItemsInputLock (true);

			yield return StartCoroutine (ShowAll ());
			yield return PlayScenarioSequence (_connections.ScenarioOnChooseOneOnInitItems);
			
			SetItemsInputLock (false);

			yield return StartCoroutine (WaitTillInputSucces ());
			yield return StartCoroutine (OnSelectPlayScenario ());
		}

		public IEnumerator OnSelectPlayScenario ()
		{
			yield return StartCoroutine (PlayScenarioSequence (_connections.ScenarioOnChooseOneSellected));
		}

		/// <summary>
		/// Locks every item at once so a second pick can't arrive while the request is pending; the
		/// chosen Index goes to the communicator, whose response decides the result.
		/// </summary>
		public void OnSelect (ChooseOneItem choosenItem)
		{
			SetItemsInputLock (true);
			_selectedItem = choosenItem;
			
			_communicator.RequestChooseOneOperationResult (choosenItem.Index, response =>
			{
				IsHighResult = response.IsHigh;
				
				if (response.IsHigh)
				{
					choosenItem.SetResult (true);
				}
				else
				{
					// On a low result a different item is revealed as the high one instead.
					SetFakeHighItem(choosenItem.Index);
				}

				// Set last, after the results are marked, so the waiting coroutine resumes only
				// once the display state is final.
				_isInputSucces = true;
			});
		}

		/// <summary>
		/// Picks one of the other items evenly: the integer Range excludes its max, giving
		/// 0..Count-2, one value per non-selected item, and index counts only those items. Example:
		/// 3 items, selected 1, so randomIndex is 0 or 1; item 0 has index 0 and item 2 has index
		/// 1, so exactly one of them is marked high.
		/// </summary>
		private void SetFakeHighItem(int selectedLowItem)
		{
			int randomIndex = UnityEngine.Random.Range(0, Items.Count - 1);
			var index = 0;
			
			for (int i = 0; i < Items.Count; i++)
			{
				if(i == selectedLowItem)
					continue;

				if (index == randomIndex)
				{
					Items[i].SetResult(true);
				}
				
				index++;
			}
		}

		private void SetItemsInputLock (bool isLocked)
		{
			foreach (var globeItem in Items)
			{
				globeItem.SetInputLock (isLocked);
			}
		}

		/// <summary>
		/// Clearing the flag first keeps an answer from an earlier round from ending the wait at
		/// once.
		/// </summary>
		public IEnumerator WaitTillInputSucces ()
		{
			_isInputSucces = false;
			while (_isInputSucces == false)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Runs actions strictly in list order, each awaited before the next starts. Animation
		/// steps go through MiniGameHelper.ActivateTrigger with the step's animator. Function steps
		/// dispatch on Name. A Name not listed here, like any other Type, is skipped without error.
		/// </summary>
		IEnumerator PlayScenarioSequence (Scenario scenario)
		{
			foreach (var item in scenario.Items)
			{
				switch (item.Type)
				{
					case ActionItemType.Animation:
						yield return StartCoroutine (MiniGameHelper.ActivateTrigger (item.Anim, item.Name, item.PlayParalel, item.Value));
						break;
			
					case ActionItemType.Function:
						switch (item.Name)
						{
							case "OpenSelected":
								yield return StartCoroutine(OpenSelected(item));
								break;
							
							case "OpenNotSelected":
								yield return StartCoroutine(OpenNotSelected());
								break;
							
							case "OpenAll":
								yield return StartCoroutine(OpenAll());
								break;
							
							case "CloseSelected":
								yield return StartCoroutine(CloseSelected());
								break;
							
							case "CloseNotSelected":
								yield return StartCoroutine(CloseNotSelected());
								break;
							
							case "CloseAll":
								yield return StartCoroutine(CloseAll());
								break;
							
							case "ShowAll":
								yield return StartCoroutine(ShowAll());
								break;
							
							case "HideAll":
								yield return StartCoroutine(HideAll());
								break;
							
							case "Shuffle":
								yield return StartCoroutine(Shuffle());
								break;
							
							case "Wait":
								yield return StartCoroutine(Wait(item));
								break;
							
							case "ThrowSelected":
								yield return StartCoroutine(ThrowSelected());
								break;
							
							case "ShakeItemWithHighResult":
								yield return StartCoroutine(ShakeItemWithHighResult());
								break;
							
							case "ReturnFlyObjectToBox":
								yield return StartCoroutine(ReturnFlyObjectToBox());
								break;
							
							case "HideUi":
								// UI toggles take effect at once and don't hold up the sequence.
								HideUi();
								break;
							
							case "ShowUi":
								ShowUi();
								break;
						}
						break;
				}
			}
			
			yield return null;
		}

		void HideUi ()
		{
			_ui.SetVisibility(false);
		}

		void ShowUi ()
		{
			_ui.SetVisibility(true);
		}

		/// <summary>
		/// Each item's trigger runs as its own coroutine that isn't awaited, so items start 0.1 s
		/// apart: 5 items finish this step in about 0.5 s even if their animations run longer.
		/// HideAll, OpenNotSelected, OpenAll, CloseNotSelected and CloseAll use the same stagger.
		/// </summary>
		IEnumerator ShowAll ()
		{
			foreach (var item in Items)
			{
				StartCoroutine (item.ActivateTrigger (TRIGGER_SHOW, false));
				yield return new WaitForSeconds (0.1f);
			}
		}

		IEnumerator HideAll ()
		{
			foreach (var item in Items)
			{
				StartCoroutine (item.ActivateTrigger (TRIGGER_HIDE, false));
				yield return new WaitForSeconds (0.1f);
			}
		}

		/// <summary>
		/// Only this step passes the action's PlayParalel and Value, so its wait can be tuned from
		/// the scenario; CloseSelected always waits for the full clip with no extra time.
		/// </summary>
		IEnumerator OpenSelected (ActionItem actionItem)
		{
			yield return StartCoroutine (_selectedItem.ActivateTrigger (TRIGGER_OPEN, actionItem.PlayParalel, actionItem.Value));
		}

		IEnumerator OpenNotSelected ()
		{
			// Copying first lets the selected item be removed without changing Items.
			List<ChooseOneItem> notSelected = new List<ChooseOneItem> (Items);
			notSelected.Remove (_selectedItem);
			foreach (var item in notSelected)
			{
				StartCoroutine(item.ActivateTrigger (TRIGGER_OPEN, false));
				yield return new WaitForSeconds (0.1f);
			}
		}

		IEnumerator OpenAll ()
		{
			foreach (var item in Items)
			{
				StartCoroutine (item.ActivateTrigger (TRIGGER_OPEN, false));
				yield return new WaitForSeconds (0.1f);
			}
		}

		IEnumerator CloseSelected ()
		{
			yield return StartCoroutine (_selectedItem.ActivateTrigger (TRIGGER_CLOSE, false));
		}

		IEnumerator CloseNotSelected ()
		{
			List<ChooseOneItem> notSelected = new List<ChooseOneItem> (Items);
			notSelected.Remove (_selectedItem);
			foreach (var item in notSelected)
			{
				StartCoroutine (item.ActivateTrigger (TRIGGER_CLOSE, false));
				yield return new WaitForSeconds (0.1f);
			}
		}

		IEnumerator CloseAll ()
		{
			foreach (var item in Items)
			{
				StartCoroutine (item.ActivateTrigger (TRIGGER_CLOSE, false));
				yield return new WaitForSeconds (0.1f);
			}
		}


		/// <summary>
		/// Yields one frame and changes nothing.
		/// </summary>
		IEnumerator Shuffle ()
		{
			yield return null;
		}

		IEnumerator Wait (ActionItem item)
		{
			yield return new WaitForSeconds (item.Value);
		}

		/// <summary>
		/// Unparenting lets the inner object move in world space apart from its box. The flight is
		/// skipped when the fly data disallows it, has no target, or the item has no inner object.
		/// </summary>
		IEnumerator ThrowSelected ()
		{
			var innerObject = _selectedItem.TryGetInnerObject ();
			flyingObject = innerObject != null ? innerObject.transform : null;
			
			MiniGameFlyData flyData = _connections.ChooseOneData.FlyData;

			if (flyData.CanFly && flyData.Target != null && flyingObject != null)
			{
				flyingObjectStartParent = flyingObject.parent;
				flyingObject.parent = null;

				Vector3 startPos = flyingObject.position;
				Quaternion startRot = flyingObject.rotation;
				Vector3 startScale = flyingObject.localScale;

				yield return StartCoroutine (ToolAnimations.EvalueteValue (flyData.Duration, progress =>
				{
					// Progress goes through the ease curve first, and every other curve is sampled
					// at that eased value so they stay in step.
					var ease = flyData.CurveProgressionEase.Evaluate (progress);
					
					var hieghtProgress = flyData.CurveHieght.Evaluate (ease);
					var rot = flyData.CurveRotation.Evaluate (ease);
					var sideRot = flyData.CurveSideRotation.Evaluate (ease);
					var scale = flyData.CurveScale.Evaluate (ease);

					// The unclamped lerp lets an ease curve overshoot start or target. The height
					// curve adds a vertical arc on top of the straight path, and the yaw and pitch
					// offsets are applied after the lerped rotation.
					flyingObject.position = Vector3.LerpUnclamped (startPos, flyData.Target.position, ease) + Vector3.up * hieghtProgress;
					flyingObject.rotation = Quaternion.LerpUnclamped (startRot, flyData.Target.rotation, ease) * Quaternion.Euler (Vector3.up * rot) * Quaternion.Euler (Vector3.right * sideRot);
					flyingObject.localScale = startScale * scale;
				}, null));
			}
		}

		/// <summary>
		/// Puts the thrown object back under its saved parent at the local origin, with identity
		/// rotation and unit scale.
		/// </summary>
		IEnumerator ReturnFlyObjectToBox ()
		{
			if (flyingObject != null)
			{
				flyingObject.localScale = Vector3.zero;
				flyingObject.parent = flyingObjectStartParent;
				flyingObject.localPosition = Vector3.zero;
				flyingObject.localRotation = Quaternion.identity;
				flyingObject.localScale = Vector3.one;
			}

			yield return null;
		}

		IEnumerator ShakeItemWithHighResult ()
		{
			// After OnSelect, the marked item is the chosen one on a high result or the substitute
			// otherwise; nothing shakes when no item is marked.
			var highResultItem = Items.Find (x => x.ResultValue);
			if (highResultItem != null)
			{
				yield return StartCoroutine(highResultItem.ActivateTrigger(TRIGGER_SHAKE, false));
			}
		}
	}
}
