/*
 * Renders the roll-refill panel: the countdown tab, the energy bar size and a bonus tab showing
 * one or two active energy bonuses. SetRollsInfoType counts the three bonus flags in
 * EnergySettings and maps them to RollsViewType values. It then looks up the inspector-configured
 * icon, title and colour for each type and writes them into the single or double component set.
 * ShowTimer toggles the countdown tab and drives the bonus animator's Cycle bool with the same
 * value, but only while a bonus is active.
 */
using System;
using System.Linq;
using BoardKings.EngageButton;
using BoardKings.LoginSettings;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainPanel
{
   public class RollsInfoView : MonoBehaviour
   {
      [SerializeField]
      private RollsBonusVisualData[] _bonusSettings;
      [SerializeField]
      private Image                  _timerBackground;
      [SerializeField]
      private Animator               _bonusAnimator;
      [SerializeField]
      private Text                   _timerLabel;
      [SerializeField]
      private Text                   _rollAmountLabel;
      [SerializeField]
      private Color                  _bonuslessTimerColor;
      [SerializeField]
      private GameObject             _bonusTab;
      [SerializeField]
      private GameObject             _singleTab;
      [SerializeField]
      private GameObject             _doubleTab;
      [SerializeField]
      private GameObject             _timerTab;
      [SerializeField]
      private EnergyBarView          _energyBar;
      [SerializeField]
      private RollsBonusComponents   _singleModeComponents;
      [SerializeField]
      private RollsBonusComponents   _firstDoubleModeComponents;
      [SerializeField]
      private RollsBonusComponents   _secondDoubleModeComponents;

      private static readonly int CYCLE_HASH = Animator.StringToHash("Cycle");

      /// <summary>
      /// Set by SetRollsInfoType; ShowTimer touches the bonus animator only while it is true.
      /// </summary>
      private      bool              _isBonusActive;

      private void Awake()
      {
         // The bonus tab stays hidden until SetRollsInfoType decides what to show.
         _bonusTab.SafeSetActive(false);
      }

      /// <summary>
      /// A null energySettings counts as zero bonuses. With no bonuses, the bonus tab is
      /// hidden.
      /// </summary>
      public void SetRollsInfoType(EnergySettings energySettings)
      {
         var bonusesCount = GetActiveBonusesCount(energySettings);

         _isBonusActive = bonusesCount > 0;
         _timerBackground.enabled = _isBonusActive;
         // Labels start in the bonusless colour; a successful bonus lookup below overwrites them
         // with that bonus's colour.
         var textColor = _bonuslessTimerColor;
         _rollAmountLabel.color = textColor;
         _timerLabel.color = textColor;

         if (bonusesCount == 1)
         {
            RollsViewType type;
            GetRollsSingleBonusType(energySettings, out type);
            SetRollsSingleInfo(type);
         }
         else if (bonusesCount >= 2)
         {
            RollsViewType firstType;
            RollsViewType secondType;
            GetRollsDoubleBonusType(energySettings, out firstType, out secondType);
            SetRollsMultiInfo(firstType, secondType);
         }
         else
         {
            _bonusTab.SafeSetActive(false);
         }

         // The capacity bonus enlarges the energy bar; without it the bar goes back to normal size.
         if (energySettings != null && energySettings.SuperEnergyBaseActive)
         {
            _energyBar.SetSize(EnergyBarView.EnergyBarSizeType.SuperSize);
         }
         else
         {
            _energyBar.SetSize(EnergyBarView.EnergyBarSizeType.Normal);
         }
      }

      public bool IsVisible 
      {
         get { return gameObject.activeSelf; }
         set { gameObject.SafeSetActive(value); }
      }

      /// <summary>
      /// The bonus tab is switched on only when visual data exists for the type; with none, the
      /// single and double tabs are still switched but the bonus tab keeps its previous state.
      /// </summary>
      private void SetRollsSingleInfo(RollsViewType infoType)
      {
         if (infoType == RollsViewType.Normal)
         {
            _bonusTab.SafeSetActive(false);
            return;
         }

         _singleTab.SafeSetActive(true);
         _doubleTab.SafeSetActive(false);

         var setting = _bonusSettings.FirstOrDefault(s => s.type == infoType);
         if (setting == null)
            return;

         SetVisualDataIntoComponentSet(setting, _singleModeComponents);
         _bonusTab.SafeSetActive(true);
      }

      /// <summary>
      /// The bonus tab is switched on only when both types have visual data. The label colour ends
      /// as the second type's colour, because each SetVisualDataIntoComponentSet call overwrites
      /// it.
      /// </summary>
      private void SetRollsMultiInfo(RollsViewType type1, RollsViewType type2)
      {
         _singleTab.SafeSetActive(false);
         _doubleTab.SafeSetActive(true);

         var setting = _bonusSettings.FirstOrDefault(s => s.type == type1);
         if (setting == null)
            return;

         SetVisualDataIntoComponentSet(setting, _firstDoubleModeComponents);

         setting = _bonusSettings.FirstOrDefault(s => s.type == type2);
         if (setting == null)
            return;

         SetVisualDataIntoComponentSet(setting, _secondDoubleModeComponents);

         _bonusTab.SafeSetActive(true);
      }

      public void ShowTimer(bool show)
      {
         _timerTab.SafeSetActive(show);
         if (_isBonusActive)
         {
            _bonusAnimator.SetBool(CYCLE_HASH, show);
         }
      }

      /// <summary>
      /// DescriptionLabel may be left unassigned in a component set; Icon and Background are used
      /// directly.
      /// </summary>
      private void SetVisualDataIntoComponentSet(RollsBonusVisualData visualData, RollsBonusComponents componentSet)
      {
         componentSet.Icon.sprite = visualData.Icon;
         componentSet.Icon.SetNativeSize();
         if (componentSet.DescriptionLabel != null)
         {
            componentSet.DescriptionLabel.text = visualData.Title;
         }

         componentSet.Background.color = visualData.Color;

         var textColor = visualData.Color;
         _rollAmountLabel.color = textColor;
         _timerLabel.color = textColor;
      }

      [Serializable]
      private class RollsBonusVisualData
      {
         public RollsViewType type;
         public string Title;
         public Sprite Icon;
         public Color Color;
      }

      [Serializable]
      private class RollsBonusComponents
      {
         public Text DescriptionLabel;
         public Image Icon;
         public Image Background;
      }

      public enum RollsViewType
      {
         Normal, FasterClaims, LargerClaims, MoreCapacity
      }

      /// <summary>
      /// Null settings count as zero, and each active flag adds one, so the result is in the range
      /// 0 to 3.
      /// </summary>
      private int GetActiveBonusesCount(EnergySettings energySettings)
      {
         if (energySettings == null)
            return 0;

         var count = 0;
         if (energySettings.SuperRefillAmountActive)
            count++;
         if (energySettings.SuperRefillDurationActive)
            count++;
         if (energySettings.SuperEnergyBaseActive)
            count++;

         return count;
      }

      /// <summary>
      /// When only one bonus is expected, larger claims win over faster claims, and faster claims
      /// win over more capacity.
      /// </summary>
      private void GetRollsSingleBonusType(EnergySettings energySettings, out RollsViewType viewType)
      {
         if (energySettings.SuperRefillAmountActive)
         {
            viewType = RollsViewType.LargerClaims;
         }
         else if (energySettings.SuperRefillDurationActive)
         {
            viewType = RollsViewType.FasterClaims;
         }
         else if (energySettings.SuperEnergyBaseActive)
         {
            viewType = RollsViewType.MoreCapacity;
         }
         else
         {
            viewType = RollsViewType.Normal;
         }
      }

      /// <summary>
      /// Later checks override earlier ones. With all three flags set, the first check gives
      /// LargerClaims/FasterClaims, the second MoreCapacity/FasterClaims and the third
      /// MoreCapacity/LargerClaims, which is the result.
      /// </summary>
      private void GetRollsDoubleBonusType(EnergySettings energySettings, out RollsViewType type1, out RollsViewType type2)
      {
         type1 = type2 = RollsViewType.Normal;
         if (energySettings.SuperRefillAmountActive && energySettings.SuperRefillDurationActive)
         {
            type1 = RollsViewType.LargerClaims;
            type2 = RollsViewType.FasterClaims;
         }
         if (energySettings.SuperRefillDurationActive && energySettings.SuperEnergyBaseActive)
         {
            type1 = RollsViewType.MoreCapacity;
            type2 = RollsViewType.FasterClaims;
         }
         if (energySettings.SuperEnergyBaseActive && energySettings.SuperRefillAmountActive)
         {
            type1 = RollsViewType.MoreCapacity;
            type2 = RollsViewType.LargerClaims;
         }
      }
   }
}
