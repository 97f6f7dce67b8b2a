/*
 * Defines the data asset for multiplier effects and the serializable settings it holds. The asset
 * holds one set of shared particle base values, plus per-power lists for dice, button and card
 * effects. The dice settings group trail, particle trail, contact, contact shock and camera shake
 * data. The asset can be created from the Data/Fx Multiplier Data menu.
 */
using System.Collections.Generic;
using UnityEngine;
using BoardKings.GameCamera;
using BoardKings.MultiplierEffects;

[CreateAssetMenu(fileName = "", menuName = "Data/Fx Multiplier Data", order = 1)]
public class SO_MultipliersFxData : ScriptableObject
{
    /// <summary>
    /// Base speeds and sizes that SetPower multiplies by each system's per-power multipliers.
    /// </summary>
    public StartParticalsParams StartParams;
    public List<DiceFxParametersPerPower> FxDiceParameters = new List<DiceFxParametersPerPower>();
    public List<BtnFxParametersPerPower> FxBtnParams = new List<BtnFxParametersPerPower>();
    public List<CardFxParametersPerPower> FxCardParams = new List<CardFxParametersPerPower>();
}

namespace BoardKings.MultiplierEffects
{
    [System.Serializable]
    public class StartParticalsParams
    {
        /// <summary>
        /// With no initializer, this base speed defaults to 0, so the wave's start speed stays 0
        /// whatever its speed multiplier.
        /// </summary>
        public float sSpeedMax_W;
        public float sSpeedMax_OX = 2;
        public float sSpeedMax_X = -5;
        public float sSpeedMax_M = 12;

        public float sSizeMax_OX = 0.6f;
        public float sSizeMax_X = 0.6f;
        public float sSizeMax_M = 0.1f;
        public float sSizeMax_W = 0.1f;
    }

    [System.Serializable]
    public class DiceFxParametersPerPower
    {
        public string Name;
        public DiceFxPowerType PowType;

        public TrailFxData Trail;
        public ParticalsTrailFxData TrailParticals;
        public ContactFxData Contact;
        public ContactShockFxData ContactShock;

        public CameraShakeData ShakeData;
    }

    [System.Serializable]
    public class ContactFxData
    {
        /// <summary>
        /// Count stored as a short.
        /// </summary>
        public short BurstCount = 1;
        public float StartSpeedMultiplier = 1.0f;
        public bool IsActive = true;
    }

    [System.Serializable]
    public class ContactShockFxData
    {
        public float LiveTime = 0.5f;
        public float StartSize = 1.0f;
        public bool IsActive = true;
    }

    [System.Serializable]
    public class TrailFxData
    {
        public Material OverridMaterial;
        public Color MainColor = Color.white;
        public float Time = 0.2f;
        public float StartWidth = 0.2f;
        public bool IsActive = true;
    }

    [System.Serializable]
    public class ParticalsTrailFxData
    {
        public Color StartColor = Color.white;
        public float EmissionMultiplier = 1f;
        public float SizeMultiplier = 1f;
        public float SpeedMultiplier = 1f;
        public bool IsActive = true;
    }

    public class DiceFxHelper
    {
        /// <summary>
        /// A curve whose value is 1 at both keys, time 0 and time 1. It is a single static instance
        /// shared by every user.
        /// </summary>
        public static AnimationCurve CurveLinearOneOne
            = new AnimationCurve(new[] {
                new Keyframe(0f, 1f),
                new Keyframe(1f, 1f)
            });
    }
}
