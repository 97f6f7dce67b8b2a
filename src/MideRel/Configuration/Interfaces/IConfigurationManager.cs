namespace MideRel.Configuration.Interfaces
{
	public interface IConfigurationManager
	{
		/// <summary>
		/// The one shared instance of T, or null when the game ships no data for T.
		/// </summary>
		T GetConfiguration<T>() where T : class, IConfigurable;
	}
}
