/*
 * Passes resource indication requests to listeners through IndicateResourceSignal, and passes a
 * layer switch through SetAlternativeLayerSignal. A single context is dispatched at once when its
 * Delay is zero or less, and otherwise after Delay seconds. A list is dispatched one context at a
 * time, 0.5 seconds apart. The single-context call returns that context's Promise, which the code
 * here never resolves.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using MideRel.Utils;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.ResourcesIndication
{
    public class ResourcesIndicationService : IResourcesIndicationService, IResourcesIndicationServiceUpdator
    {
        private Signal<bool> _setAlternativeLayerSignal = new Signal<bool>();
        private Signal<ResourceIndicationContext> _indicateResourceSignal = new Signal<ResourceIndicationContext>();

        public const float DEFAULT_INDICATOR_SCALE = 1.0f;
        public const float INDICATION_DELAY = 0.5f;

        /// <summary>
        /// One cached WaitForSeconds reused by every list routine.
        /// </summary>
        private WaitForSeconds _indicationDelay = new WaitForSeconds(INDICATION_DELAY);

        public Signal<ResourceIndicationContext> IndicateResourceSignal
        {
            get { return _indicateResourceSignal; }
        }
        
        public Signal<bool> SetAlternativeLayerSignal
        {
            get { return _setAlternativeLayerSignal; }
        }

        public IPromise IndicateResources(ResourceIndicationContext indicationContext)
        {
            if (indicationContext.Delay > 0)
            {
                // The coroutine runs on JellyMonoHelper's helper GameObject, because
                // StartCoroutine needs a MonoBehaviour and this service has none.
                JellyMonoHelper.HelperGameObject.StartCoroutine(IndicateDispatchRoutine(indicationContext));
            }
            else
            {
                _indicateResourceSignal.Dispatch(indicationContext);
            }
            return indicationContext.Promise;
        }

        /// <summary>
        /// Three contexts with Delay 0 dispatch at t, t+0.5 and t+1.0. A context with its own Delay
        /// starts another coroutine that the list does not wait for, so a second context with Delay
        /// 1 dispatches at t+1.5.
        /// </summary>
        public void IndicateResources(List<ResourceIndicationContext> indicatedResources)
        {
            JellyMonoHelper.HelperGameObject.StartCoroutine(IndicateRoutine(indicatedResources));
        }

        public void IndicateResources(BKResource resources, ResourceIndicationContext indicationContext)
        {
            var contexts = ResourceIndicationContext.FromBKResource(resources, indicationContext);

            // Returns nothing, so callers of this overload get none of the per-context promises.
            IndicateResources(contexts);
        }

        private IEnumerator IndicateDispatchRoutine(ResourceIndicationContext indicationContext)
        {
            yield return new WaitForSeconds(indicationContext.Delay);
            _indicateResourceSignal.Dispatch(indicationContext);
        }

        private IEnumerator IndicateRoutine(List<ResourceIndicationContext> indicatedResources)
        {
            foreach (var indicationContext in indicatedResources)
            {
                IndicateResources(indicationContext);
                yield return _indicationDelay;
            }
        }
    }
}
