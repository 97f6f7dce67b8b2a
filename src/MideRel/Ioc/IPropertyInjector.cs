namespace MideRel.Ioc
{
	/// <summary>
	/// Fills properties of objects that the container has just built.
	/// </summary>
	public interface IPropertyInjector
	{
		void InjectProperties(object instance);
	}
}
