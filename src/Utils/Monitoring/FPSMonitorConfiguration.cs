using MideRel.Configuration.Interfaces;

namespace BoardKings.Utils.Monitoring
{
    /// <summary>
    /// Whether low frame rates are reported, and the frames per second below which they count as low.
    /// </summary>
    public class FPSMonitorConfiguration : IConfigurable
    {
        public bool Enabled { get; set; }
        public int FPSAlertThreshold { get; set; }
    }
}
