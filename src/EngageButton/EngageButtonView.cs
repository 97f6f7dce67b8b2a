/*
 * Renders the engage button and turns pointer input into press and release events. Each visual
 * type maps to a serialized preset that colours the fill images, and to animator triggers and the
 * rollDice bool. A multiplier setting drives the Multiplier bool, the label and a power level for
 * the FX controller, looked up in a table built in Initialize. A press is taken on pointer down
 * and released in Update on a later frame, after pointer up or RequestRelease asks for it. The
 * view also passes energy bar, rolls info and Amanda bar calls through for the mediator.
 */
using System;
using System.Collections.Generic;

using BoardKings.GUI.MainPanel;
using BoardKings.Logs;
using BoardKings.MultiplierEffects;
using BoardKings.Player;
using BoardKings.Player.Profile;
using Utils.GUI;
using BoardKings.Multipliers;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using MideRel.Logs;

using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.EngageButton
{
	public class EngageButtonView : View, IPointerUpHandler, IPointerDownHandler
	{
		private const string MULTIPLIER_FORMAT = "x{0}";
		private const string NO_STATE_ERROR = "No visual-state configured for visual-type {0}";

		/// <summary>
		/// Every DiceFxPowerType value, read once; GetPowerBySetting scans them as integers to pick
		/// a power level.
		/// </summary>
		private static readonly Array PowerArray = Enum.GetValues(typeof(DiceFxPowerType));
		private static readonly int RollHash = Animator.StringToHash("rollDice");
		private static readonly int HideHash = Animator.StringToHash("hideButton");
		private static readonly int ImmediateHash = Animator.StringToHash("Immediately");
		private static readonly int RegularModeHash = Animator.StringToHash("regularSpins");
		private static readonly int FreeModeHash = Animator.StringToHash("freeSpins");
		private static readonly int MultiplierHash = Animator.StringToHash("Multiplier");

		private static readonly int EngageEnterStateHash = Animator.StringToHash("BTN_Enter");
		private static readonly int EngageEnterFreeHash = Animator.StringToHash("BTN_Enter_Free");
		private static readonly int EngageExitHash = Animator.StringToHash("BTN_Exit");

		public event Action OnPress;
		public event Action OnRelease;
		/// <summary>
		/// Available state of the engage button.
		/// </summary>
		[Tooltip("List of available visual button state presets")]
		[SerializeField]
		private EngageButtonVisualState[] _visualButtonStates;

		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private Image _highlightImage;

		[SerializeField]
		private Color _normalColor;

		[SerializeField]
		private Color _pressedColor;

		[SerializeField]
		private GameObject _visualsContainer;

		[Tooltip("The display bar beneath the button")]
		[SerializeField]
		private EnergyBarView _energyBar;

		/// <summary>
		/// Configuration images for the fill, rings and outline colors.
		/// </summary>
		[SerializeField]
		private Image[] _colorImages;

		[SerializeField]
		private AmandaBar _amandaBar;

		[SerializeField]
		private Text _multiplierLabel;

		[SerializeField] 
		private FxButtonController _engageButtonFx;

		[SerializeField]
		private SO_MultipliersFxData _multipliersFxData;

		[SerializeField]
		private RollsInfoView _rollsInfoView;


		/// <summary>
		/// Filled in Initialize from the FX data asset, keeping the first entry per power type.
		/// </summary>
		private readonly Dictionary<DiceFxPowerType, BtnFxParametersPerPower> _fxDictionary = new Dictionary<DiceFxPowerType, BtnFxParametersPerPower>();
		/// <summary>
		/// Frame of the last accepted press; Update compares against it so a release never lands in
		/// the same frame as its press.
		/// </summary>
		private int _pressFrame;
		/// <summary>
		/// Set by pointer up or RequestRelease, and cleared on the next press or once Update
		/// applies the release.
		/// </summary>
		private bool _releaseRequested;
		/// <summary>
		/// Starts at the default value of EngageButtonVisualType; SetVisualState returns early when
		/// asked for the type stored here.
		/// </summary>
		private EngageButtonVisualType _currentVisualType;

		private Action _abortTransitionCallback;
		private IBKLoggingService _logginService;
		private MultiplierSetting _currentSettings;
		private ICanvasScreenManager _canvasScreenManager;

		protected override void Awake()
		{
			base.Awake();
			_highlightImage.color = _normalColor;
			// Colours the fill images for the starting visual type before any state change.
			ApplyVisualStateImmediate(_currentVisualType);
			ChargedButtonClicked = new Signal();
		}

		public void Initialize(IBKLoggingService logginService, ICanvasScreenManager canvasScreenManager)
		{
			_logginService = logginService;
			_canvasScreenManager = canvasScreenManager;

			_fxDictionary.Clear();

			// add all power types
			foreach (var param in _multipliersFxData.FxBtnParams)
			{
				// Duplicate power types in the asset are skipped after the first.
				if (!_fxDictionary.ContainsKey(param.PowType))
				{
					_fxDictionary.Add(param.PowType, param);
				}
			}

			// The FX start at the None power with the asset's start parameters, if a None entry
			// holds a value.
			BtnFxParametersPerPower startPower = GetPowerByType(DiceFxPowerType.None);

			if (startPower != null)
			{
				_engageButtonFx.SetPower(startPower, _multipliersFxData.StartParams);
			}

			ConnectEffectsToAnimationState();
		}

		/// <summary>
		/// Assign this property to true to accept input.
		/// </summary>
		public bool IsInteractable { get; set; }

		/// <summary>
		/// Turns visibility of the gameobjects of the button. This can be used to show or hide the button.
		/// </summary>
		public bool IsVisible
		{
			// Reads the container's active flag; the setter toggles the container along with the
			// bar and rolls info.
			get { return _visualsContainer.activeSelf; } 
			set
			{
				_visualsContainer.SafeSetActive(value);
				_energyBar.gameObject.SafeSetActive(value);
				_rollsInfoView.gameObject.SafeSetActive(value);
			}
		}

		/// <summary>
		/// Sets the button visual state into states described under <see cref="EngageButtonVisualType"/>.
		/// </summary>
		/// <param name="state">The type of state we want to set.</param>
		/// <param name="immediately">Skip animations and transition to state immediately.</param>
		public void SetVisualState(EngageButtonVisualType state, bool immediately = false)
		{
			// A request for the type already shown is ignored, so triggers fire only on an actual
			// change.
			if (state == _currentVisualType)
			{
				return;
			}

			_currentVisualType = state;
			ApplyVisualStateImmediate(state);

			// Clears the mode, hide and immediate triggers so a trigger left unconsumed by an
			// earlier change doesn't fire together with the new one.
			ResetTriggers();

			if (immediately)
			{
				// Immediately is set together with the mode trigger below, so the animator can
				// take the state without its usual transition.
				_animator.SetTrigger(ImmediateHash);
			}

			switch (state)
			{
				case EngageButtonVisualType.OwnBoard:
					_animator.SetTrigger(RegularModeHash);
					SetIdleState();
					break;
				case EngageButtonVisualType.MingleBoard:
					_animator.SetTrigger(FreeModeHash);
					SetIdleState();
					break;
				case EngageButtonVisualType.Hidden:
					_animator.SetTrigger(HideHash);
					SetIdleState();
					break;
				// Roll only raises rollDice; the other handled cases lower it through
				// SetIdleState.
				case EngageButtonVisualType.Roll:
					_animator.SetBool(RollHash, true);
					break;
				case EngageButtonVisualType.Idle:
					SetIdleState();
					break;
			}
		}

		public void SetMultiplierState(MultiplierSetting setting)
		{
			// A null setting changes nothing, so _currentSettings keeps the last valid one.
			if (setting == null)
			{
				return;
			}
			
			_currentSettings = setting;

			// The Multiplier bool is true only above x1: x1 gives false, x2 gives true with the
			// label "x2".
			_animator.SetBool(MultiplierHash, setting.Multiplier > 1);
			
			_multiplierLabel.text = string.Format(MULTIPLIER_FORMAT, setting.Multiplier.ToString());

			SetEngageButtonPower(setting);
		}

		public Signal ChargedButtonClicked { get; private set; }

		/// <summary>
		/// Returns true if the button has been pressed.
		/// </summary>
		public bool IsPressed { get; private set; }

		private void ConnectEffectsToAnimationState()
		{
			_animator.GetBehaviour<EngagedAnimatorRootState>().ExitSignal.AddListener(
				delegate(Animator unused1, AnimatorStateInfo animationState, int unused3)
				{
					// The FX show once either enter animation is left and hide as soon as the exit
					// animation starts.
					if (animationState.shortNameHash == EngageEnterStateHash
						|| animationState.shortNameHash == EngageEnterFreeHash)
					{
						_engageButtonFx.Show();
					}
				});
			
			_animator.GetBehaviour<EngagedAnimatorRootState>().EnterSignal.AddListener(
				delegate(Animator unused1, AnimatorStateInfo animationState, int unused3)
				{
					if (animationState.shortNameHash == EngageExitHash)
					{
						_engageButtonFx.Hide();
					}
				});
		}

		private void SetEngageButtonPower(MultiplierSetting multiplierSetting)
		{
			BtnFxParametersPerPower btnFxParametersPerPower = GetPowerBySetting(multiplierSetting);

			Color color;
			ColorUtility.TryParseHtmlString(multiplierSetting.Color, out color);

			btnFxParametersPerPower.Wave.StartColor = color;
			
			_engageButtonFx.Show();
			_engageButtonFx.SetPower(btnFxParametersPerPower, _multipliersFxData.StartParams);
		}

		private BtnFxParametersPerPower GetPowerBySetting(MultiplierSetting multiplierSetting)
		{
			int multiplier = multiplierSetting.Multiplier;
			
			// x1 maps straight to None. Otherwise the largest enum value not above the multiplier
			// is chosen. For example, if the values were 0, 2, 5 and 10, a x7 multiplier would
			// pick 5.
			if (multiplier == 1)
			{
				return GetPowerByType(DiceFxPowerType.None);
			}

			int resultPower = 0;

			foreach (int power in PowerArray)
			{
				if (power <= multiplier && power > resultPower)
				{
					resultPower = power;
				}
			}

			// A chosen value with no table entry falls back to None in GetPowerByType.
			return GetPowerByType((DiceFxPowerType) resultPower);
		}

		private BtnFxParametersPerPower GetPowerByType(DiceFxPowerType type)
		{
			if (!_fxDictionary.ContainsKey(type))
			{
				return _fxDictionary[DiceFxPowerType.None];
			}

			return _fxDictionary[type];
		}

		public void PlayPressEffect()
		{
			// The press effect plays only when the last setting was above x1.
			if (_currentSettings == null || _currentSettings.Multiplier <= 1)
			{
				return;
			}
			
			_engageButtonFx.OnPress();
		}

		private void ResetTriggers()
		{
			_animator.ResetTrigger(RegularModeHash);
			_animator.ResetTrigger(FreeModeHash);
			_animator.ResetTrigger(HideHash);
			_animator.ResetTrigger(ImmediateHash);
		}

		private void SetIdleState()
		{
			_animator.SetBool(RollHash, false);
		}

		public void SetBarData(EngageButtonBarData barData)
		{
			_energyBar.SetData(barData);
		}

		public void UpdateAmandaBarData(MinglePlayer player, IProfilePictureProvider pictureProvider)
		{
			_amandaBar.SetData(player, pictureProvider);
		}

		public void OpenAmandaBar()
		{
			_amandaBar.AdjustUIToScreenSize(_canvasScreenManager);
			_amandaBar.Open();
		}

		public void CloseAmandaBar()
		{
			_amandaBar.Close();
		}

		public bool IsBarVisible
		{
			get { return _energyBar.IsVisible; }
			set { _energyBar.IsVisible = value; }
		}

		public bool IsRollsInfoVisible
		{
			get { return _rollsInfoView.IsVisible; }
			set { _rollsInfoView.IsVisible = value; }
		}

		/// <summary>
		/// Is triggered by Unity's EventSystem class. Used to react to even-system which detects the touch input.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			// A second pointer down while already held, or any press while not interactable, is
			// ignored.
			if (IsPressed || !IsInteractable)
			{
				return;
			}

			OnPress.SafeInvoke();
			// A new press clears any earlier release request and records the frame, so a pointer
			// up in this same frame waits for the next Update.
			_releaseRequested = false;
			_pressFrame = Time.frameCount;
			IsPressed = true;

			_highlightImage.color = _pressedColor;
		}
		
		/// <summary>
		/// Is triggered by Unity's EventSystem class. Used to react to even-system which detects the touch input.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			RequestRelease();
		}

		public void RequestRelease()
		{
			_releaseRequested = true;
		}

		public void PressedChargeButton()
		{
			ChargedButtonClicked.Dispatch();
		}

		private void SetMainColor(Color color)
		{
			foreach (Image image in _colorImages)
			{
				image.color = color;
			}
		}

		private void Update()
		{
			// The release happens only when requested, while pressed, and on a frame after the
			// press. A down and up both in frame 100 release in frame 101.
			if (ShouldReleaseButton)
			{
				OnRelease.SafeInvoke();
				IsPressed = false;
				_releaseRequested = false;
				_highlightImage.color = _normalColor;
			}
		}

		private void ApplyVisualStateImmediate(EngageButtonVisualType visualType)
		{
			var state = GetVisualStateForVisualType(visualType);

			// A preset marked disabled leaves the fill colours untouched.
			if (!state.Enabled)
			{
				return;
			}

			Color fillColor = state.FillColor;
			SetMainColor(fillColor);
		}

		private EngageButtonVisualState GetVisualStateForVisualType(EngageButtonVisualType visualType)
		{
			foreach (var state in _visualButtonStates)
			{
				if (visualType == state.VisualType)
				{
					return state;
				}
			}

			// A visual type with no preset logs an error and falls back to the first preset.
			_logginService.Log(string.Format(NO_STATE_ERROR, visualType), LogLevelType.Error);
			return _visualButtonStates[0];
		}

		private bool ShouldReleaseButton
		{
			get { return _releaseRequested && IsPressed && DidNotPressThisFrame; }
		}

		private bool DidNotPressThisFrame
		{
			get { return Time.frameCount != _pressFrame; }
		}
	}
}
