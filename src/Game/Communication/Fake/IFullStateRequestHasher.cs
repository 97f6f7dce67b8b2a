/*
 * Fills hashes into a full-state request; ShouldSendBoardHash is write-only.
 */
namespace BoardKings.Game.Communication.Fake {
  public interface IFullStateRequestHasher {
    void FillHashes(FullStateServerRequest request);

    bool ShouldSendBoardHash { set; }
  }
}
