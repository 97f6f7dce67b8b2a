/*
 * Base mediator that links a PopupView to popup behaviour: subclasses supply the view and the
 * popup type. On register it subscribes to the view's back, show and button-click signals, and it
 * unsubscribes on remove. Each time the mediator is enabled it calls PopupShown on the view. By
 * default back closes the popup, and button clicks play a tap sound only when
 * IsAudioPlayedOnButtonClick is set.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.Audio.SFX;
using strange.extensions.injector.api;

namespace BoardKings.GUI.Popup
{
	public abstract class BasePopupMediator : Mediator
	{
		[Inject]
		public ISFXManager SfxManager { get; set; }

		protected abstract PopupType PopupType { get; }
		protected abstract PopupView MediatedBasePopupView { get; }

		protected bool IsAudioPlayedOnButtonClick { get; set; }
		
		/// <summary>
		/// Runs after injection, so OnInitialize overrides can use injected properties such as
		/// SfxManager.
		/// </summary>
		[PostConstruct]
		public void Initialize()
		{
			OnInitialize();
		}

		protected virtual void OnInitialize()
		{
			
		}

		protected virtual void OnButtonClicked()
		{
			// This is false unless a subclass sets it, so there is no click sound by default.
			if (IsAudioPlayedOnButtonClick)
			{
				SfxManager.Play("TapClick", false);
			}
		}

		protected virtual void OnPopupShown(PopupView source)
		{
		}

		public override void OnEnabled()
		{
			base.OnEnabled();
			MediatedBasePopupView.PopupShown();
		}

		public override void OnRegister()
		{
			base.OnRegister();
			this.MediatedBasePopupView.BackClickedSignal.AddListener(OnBackClicked);
			this.MediatedBasePopupView.OnShow.AddListener(OnPopupShown);
			this.MediatedBasePopupView.ButtonClickedSignal.AddListener(OnButtonClicked);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			this.MediatedBasePopupView.BackClickedSignal.RemoveListener(OnBackClicked);
			this.MediatedBasePopupView.OnShow.RemoveListener(OnPopupShown);
			this.MediatedBasePopupView.ButtonClickedSignal.RemoveListener(OnButtonClicked);
		}

		protected virtual void OnBackClicked()
		{
			this.MediatedBasePopupView.Close();
		}
	}
}
