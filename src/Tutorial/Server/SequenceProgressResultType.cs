/*
 * Result of asking the baked sequence for its next reply.
 */
namespace BoardKings.Tutorial.Server
{
    public enum SequenceProgressResultType
    {
        Progressed,
        Done,
        Invalid
    }
}
