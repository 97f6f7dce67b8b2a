namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// A scoring action; EventTrigger is the game event (a BKEventType value) at which its points are shown.
    /// </summary>
    public class TournamentAction
    {
        public string ActionName { get; set; }
        public int Points { get; set; }
        public int EventTrigger { get; set; }
    }
}
