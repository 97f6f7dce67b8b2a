namespace JaldeLia.TestingAutomation.Queries.Extended
{
	/// <summary>
	/// A named query the game adds to the automation query engine.
	/// </summary>
	public abstract class ExtendedQueryHandler : UnityEngine.Object
	{
		public abstract string Name { get; }

		public abstract ExtendedQueryResult[] GetResults();
	}
}
