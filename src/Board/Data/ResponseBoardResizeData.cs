/*
 * Serializable pair of board data and a Point size.
 */
using BoardKings.Core;

namespace BoardKings.Board.Data {
    [System.Serializable]
    public class ResponseBoardResizeData {
        public BoardData BoardData;
        public Point BoardSize;
    }
}
