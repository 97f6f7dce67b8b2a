/*
 * Applies per-power parameters to a die's trail effects. The particle part and the trail renderer
 * part are each activated by their own IsActive flag and configured only when active; SetPower
 * does the particles first, then the trail.
 */
using BoardKings.MultiplierEffects;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Dice
{
    public class DiceFxTrail : MonoBehaviour
    {
        private const string COLOR_VALUE_NAME = "_Color";

        public ParticleSystem Particals;
        public TrailRenderer Trail;

        public void SetPower(DiceFxParametersPerPower fxParameters)
        {
            SetParticlesPower(fxParameters.TrailParticals);
            SetTrailPower(fxParameters.Trail);
        }

        private void SetParticlesPower(ParticalsTrailFxData data)
        {
            Particals.gameObject.SafeSetActive(data.IsActive);
            if (data.IsActive)
            {
                Particals.startColor = data.StartColor;
                Particals.startSpeed = data.SpeedMultiplier;
                Particals.startSize = data.SizeMultiplier;
                var emission = Particals.emission;
                // The emission rate uses the multiplier as the curve scale, applied to the
                // helper's curve.
                emission.rate = new ParticleSystem.MinMaxCurve(data.EmissionMultiplier,
                                                               DiceFxHelper.CurveLinearOneOne);
                Particals.Play(true);
            }
        }

        private void SetTrailPower(TrailFxData data)
        {
            Trail.gameObject.SafeSetActive(data.IsActive);
            if (data.IsActive)
            {
                // The colour goes to the material's _Color property; when an override material is
                // set, it then replaces the material.
                Trail.material.SetColor(COLOR_VALUE_NAME, data.MainColor);
                Trail.time = data.Time;
                Trail.startWidth = data.StartWidth;

                if (data.OverridMaterial != null)
                {
                    Trail.material = data.OverridMaterial;
                }
            }
        }
    }
}
