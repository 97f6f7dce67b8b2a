/*
 * Hooks the service's three signals on register and unhooks them on remove. The bunny count
 * switches the population object on or off, non-zero new resources scale it by the view's party
 * factor, and any population event returns it to the base scale.
 */
using BoardKings.Economy;
using BoardKings.Population.ObnoNo;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Population
{
    /// <summary>
    /// Follows the population service for the board's population view: the population is shown while the board
    /// has bunnies, and grows by the party scale while new resources wait to be claimed.
    /// </summary>
    public class PopulationMediator : Mediator
    {
        [Inject] public PopulationView MediatedView { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }

        private Vector3 _defaultScale = Vector3.one;

        public override void OnRegister()
        {
            if (MediatedView.PopulationFacade != null)
            {
                // The base scale is captured once, so the party scale is always base times factor
                // and never compounds. With base 1 and factor 1.5 it stays 1.5, not 2.25. Without
                // a facade, the base stays Vector3.one.
                _defaultScale = MediatedView.PopulationFacade.transform.localScale;
            }
            PopulationService.BunniesAmountChanged.AddListener(OnBunniesAmountChanged);
            PopulationService.NewResourcesAdded.AddListener(OnNewResourcesAdded);
            PopulationService.EventStartedSignal.AddListener(OnEventStarted);
            // Applies the current count right away instead of waiting for the first change signal.
            OnBunniesAmountChanged(PopulationService.NumberOfBunnies);
        }

        public override void OnRemove()
        {
            PopulationService.BunniesAmountChanged.RemoveListener(OnBunniesAmountChanged);
            PopulationService.NewResourcesAdded.RemoveListener(OnNewResourcesAdded);
            PopulationService.EventStartedSignal.RemoveListener(OnEventStarted);
        }

        private void OnBunniesAmountChanged(int numberOfBunnies)
        {
            if (MediatedView.PopulationFacade != null)
            {
                MediatedView.PopulationFacade.gameObject.SetActive(numberOfBunnies > 0);
            }
        }

        private void OnNewResourcesAdded(BKResource resources)
        {
            // Resources for which IsZero holds switch the scale back to the base.
            SetPartyScale(!resources.IsZero);
        }

        private void OnEventStarted(PopulationEventType eventType, Vector3? worldPosition)
        {
            // Any event ends the party scale; the event type and position are ignored.
            SetPartyScale(false);
        }

        private void SetPartyScale(bool isParty)
        {
            if (MediatedView.PopulationFacade != null)
            {
                // Every handler checks the facade first, so with no facade assigned the signals
                // change nothing.
                MediatedView.PopulationFacade.transform.localScale = isParty ? _defaultScale * MediatedView.PartyResourcesScale : _defaultScale;
            }
        }
    }
}
