/*
 * Serializable settings for a tournament UI appearance effect: a mask sprite, plus a particle
 * prefab with its position and rotation.
 */
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
    [System.Serializable]
    public class TournamentUIAppearenceAnimationConfiguration
    {
        public Sprite AppearenceMaskSprite;

        public GameObject AppearenceParticlesPrefab;

        public Vector3 AppearenceParticlePosition;
        public Vector3 AppearenceParticleRotation;
    }
}
