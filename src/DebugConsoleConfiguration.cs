using MideRel.Configuration.Interfaces;

/// <summary>
/// Made for easier setting of configuration values for <see cref="BoardKings.Utils.DebugConsole.DebugConsole">DebugConsole</see>
/// </summary>
public class DebugConsoleConfiguration : IConfigurable
{
    /// <summary>
    /// Read by the DebugConsoleCanvas setup to decide whether the console exists at all.
    /// </summary>
    public bool IsEnabled { get; set; }
}
