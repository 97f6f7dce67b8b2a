/*
 * Two sides of resource-change indication: an updater with three IndicateResources overloads (a
 * list of contexts, resources with one context, or a single context returning a promise), and a
 * service exposing signals for the indication and for an alternative layer toggle.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using strange.extensions.signal.impl;

namespace BoardKings.ResourcesIndication
{
    public interface IResourcesIndicationServiceUpdator
    {
        void IndicateResources(List<ResourceIndicationContext> indicatedResources);
        void IndicateResources(BKResource resources, ResourceIndicationContext indicationContext);
        RSG.IPromise IndicateResources(ResourceIndicationContext indicationContext);
    }

    public interface IResourcesIndicationService
    {
        Signal<ResourceIndicationContext> IndicateResourceSignal { get; }
        Signal<bool> SetAlternativeLayerSignal { get; }
    }
}
