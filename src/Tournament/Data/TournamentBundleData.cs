namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// Names the asset bundle that holds a tournament's visuals.
    /// </summary>
    public class TournamentBundleData
    {
        public string Id { get; set; }
        public string AssetBundleName { get; set; }
        public int AssetBundleVersion { get; set; }
    }
}
