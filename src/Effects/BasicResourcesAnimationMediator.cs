/*
 * Connects a resource animation view to the shared resource indication signal: events flagged for
 * UI animation and matching the view's target resource start a token flight from the event's world
 * position, and each token's arrival plays one of two sound effects. Camera references come from
 * the root camera controller at registration and again before every animation. Listeners added in
 * OnRegister are removed in OnRemove.
 */
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.StrangeIOC;
using RSG;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicResourcesAnimationMediator<T> : BaseMediator<T> where T : BasicResourcesAnimationView
    {
        [Inject] public ISFXManager SFXManager             { get; set; }
        [Inject] public IRootCameraController RootCameraController { get; set; }
        [Inject] public IResourcesIndicationService ResourcesIndicationService { get; private set; }

        private readonly string[] _resourcesAddedSfx = {"ResourceAdded1", "ResourceAdded2"};

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.MainCamera = RootCameraController.MainCamera;
            MediatedView.UICamera = RootCameraController.MainUICamera;
            MediatedView.ObjectReachedDestinationSignal.AddListener(OnObjectReachingDestination);
            ResourcesIndicationService.IndicateResourceSignal.AddListener(OnResourceChange);
        }

        [PostConstruct]
        public void Initialize()
        {
            InternalInitialize();
        }

        protected virtual void InternalInitialize()
        {
            MediatedView.Initialize();
        }

        private void OnResourceChange(ResourceIndicationContext context)
        {
            if (!context.AnimateToUI)
                return;

            if (context.ResourceType != MediatedView.TargetResource)
                return;

            // An inactive mediator does not animate the event, but still resolves its promise.
            if (!gameObject.activeInHierarchy)
            {
                if (context.Promise.CurState == PromiseState.Pending)
                    context.Promise.Resolve();
                return;
            }

            ShowResourceChange(context.ResourceType, context.WorldPosition, context.ResourceAmount, context.Promise);
        }

        private void OnObjectReachingDestination()
        {
            // Random.Range with int arguments excludes the upper bound, so the index is 0 or 1.
            var resourceAddedSFX = _resourcesAddedSfx[Random.Range(0, _resourcesAddedSfx.Length)];
            SFXManager.Play(resourceAddedSFX);
        }

        private void ShowResourceChange(ResourceType changeType, Vector3 targetPosition, long amount, Promise promise)
        {
            // Cameras are read again here so the view uses whatever the controller returns at the
            // moment of each animation.
            MediatedView.MainCamera = RootCameraController.MainCamera;
            MediatedView.UICamera = RootCameraController.MainUICamera;
            MediatedView.StartAnimate(amount, targetPosition, promise);
        }


        public override void OnRemove()
        {
            MediatedView.ObjectReachedDestinationSignal.RemoveListener(OnObjectReachingDestination);
            ResourcesIndicationService.IndicateResourceSignal.RemoveListener(OnResourceChange);
            base.OnRemove();
        }
    }
}
