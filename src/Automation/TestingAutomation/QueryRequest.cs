namespace JaldeLia.TestingAutomation.Queries
{
	/// <summary>
	/// A query from the automation server: by extended query name, or by game object name.
	/// </summary>
	public class QueryRequest
	{
		public const string EXTENDED_QUERY = "Extended";
		public const string OBJECT_NAME_QUERY = "ObjectName";

		public string QueryId;
		public string QueryType;
		public string Value;
	}
}
