/*
 * After injection, raises each direct child of this object by the configured height of its
 * serialized game layer, adding the offset to the child's current local position. It runs once, so
 * children added later are not offset.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Game.Layers
{
    public class GameLayerAssignerView : View
    {
        [SerializeField]
        private GameLayerType _gameLayer;
        
        [Inject]
        public IGameLayerModel GameLayerModel { get; private set; }
        
        [PostConstruct]
        public void Initialize()
        {
            foreach (var child in transform)
            {
                // Enumerating a Transform yields untyped values, so each one is pattern-matched
                // back to Transform, and only direct children are visited.
                if (!(child is Transform childTransform))
                {
                    continue;
                }

                childTransform.localPosition = GameLayerModel.OffsetPositionToLayer(childTransform.localPosition,
                    _gameLayer);
            }
        }
    }
}
