using BoardKings.Board;
using BoardKings.Economy;

namespace BoardKings.Game.Communication.Fake {
  /// <summary>
  /// Fills a request's hashes from the local board and resources; the board hash only while ShouldSendBoardHash is on.
  /// </summary>
  public class FullStateRequestHasher : IFullStateRequestHasher {
    [Inject]
    public IBoardModel BoardModel { get; private set; }

    [Inject]
    public IResourcesModel ResourcesModel { get; private set; }

    public bool ShouldSendBoardHash { private get; set; }

    public void FillHashes(FullStateServerRequest request) {
      request.BoardHash = ShouldSendBoardHash && BoardModel.IsInitialized && BoardModel.BoardData != null
        ? HashingUtils.BaseHash(HashingUtils.HashString(BoardModel.BoardData.GetDataString()))
        : null;
      request.ResourcesHash = HashingUtils.BaseHash(HashingUtils.HashString(ResourcesModel.GetRealPlayerResourcesClone().GenerateUniqueString()));
    }
  }
}
