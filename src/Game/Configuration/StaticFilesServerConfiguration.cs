/*
 * Configurable pair naming the static file repository address and a pre-login file name within it.
 */
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Game.Configuration
{
    public class StaticFilesServerConfiguration : IConfigurable
    {
        public string RepositoryUrl { get; set; }
        public string PreLoginFileName { get; set; }
    }
}
