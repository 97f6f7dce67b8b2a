namespace MideRel.Configuration.Interfaces
{
	/// <summary>
	/// A configuration that adjusts the other configurations as the manager loads them.
	/// </summary>
	public interface IConfigurableApplier
	{
		void ApplyConfiguration(IConfigurable configurable);
	}
}
