using System;

namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// Server texts of a trial's info screen; null keeps the text of the visual configuration.
    /// </summary>
    [Serializable]
    public class TournamentDescriptionData
    {
        public string TournamentDescription2 { get; set; }
        public string TournamentDescription3 { get; set; }
    }
}
