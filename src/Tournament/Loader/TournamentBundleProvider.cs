/*
 * Initialize records the active tournament's bundle data. LoadTournamentBundle first checks the
 * cache by id. On a miss it loads the asset synchronously through Resources.Load, so the returned
 * promise is always already resolved or rejected.
 */
using System;
using System.Collections.Generic;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using RSG;
using UnityEngine;

namespace BoardKings.Tournament.Loader
{
    /// <summary>
    /// Loads a tournament's visuals from the resources folder Tournaments/, under the bundle's asset name, and keeps
    /// each loaded bundle for later calls.
    /// </summary>
    public class TournamentBundleProvider : ITournamentBundleProvider
    {
        private const string TOURNAMENT_BUNDLE_PATH_FORMAT = "Tournaments/{0}";

        private readonly Dictionary<string, ScriptableTournamentBundle> _loadedBundles = new Dictionary<string, ScriptableTournamentBundle>();

        public TournamentBundleData ActiveTournament { get; private set; }

        /// <summary>
        /// The cache is not cleared here, so an id already loaded keeps its earlier asset even if
        /// the active asset name changes.
        /// </summary>
        public void Initialize(TournamentBundleData activeTournament)
        {
            ActiveTournament = activeTournament;
        }

        public IPromise<ScriptableTournamentBundle> LoadTournamentBundle(string bundleId)
        {
            ScriptableTournamentBundle bundle;
            // The cache is keyed by the requested id, not by the asset name that was loaded.
            if (_loadedBundles.TryGetValue(bundleId, out bundle))
            {
                return Promise<ScriptableTournamentBundle>.Resolved(bundle);
            }

            // The asset name replaces the id only for the active tournament with a non-empty name.
            // For example, active Id "a" with AssetBundleName "b" loads Tournaments/b, while any
            // other id loads Tournaments/<id>.
            string assetName = ActiveTournament != null && ActiveTournament.Id == bundleId && !string.IsNullOrEmpty(ActiveTournament.AssetBundleName)
                ? ActiveTournament.AssetBundleName
                : bundleId;
            bundle = Resources.Load<ScriptableTournamentBundle>(string.Format(TOURNAMENT_BUNDLE_PATH_FORMAT, assetName));
            // A missing asset yields a rejected promise and nothing is cached, so a later call
            // tries the load again.
            if (bundle == null)
            {
                return Promise<ScriptableTournamentBundle>.Rejected(new Exception("Tournament bundle not found: " + assetName));
            }
            _loadedBundles[bundleId] = bundle;
            return Promise<ScriptableTournamentBundle>.Resolved(bundle);
        }
    }
}
