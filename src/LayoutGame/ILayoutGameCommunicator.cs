/*
 * Requests a layout game result and passes it to a callback instead of returning it; the
 * choose-one index may be null.
 */
namespace BoardKings.LayoutGame
{
    public interface ILayoutGameCommunicator
    {
        void RequestHitOrMissOperationResult(float hitPosition, System.Action<ServerResponseLayoutGameOperation> result);
        void RequestChooseOneOperationResult(int? selectionIndex, System.Action<ServerResponseLayoutGameOperation> result);
    }
}
