/*
 * Carries one popup request from callers, through the indication service, to the mediator. The
 * default constructor sets scale 1, shows the indication, animates to the UI and has no particles.
 * FromBKResource splits a resource bundle into one request per nonzero amount.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator.Signals
{
    /// <summary>
    /// Describes one popup request. Each instance makes its own Promise, which the resources
    /// animation of its resource type resolves.
    /// </summary>
    public class ResourceIndicationContext
    {
        public ResourceType ResourceType { get; set; }
        public long ResourceAmount { get; set; }
        public Vector3 WorldPosition { get; set; }
        public float Delay { get; set; }
        public float Scale { get; set; }
        public bool HideResourceIcon { get; set; }
        public bool AnimateToUI { get; set; }
        public bool ShowParticles { get; set; }
        public Promise Promise { get; private set; }
        public bool ShowIndication { get; set; }
        public Color Color { get; set; }

        /// <summary>
        /// Color is left at its default of (0,0,0,0), which equals Color.clear, so the popup uses
        /// the colour for the sign.
        /// </summary>
        public ResourceIndicationContext()
        {
            Scale = 1.0f;
            ShowParticles = false;
            AnimateToUI = true;
            Promise = new Promise();
            ShowIndication = true;
        }

        /// <summary>
        /// Copies every settable value except Color, which stays Color.clear, and gives the copy a
        /// new Promise instead of sharing the original's.
        /// </summary>
        public ResourceIndicationContext(ResourceIndicationContext original)
        {
            ResourceType = original.ResourceType;
            ResourceAmount = original.ResourceAmount;
            WorldPosition = original.WorldPosition;
            Delay = original.Delay;
            Scale = original.Scale;
            HideResourceIcon = original.HideResourceIcon;
            ShowParticles = original.ShowParticles;
            AnimateToUI = original.AnimateToUI;
            ShowIndication = original.ShowIndication;

            Promise = new Promise();
        }

        /// <summary>
        /// Order is fixed: Keys, then Gems from PremiumCurrency, then Energy. For example Keys 0,
        /// PremiumCurrency 5 and Energy -3 give two contexts, Gems 5 then Energy -3. All zero gives
        /// an empty list, and the original's own Promise is not in the result.
        /// </summary>
        public static List<ResourceIndicationContext> FromBKResource(BKResource resource,
            ResourceIndicationContext original)
        {
            var result = new List<ResourceIndicationContext>();
            if (resource.Keys != 0)
            {
                result.Add(new ResourceIndicationContext(original)
                {
                    ResourceType = ResourceType.Keys,
                    ResourceAmount = resource.Keys
                });
            }

            if (resource.PremiumCurrency != 0)
            {
                result.Add(new ResourceIndicationContext(original)
                {
                    ResourceType = ResourceType.Gems,
                    ResourceAmount = resource.PremiumCurrency
                });
            }

            if (resource.Energy != 0)
            {
                result.Add(new ResourceIndicationContext(original)
                {
                    ResourceType = ResourceType.Energy,
                    ResourceAmount = resource.Energy
                });
            }

            return result;
        }
    }
}
