/*
 * Holds the active tournament bundle data set by Initialize and loads tournament bundles by id as
 * promises.
 */
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using RSG;
using UnityEngine;

namespace BoardKings.Tournament.Loader
{
    public interface ITournamentBundleProvider
    {
        TournamentBundleData ActiveTournament { get; }

        void Initialize(TournamentBundleData activeTournament);
        IPromise<ScriptableTournamentBundle> LoadTournamentBundle(string bundleId);
    }
}
