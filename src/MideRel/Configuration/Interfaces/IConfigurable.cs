namespace MideRel.Configuration.Interfaces
{
	/// <summary>
	/// Marks a configuration class; the configuration manager keeps one shared instance of each.
	/// </summary>
	public interface IConfigurable
	{
	}
}
