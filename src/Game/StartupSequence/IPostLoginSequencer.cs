/*
 * Queues post-login steps through AddToSequence and starts them with RunSequence, while
 * PendingSequenceItems gives the remaining count.
 */
namespace BoardKings.Game.StartupSequence
{
    public interface IPostLoginSequencer
    {
        int PendingSequenceItems { get; }
        void AddToSequence(IPostLoginSequenceItem sequenceItem);
        void RunSequence();
    }
}
