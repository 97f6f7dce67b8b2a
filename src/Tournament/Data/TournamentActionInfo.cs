namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// One scoring action of a tournament as the server describes it: its name, the text shown for
    /// it and the points it earns.
    /// </summary>
    public class TournamentActionInfo
    {
        public string ActionName { get; set; }
        public string TournamentActionDescription { get; set; }
        public long Points { get; set; }
    }
}
