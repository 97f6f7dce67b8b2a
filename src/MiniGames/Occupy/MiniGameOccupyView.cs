/*
 * Drop mini-game view that shows who occupies a building and where the drop starts and ends.
 * SetupOccupyView stores the occupying player and, when a sign is assigned, sets up the sign and
 * recentres it. SetupMinigame runs the base Initialize and then turns the stored world top
 * position into this view's local space as the drop target. The start position uses the same
 * conversion, falling back to the view's own localPosition. OnReset clears both the target and the
 * occupier.
 */
using BoardKings.GUI.Base;
using BoardKings.MiniGames.BaseDropMiniGame;
using BoardKings.Player;
using BoardKings.Player.Profile;
using UnityEngine;

namespace BoardKings.MiniGames.Occupy
{
    public class MiniGameOccupyView : BaseDropMiniGameView
    {
        [SerializeField] protected Player3DProfileView _occupySign;

        /// <summary>
        /// Drop target in this view's local space; it stays at zero when no world top position is
        /// known.
        /// </summary>
        protected Vector3 _targetDropLocalPosition = Vector3.zero;

        public BasePlayer Occupier { get; private set; }

        public virtual void SetupOccupyView(BasePlayer player, IProfilePictureProvider profilePictureProvider, Transform buildingModelRoot = null, Transform occupyAnchor = null)
        {
            Occupier = player;

            if (_occupySign != null)
            {
                _occupySign.SetupView(Occupier, profilePictureProvider, buildingModelRoot, occupyAnchor);
                // Snaps the sign onto its parent's origin after setup.
                _occupySign.transform.localPosition = Vector3.zero;
            }
        }

        public virtual void SetupMinigame(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            // Initialize must run first, because the world top position read on the next line
            // comes from it.
            Initialize(occupyTopWorldPosition, occupyTopLocalPosition, interactive);

            if (_occupyTopWorldPosition != null)
            {
                // InverseTransformPoint maps the world point into this transform's local space,
                // the space the drop positions use.
                _targetDropLocalPosition = transform.InverseTransformPoint(_occupyTopWorldPosition.Value);
            }
        }

        protected override Vector3 GetStartDropLocalPosition()
        {
            // Used when no world top position is set.
            var localPosition = transform.localPosition;
            if (_occupyTopWorldPosition != null)
            {
                localPosition = transform.InverseTransformPoint(_occupyTopWorldPosition.Value);
            }

            return localPosition;
        }

        protected override Vector3 GetEndDropLocalPosition()
        {
            return _targetDropLocalPosition;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Cleared so that a reused view does not keep the previous drop target or occupier.
            _targetDropLocalPosition = Vector3.zero;
            Occupier = null;
        }
    }
}
