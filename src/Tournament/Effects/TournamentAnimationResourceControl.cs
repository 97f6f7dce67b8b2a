/*
 * Places a fresh instance of the given prefab under each object body and moves it to zero local
 * position.
 */
using UnityEngine;
using BoardKings.Effects;

namespace BoardKings.Tournament.Effects
{
    public class TournamentAnimationResourceControl : AnimationResourceControl
    {
        public void ApplyObjectToAllBodies(GameObject itemBodyPrefab)
        {
            foreach (var objectBody in ObjectBodies)
            {
                // A body is skipped when the instance can't be cast to a GameObject. Otherwise its
                // local position is reset to zero, so it sits exactly on its body.
                var itemBody = Instantiate(itemBodyPrefab, objectBody) as GameObject;

                if (itemBody == null)
                {
                    continue;
                }

                itemBody.transform.localPosition = Vector3.zero;
            }
        }
    }
}
