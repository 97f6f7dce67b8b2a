/*
 * Board view that hides itself right after building a layout and can be moved to a world position.
 * It records and signals when it has been told it is initialized.
 */
namespace BoardKings.Board
{
    using UnityEngine;
    using strange.extensions.signal.impl;

    public class TransitionBoardView : BasicBoardView
    {
        public readonly Signal BoardInitializedSignal = new Signal();
        public bool IsInitialized { get; private set; }

        public void NotifyInitialized()
        {
            // The flag is set before dispatching, so listeners already see IsInitialized as true.
            IsInitialized = true;
            BoardInitializedSignal.Dispatch();
        }

        public override void CreateBoard(SO_LayoutConnections layoutConfig)
        {
            base.CreateBoard(layoutConfig);
            // The base builds the board first, and then it is hidden, so a freshly created
            // transition board is not visible.
            ShowHideBoard(false);
        }

        public void RepositionBoard(Vector3 position)
        {
            transform.position = position;
        }
    }
}
