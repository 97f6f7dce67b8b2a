/*
 * Variant of the occupy view whose sign is a present box. Both the drop start and the drop end are
 * the box's TopVector converted into this view's local space, and they are recomputed on every
 * call. SetupMinigame does not set up right away: it starts a coroutine on HelperGameObject that
 * waits two frames, then runs Initialize, stores the target and resets the box visuals. Code that
 * calls SetupMinigame therefore cannot assume the setup has happened when the call returns.
 * SetupOccupyView also keeps the building model root.
 */
using System.Collections;
using BoardKings.GUI.Base;
using BoardKings.GUI.MainPanel;
using BoardKings.Occupy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using static MideRel.Utils.JellyMonoHelper;
using UnityEngine;

namespace BoardKings.MiniGames.Occupy
{
    public class MinigamePresentOccupyView : MiniGameOccupyView
    {
        [SerializeField] private Transform _boxTop;

        /// <summary>
        /// The as cast yields null when the assigned sign is not a PresentOccupyView, and every
        /// member that reads TopVector through it would then throw.
        /// </summary>
        private PresentOccupyView _presentOccupy
        {
            get { return _occupySign as PresentOccupyView; }
        }
        private Transform _buildingRoot;

        public override void SetupOccupyView(BasePlayer player, IProfilePictureProvider profilePictureProvider, Transform buildingModelRoot = null, Transform occupyAnchor = null)
        {
            base.SetupOccupyView(player, profilePictureProvider, buildingModelRoot, occupyAnchor);
            _buildingRoot = buildingModelRoot;
        }

        public override void SetupMinigame(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            // The coroutine runs on the helper object rather than on this view.
            HelperGameObject.StartCoroutine(FixBoxWrapHack(occupyTopWorldPosition, occupyTopLocalPosition, interactive));
        }

        //Fixes wrong box.top position
        private IEnumerator FixBoxWrapHack(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            // Two yields delay the setup by two frames before the box top is read.
            yield return null;
            yield return null;
            SetupInnerMinigame(occupyTopWorldPosition, occupyTopLocalPosition, interactive);
        }

        private void SetupInnerMinigame(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive)
        {
            Initialize(occupyTopWorldPosition, occupyTopLocalPosition, interactive);
            // Read after Initialize and after the two-frame wait, from the box's current top.
            _targetDropLocalPosition = transform.InverseTransformPoint(_presentOccupy.TopVector);

            // Reset modifiable box to a default viusal state.
            _presentOccupy.PrepareBoxForOccupyMinigame();
        }

        protected override Vector3 GetStartDropLocalPosition()
        {
            // Start and end are the same point, and each takes the box top at the time of the
            // call.
            return transform.InverseTransformPoint(_presentOccupy.TopVector);
        }

        protected override Vector3 GetEndDropLocalPosition()
        {
            return transform.InverseTransformPoint(_presentOccupy.TopVector);
        }
    }
}
