/*
 * Serves board layouts: Initialize with a layout map, load layouts by id or for the current board
 * as promises, and find the following layout id.
 */
using RSG;

namespace BoardKings.Board.Services
{
    public interface ILayoutProvider
    {
        LoginSettings.LayoutBundleData[] Layouts { get; }
        LoginSettings.LayoutMap LayoutMap { get; }

        void Initialize(LoginSettings.LayoutMap layoutMap);

        string GetNextLayout(string layoutId);

        IPromise<SO_LayoutConnections> GetLayout(string layoutId);
        IPromise<SO_LayoutConnections> GetCurrentBoardLayout();
    }
}
