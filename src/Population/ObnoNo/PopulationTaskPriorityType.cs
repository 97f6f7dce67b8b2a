/*
 * Task priority levels valued three down to zero, Height being three.
 */
namespace BoardKings.Population.ObnoNo
{
    public enum PopulationTaskPriorityType
    {
        Height = 3,
        Middle = 2,
        Low = 1,
        NoPriority = 0
    }
}
