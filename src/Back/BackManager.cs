using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Back {

	/// <summary>
	/// Get a register by key for a back press action
	/// Structure will help us clean remainders of past actions
	/// Generic by design but there is an expectation to make an action, track, or other provided inside
	/// Note that the structure enables us to register more than one action for one key
	/// 
	/// Note that only one action is activated at a time, and easier way to regiseter for Back and not worry about removing
	/// </summary>
	public interface IBackManager {

		/// <summary>
		/// once defaults to true. Pass false for an action that should stay registered after it
		/// runs.
		/// </summary>
		void RegisterBack(object key, Action backAction, bool once = true);

		/// <summary>
		/// Only the key is taken, so every action under that key is affected and a single one
		/// cannot be picked out.
		/// </summary>
		void UnregisterBack(object key);
	}

	/// <summary>
	/// Back manager takes care of all back-key scenarios through the application. 
	/// Elements may register for back action from different contexts - screen changes, elements show-hide controls etc. 
	/// It handles the back button process and performs the most recently registered active back action. 
	/// Elements may specify whether their registration is removed after the first back action.
	/// </summary>
	public class BackManager : IBackManager {

		#region Static part 

		class BackRegistrationData {

			public Action BackAction;
			public object Key;
			public bool Once;
		}

		#endregion

		bool _defaultReady;

		readonly List<BackRegistrationData> _backList = new List<BackRegistrationData>();



		#region Constructor

		[Inject]
		public ApplicationBackSignal ApplicationBackSignal { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; set; }

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		#endregion

		#region Signal callbacks

		[PostConstruct]
		public void PostConstruct() {
			ApplicationBackSignal.AddListener(HandleBackEvent);
			LoadingService.ProgressComplete += ReadyToPopExit;

			// The manager registers itself first with once set to false, so it stays at the bottom
			// of the list and only runs when no other handler answers.
			RegisterBack(this, OnDefaultBack, false);
		}

		#endregion

		#region IBackManager implementation

		/// <summary>
		/// Registers specific element for "back action" callback.
		/// When <paramref name="once"/> is set, the registration is removed as soon as its back action is performed.
		/// </summary>
		/// <param name="key">Key object.</param>
		/// <param name="backAction">Back action.</param>
		/// <param name="once">Whether the registration is removed after the first back action.</param>
		public void RegisterBack(object key, Action backAction, bool once = true) {

			// Null keys and keys already present are ignored, so registering twice keeps the first
			// action and its position.
			if(key == null || _backList.Find(reg => reg.Key == key) != null) {
				return;
			}

			_backList.Add(new BackRegistrationData {
				BackAction = backAction,
				Key = key,
				Once = once
			});
		}

		/// <summary>
		/// Only the first match is removed; unknown keys are ignored.
		/// </summary>
		public void UnregisterBack(object key) {

			for(int i = 0; i < _backList.Count; i++) {

				if(_backList[i].Key == key) {
					_backList.RemoveAt(i);
					break;
				}
			}
		}

		#endregion

		#region Events handling

		void HandleBackEvent() {

			// The list is walked from the end so the most recent registration wins, and removing
			// at i does not shift entries still to be visited.
			int backIndex = _backList.Count;

			for(int i = backIndex - 1; i >= 0; i--) {

				BackRegistrationData backRegistration = _backList[i];

				if(backRegistration == null || backRegistration.Key == null) {
					_backList.RemoveAt(i);
				}
				else {
					MonoBehaviour gObject = backRegistration.Key as MonoBehaviour;

					// A MonoBehaviour key that is destroyed, inactive or disabled is dropped and the search
					// goes on to older entries.
					if((backRegistration.Key is MonoBehaviour) && (gObject == null || !gObject.isActiveAndEnabled)) {
						_backList.RemoveAt(i);

					}
					else {
						Action onBack = backRegistration.BackAction;
						// The entry is removed before the action runs, so an action that registers
						// again is not removed by its own call.
						if(backRegistration.Once) {
							_backList.RemoveAt(i);
						}
						onBack.SafeInvoke();
						// Only one back action runs per press.
						return;
					}
				}
			}
		}

		#endregion

		#region Private interface

		void ReadyToPopExit() {
			_defaultReady = true;
		}

		void OnDefaultBack() {
			// Until loading reports completion, back presses with no other handler do nothing.
			if(!_defaultReady) { return; }
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.Exit, null, PopupPriorityType.Critical));
		}

		#endregion
	}
}
