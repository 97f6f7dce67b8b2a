/*
 * Mediator for a transition tile that exposes the view's Id and TileContext and destroys the
 * mediator's game object on Dispose.
 */
namespace BoardKings.Board
{
    using BoardKings.Layouts.InGame;
    using BoardKings.Utils.StrangeIOC;
    using UnityEngine;

    public class TransitionTileMediator : BaseMediator<TransitionTileView>
    {
        public int Id => MediatedView.Id;
        public TileContext TileContext => MediatedView.TileContext;

        public void Dispose()
        {
            GameObject.Destroy(gameObject);
        }
    }
}
