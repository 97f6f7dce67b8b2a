/*
 * Mediates a TransitionBoardView as the base mediator's board view. After injection it marks the
 * view initialized, forwards repositioning requests, and sets a layout by applying the default
 * theme before the base layout change.
 */
namespace BoardKings.Board
{
    using RSG;
    using UnityEngine;

    public class TransitionBoardMediator : BasicBoardMediator
    {
        [Inject]
        public TransitionBoardView MediatedBoardView { get; private set; }

        public override BasicBoardView MediatedView => MediatedBoardView;

        [PostConstruct]
        public void Initialize()
        {
            MediatedBoardView.NotifyInitialized();
        }

        public void RepositionBoard(Vector3 newPosition)
        {
            MediatedBoardView.RepositionBoard(newPosition);
        }

        public IPromise<SO_LayoutConnections> SetLayout(string layoutId)
        {
            InitDefaultTheme();
            // The promise returned comes from the base ChangeLayout and yields the applied layout
            // connections.
            return ChangeLayout(layoutId);
        }
    }
}
