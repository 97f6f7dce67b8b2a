/*
 * Copies particle settings between five multiplier buttons and the shared effects asset, in both
 * directions. SetBtnsParamsToManager samples each button's particle systems into per-power records
 * and replaces the asset's button list; speed and size are stored as fractions of the asset's
 * start maxima. ReadFromManagerBtnsParams goes the other way: it finds each power's record and
 * hands it, with the start parameters, to the matching button.
 */
using System.Collections.Generic;
using UnityEngine;
using BoardKings.MultiplierEffects;

namespace BoardKings.FX
{
    public class FxButtonHelper : MonoBehaviour
    {
        public SO_MultipliersFxData SO_FxData;
        public FxButtonController None, X2, X3, X5, X10;

        public void SetBtnsParamsToManager()
        {
            SO_FxData.FxBtnParams = ReadDataFromBtns();
        }

        public void ReadFromManagerBtnsParams()
        {
            SetFxDataButton();
        }


        private List<BtnFxParametersPerPower> ReadDataFromBtns()
        {
            // Builds a fresh list in the fixed order None, X2, X3, X5, X10, so the asset's earlier
            // entries are dropped rather than merged.
            return new List<BtnFxParametersPerPower>() {
               ReadParams(DiceFxPowerType.None, None),
               ReadParams(DiceFxPowerType.X2, X2),
               ReadParams(DiceFxPowerType.X3, X3),
               ReadParams(DiceFxPowerType.X5, X5),
               ReadParams(DiceFxPowerType.X10, X10),
            };
        }

        BtnFxParametersPerPower ReadParams(DiceFxPowerType type, FxButtonController fxBtn)
        {
            var data = new BtnFxParametersPerPower(type);
            data.Large_O = ReadParams(fxBtn.Large_O, SO_FxData.StartParams.sSpeedMax_OX, SO_FxData.StartParams.sSizeMax_OX);
            data.Large_X = ReadParams(fxBtn.Large_X, SO_FxData.StartParams.sSpeedMax_X, SO_FxData.StartParams.sSizeMax_X);
            data.Micro = ReadParams(fxBtn.Micro, SO_FxData.StartParams.sSpeedMax_M, SO_FxData.StartParams.sSizeMax_M);
            data.Wave = ReadParams(fxBtn.Wave, SO_FxData.StartParams.sSpeedMax_W, SO_FxData.StartParams.sSizeMax_W);

            return data;
        }
        ParticalsBaseValues ReadParams(ParticleSystem particals,float sSpeedMax,float sSizeMax)
        {
            ParticalsBaseValues data = new ParticalsBaseValues();
            data.IsActive = particals.gameObject.activeSelf;
            data.StartColor = particals.startColor;
            // A zero maximum stores 0 instead of dividing; otherwise a start speed of 5 against a
            // maximum of 10 stores 0.5.
            data.SpeedMultiplier = sSpeedMax != 0? particals.startSpeed / sSpeedMax : 0;
            data.SizeMultiplier = particals.startSize / sSizeMax;
            // Only the x scale is kept, so the stored scale is a single uniform value.
            data.Scale = particals.transform.localScale.x;
            var emission = particals.emission;
            data.EmissionRate = emission.rate.constantMax;
            return data;
        }
        void SetFxDataButton()
        {
            // List.Find returns the first record of that power, or null when the asset has none.
            None.SetPower(SO_FxData.FxBtnParams.Find(x => x.PowType == DiceFxPowerType.None), SO_FxData.StartParams);
            X2.SetPower(SO_FxData.FxBtnParams.Find(x => x.PowType == DiceFxPowerType.X2), SO_FxData.StartParams);
            X3.SetPower(SO_FxData.FxBtnParams.Find(x => x.PowType == DiceFxPowerType.X3), SO_FxData.StartParams);
            X5.SetPower(SO_FxData.FxBtnParams.Find(x => x.PowType == DiceFxPowerType.X5), SO_FxData.StartParams);
            X10.SetPower(SO_FxData.FxBtnParams.Find(x => x.PowType == DiceFxPowerType.X10), SO_FxData.StartParams);
        }
    }
}
