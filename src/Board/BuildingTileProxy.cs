/*
 * Exposes a building tile's scene parts as serialized references, and Cleanup returns them to a
 * neutral state: animation events, upgrade animation and occupy state cleared, animator reset,
 * damage smoke cleared, and rubble and smoke hidden.
 */
using BoardKings.Building;
using BoardKings.Occupy;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Board
{
    public class BuildingTileProxy : MonoBehaviour
    {
        [SerializeField]
        private Transform _modelRoot;
        [SerializeField]
        private UpgradeAnimationController _upgrageAnimationController;
        [SerializeField]
        private GameObject _rubble;
        [SerializeField]
        private BuildingOccupyHandler _occupyHandler;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private ParticleSystem _damageSmoke;
        [SerializeField]
        private AnimationEventDelegator _animationEventDelegator;
        [SerializeField]
        private Transform _landmarkIcon;
        
        public Transform ModelRoot { get { return _modelRoot; } }
        public UpgradeAnimationController UpgradeAnimationController { get { return _upgrageAnimationController; } }
        public GameObject Rubble { get { return _rubble; } }
        public BuildingOccupyHandler OccupyHandler { get { return _occupyHandler; } }
        public Animator Animator { get { return _animator; } }
        public ParticleSystem DamageSmoke { get { return _damageSmoke; } }
        public AnimationEventDelegator AnimationEventDelegator { get { return _animationEventDelegator; } }
        public Vector3 LandmarkIconPosition { get { return _landmarkIcon.position; } }

        public void Cleanup()
        {
            AnimationEventDelegator.Cleanup();
            UpgradeAnimationController.Cleanup();
            Animator.enabled = true;
            // Rebind followed by Update(0) rebuilds the animator's bindings and evaluates its
            // first frame, so the model snaps back to its default pose.
            Animator.Rebind();
            Animator.Update(0);
            // Clear(true) also clears child particle systems, so no old smoke remains when it is
            // shown again.
            DamageSmoke.Clear(true);
            OccupyHandler.Cleanup();
            GameObjectUtils.SafeSetActive(Rubble, false);
            GameObjectUtils.SafeSetActive(DamageSmoke.gameObject, false);
        }
    }
}
