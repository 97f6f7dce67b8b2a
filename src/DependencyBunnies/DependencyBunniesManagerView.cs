/*
 * Finds the bunny views and the per-type spawn and display transforms, both set in the inspector
 * as arrays. Each lookup scans its array and returns the first entry whose type matches.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Holds the board's dependency bunnies and the spots they spawn at and are shown at.
    /// </summary>
    public class DependencyBunniesManagerView : View, IDependencyBunnyLocationProvider
    {
        [Serializable]
        public class BunnyLocations
        {
            public DependencyBunnyType Type;
            public Transform SpawnLocation;
            public Transform DisplayLocation;
        }

        [SerializeField] private BaseDependencyBunnyView[] _bunnies;
        [SerializeField] private BunnyLocations[] _locations;

        public BaseDependencyBunnyView GetBunny(DependencyBunnyType bunnyType)
        {
            // A null array counts as empty and null slots are skipped, so an unassigned list or
            // slot gives null instead of throwing. If two views share a type, the earlier one
            // wins.
            return Array.Find(_bunnies ?? new BaseDependencyBunnyView[0], bunny => bunny != null && bunny.BunnyType == bunnyType);
        }

        public Transform GetSpawnLocation(DependencyBunnyType type)
        {
            var locations = GetLocations(type);
            // When no row matches the type, the manager's own transform is returned instead; a
            // matching row with an unassigned field returns that field.
            return locations != null ? locations.SpawnLocation : transform;
        }

        public Transform GetDisplayLocation(DependencyBunnyType type)
        {
            var locations = GetLocations(type);
            return locations != null ? locations.DisplayLocation : transform;
        }

        private BunnyLocations GetLocations(DependencyBunnyType type)
        {
            return Array.Find(_locations ?? new BunnyLocations[0], location => location.Type == type);
        }
    }
}
