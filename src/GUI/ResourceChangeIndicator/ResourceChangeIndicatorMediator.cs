/*
 * Connects the resources indication service to the indicator view. On register it subscribes to
 * the service's indicate and alternative-layer signals, gives the view the main canvas and looks
 * up two layer ids, and on remove it unsubscribes. Requests with ShowIndication false are dropped.
 * Other requests go to the view with ResourceType.None in place of the type when HideResourceIcon
 * is set, and with the player's tutorial flag.
 */
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator
{
    public class ResourceChangeIndicatorMediator : strange.extensions.mediation.impl.Mediator
    {
        /// <summary>
        /// Static, so the ids are shared by every instance. They are set in OnRegister by name, and
        /// NameToLayer gives -1 for a layer name the project does not define.
        /// </summary>
        private static int AlternativeUILayer;
        private static int UILayer;

        [Inject]
        public UICanvas.IMainUICanvas MainUICanvas { get; set; }

        [Inject]
        public ResourceChangeIndicatorView MediatedResourceChangeIndicatorView { get; set; }

        [Inject]
        public Player.IPlayerModel PlayerModel { get; set; }

        [Inject]
        public BoardKings.ResourcesIndication.IResourcesIndicationService ResourcesIndicationService { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            ResourcesIndicationService.IndicateResourceSignal.AddListener(OnShowResourceIndicator);
            ResourcesIndicationService.SetAlternativeLayerSignal.AddListener(OnSetLayer);
            MediatedResourceChangeIndicatorView.Initialize(MainUICanvas);

            AlternativeUILayer = LayerMask.NameToLayer("AlternativeUI");
            UILayer = LayerMask.NameToLayer("UI");
        }

        public override void OnRemove()
        {
            base.OnRemove();

            ResourcesIndicationService.IndicateResourceSignal.RemoveListener(OnShowResourceIndicator);
            ResourcesIndicationService.SetAlternativeLayerSignal.RemoveListener(OnSetLayer);
        }
        
        private void OnSetLayer(bool alternative)
        {
            transform.SetLayer(alternative?AlternativeUILayer:UILayer);
        }

        private void OnShowResourceIndicator(Signals.ResourceIndicationContext context)
        {
            if (!context.ShowIndication)
            {
                return;
            }

            // Only these six values reach the view. Delay, AnimateToUI, ShowParticles and the
            // Promise are not forwarded.
            MediatedResourceChangeIndicatorView.ShowIndication(
                context.HideResourceIcon ? ResourceType.None : context.ResourceType,
                context.ResourceAmount,
                context.WorldPosition,
                context.Scale,
                context.Color,
                PlayerModel.IsOnTutorial);
        }
    }
}
