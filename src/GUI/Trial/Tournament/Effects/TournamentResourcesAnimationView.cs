using BoardKings.Effects;
using BoardKings.Tournament.Effects;
using Object = UnityEngine.Object;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Effects
{
    /// <summary>
    /// Animation view whose animated prefab can have its bodies replaced at runtime.
    /// </summary>
    public class TournamentResourcesAnimationView : BasicResourcesAnimationView
    {
        public void OverrideAnimatedPrefab(GameObject itemBodyPrefab)
        {
            // Works on a copy so the asset itself is never changed. If the prefab is not this
            // type, the override is skipped.
            var tournamentAnimationResource = Object.Instantiate(_animatedPrefab) as TournamentAnimationResourceControl;

            if (tournamentAnimationResource == null)
            {
                return;
            }

            tournamentAnimationResource.ApplyObjectToAllBodies(itemBodyPrefab);
            // The reference points at the instance, which is kept hidden under this view so it lives as long as the view.
            _animatedPrefab = tournamentAnimationResource;
            tournamentAnimationResource.gameObject.SetActive(false);
            tournamentAnimationResource.transform.SetParent(transform, false);
        }
    }
}
