using System.Collections.Generic;
using UnityEngine;
using BoardKings.MultiplierEffects;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace BoardKings.FX
{
    public class DiceFxManager : MonoBehaviour
    {
        public SO_MultipliersFxData SO_Data;

        public DiceFxPowerType PowerType;
        public List<DiceFxParametersPerPower> FxParameters = new List<DiceFxParametersPerPower>();
        public List<BtnFxParametersPerPower> FxBtnParams = new List<BtnFxParametersPerPower>();
        public List<CardFxParametersPerPower> FxCardParams = new List<CardFxParametersPerPower>();

        [ContextMenu("RESET BTN")]
        public void RESET_BTN_PARAMS()
        {
            foreach (var item in FxBtnParams)
            {
                item.Reset();
            }
        }

        [ContextMenu("RESET CARD")]
        public void RESET_CARDS_PARAMS()
        {
            foreach (var item in FxCardParams)
            {
                item.Reset();
            }
        }

    }
}
