/*
 * Unity view exposing its inspector-assigned PopulationFacade and a party resources scale factor,
 * 1.8 by default, as read-only properties.
 */
using BoardKings.Population.ObnoNo;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Population
{
    public class PopulationView : View
    {
        [SerializeField]
        private PopulationFacade _populationFacade;

        [SerializeField]
        private float _partyResourcesScale = 1.8f;

        public PopulationFacade PopulationFacade
        {
            get { return _populationFacade; }
        }
        
        public float PartyResourcesScale
        {
            get { return _partyResourcesScale; }
        }
    }
}
