/*
 * Turns game layer types into world heights taken from the WorldLayers table of
 * BoardKingsConfiguration, which Initialize caches after injection. OffsetPositionToLayer adds
 * that height along the up axis.
 */
using BoardKings.Game.Configuration;
using BoardKings.Game.Layers;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Game.Layers
{
    public class GameLayerModel : IGameLayerModel
    {
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        private BoardKingsConfiguration _configuration;
        
        [PostConstruct]
        public void Initialize()
        {
            _configuration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>();
        }

        public float GetGameLayerY(GameLayerType gameLayerType)
        {
            if (!_configuration.WorldLayers.TryGetValue(gameLayerType, out float y))
            {
                // Layers missing from the table get 0, so positions pass through unchanged. A
                // layer mapped to 0.5 moves (1, 0, 2) to (1, 0.5, 2).
                return 0.0f;
            }

            return y;
        }

        public Vector3 OffsetPositionToLayer(Vector3 position, GameLayerType gameLayerType)
        {
            return position + (Vector3.up * GetGameLayerY(gameLayerType));
        }
    }
}
