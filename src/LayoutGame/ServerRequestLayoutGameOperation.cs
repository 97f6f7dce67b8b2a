/*
 * Request for a layout game operation: the game type plus a nullable selection index and a
 * nullable hit position, each left null when unused.
 */
using BoardKings.Game.Communication;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class ServerRequestLayoutGameOperation : BaseServerRequest
    {
        public LayoutGameType LayoutGameType { get; set; }

        public int? SelectionIndex { get; set; }

        public float? HitPosition { get; set; }
    }
}
