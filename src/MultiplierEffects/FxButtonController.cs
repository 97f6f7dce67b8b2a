/*
 * Configures the four particle systems of a button effect from per-power settings, and holds the
 * serializable per-power parameter sets for button and card effects. SetPower combines the shared
 * base start values with each system's multipliers, and disables any system whose settings are
 * inactive. Show and Hide toggle the effect holder, while OnPress passes the press on to
 * FxButtonPress.
 */
using UnityEngine;

namespace BoardKings.MultiplierEffects
{
    public class FxButtonController : MonoBehaviour
    {
        public GameObject FxHolder;
        public ParticleSystem Large_O;
        public ParticleSystem Large_X;
        public ParticleSystem Micro;
        public ParticleSystem Wave;

        public FxButtonPress FxPress;

        /// <summary>
        /// Each system takes its own base speed and size from the shared start values, along with
        /// its own parameter block of the same name.
        /// </summary>
        public void SetPower(BtnFxParametersPerPower fxParameters, StartParticalsParams startValues)
        {
            SetParticalsParams(Large_O, fxParameters.Large_O, startValues.sSpeedMax_OX, startValues.sSizeMax_OX);
            SetParticalsParams(Large_X, fxParameters.Large_X, startValues.sSpeedMax_X, startValues.sSizeMax_X);
            SetParticalsParams(Micro, fxParameters.Micro, startValues.sSpeedMax_M, startValues.sSizeMax_M);
            SetParticalsParams(Wave, fxParameters.Wave, startValues.sSpeedMax_W, startValues.sSizeMax_W);
        }

        public void Show()
        {
            FxHolder.SetActive(true);
        }

        public void Hide()
        {
            FxHolder.SetActive(false);
        }

        public void OnPress()
        {
            FxPress.OnPress();
        }

        void SetParticalsParams(ParticleSystem particals, ParticalsBaseValues parameters, float startSpeed, float startSize)
        {
            // An inactive block turns the system's object off and returns early, so its other
            // properties keep whatever they were set to before.
            if(!parameters.IsActive)
            {
                particals.gameObject.SetActive(false);
                return;
            }
            particals.gameObject.SetActive(true);
            particals.startColor = parameters.StartColor;
            // The base value is multiplied by the block's multiplier; for example, Micro with base
            // speed 12 and multiplier 0.5 starts at 6.
            particals.startSpeed = startSpeed * parameters.SpeedMultiplier;
            particals.startSize = startSize * parameters.SizeMultiplier;

            // Scale is uniform on all three axes.
            particals.transform.localScale = Vector3.one * parameters.Scale;
            
            var emission = particals.emission;
            emission.rate = parameters.EmissionRate;
        }
    }

    [System.Serializable]
    public class BtnFxParametersPerPower
    {
        public string Name;
        public DiceFxPowerType PowType;

        public BtnFxParametersPerPower(DiceFxPowerType powType)
        {
            Name = powType.ToString();
            PowType = powType;
        }

        public ParticalsBaseValues Large_O = new ParticalsBaseValues();
        public ParticalsBaseValues Large_X = new ParticalsBaseValues();
        public ParticalsBaseValues Micro = new ParticalsBaseValues();
        public ParticalsBaseValues Wave = new ParticalsBaseValues();

        /// <summary>
        /// Replaces each block with a new default block, which is active, white, and has every
        /// multiplier and the scale at 1.
        /// </summary>
        public void Reset()
        {
            Large_O = new ParticalsBaseValues();
            Large_X = new ParticalsBaseValues();
            Micro = new ParticalsBaseValues();
            Wave = new ParticalsBaseValues();
        }
    }

    /// <summary>
    /// Settings for one particle system; the defaults leave the base values unchanged.
    /// </summary>
    [System.Serializable]
    public class ParticalsBaseValues
    {
        public bool IsActive = true;

        public Color StartColor = Color.white;
        public float EmissionRate = 1f;
        public float SizeMultiplier = 1f;
        public float SpeedMultiplier = 1f;
        public float Scale = 1f;
    }

    [System.Serializable]
    public class CardFxParametersPerPower
    {
        public string Name;
        public DiceFxPowerType PowType;

        public CardFxParametersPerPower(DiceFxPowerType powType)
        {
            Name = powType.ToString();
            PowType = powType;
        }

        public Color BgColor = Color.white;

        public ParticalsBaseValues Large_O = new ParticalsBaseValues();
        public ParticalsBaseValues Large_X = new ParticalsBaseValues();

        public void Reset()
        {
            Large_O = new ParticalsBaseValues();
            Large_X = new ParticalsBaseValues();
        }
    }
}
