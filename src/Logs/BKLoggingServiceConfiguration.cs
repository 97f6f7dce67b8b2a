using MideRel.Configuration.Interfaces;
using MideRel.Logs;

namespace BoardKings.Logs
{
    /// <summary>
    /// JalsaVioMinLevel is the level at and above which messages print locally rather than going to
    /// infra.
    /// </summary>
    public class BKLoggingServiceConfiguration : IConfigurable
    {
        public bool IsEnabled { get; set; }
        public LogLevelType JalsaVioMinLevel { get; set; }
    }
}
