/*
 * Keeps the steal building view showing the current king from KingStealModel. It draws once on
 * construction and again on each KingUpdated dispatch.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Steal
{
    public class StealBuildingMediator : Mediator
    {
        public StealBuildingMediator()
        {
        }

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public StealBuildingView MediatedStealBuildingView { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            // Draws the king already known before the listener is attached in OnRegister.
            OnKingUpdated();
        }

        public override void OnRegister()
        {
            base.OnRegister();
            KingStealModel.KingUpdated.AddListener(OnKingUpdated);
        }

        private void OnKingUpdated()
        {
            // With no king, the view keeps whatever it last showed.
            if (KingStealModel.CurrentKing == null)
            {
                return;
            }

            MediatedStealBuildingView.UpdateView(KingStealModel.CurrentKing, ProfilePictureProvider);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            KingStealModel.KingUpdated.RemoveListener(OnKingUpdated);
        }

        /// <summary>
        /// Detaches the listener when the Unity object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            OnRemove();
        }
    }
}
