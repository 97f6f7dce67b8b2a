using System.Collections.Generic;

namespace JaldeLia.TestingAutomation.Queries
{
	public class QueryResponse
	{
		public string QueryId;
		public bool Success;
		public string Error;
		public List<QueryResultObject> Results = new List<QueryResultObject>();
	}

	/// <summary>
	/// A game object that answers a query: where it is in the scene and the data found on it.
	/// </summary>
	public class QueryResultObject
	{
		public string Name;
		public string Path;
		public bool IsActive;
		public Dictionary<string, string> Data = new Dictionary<string, string>();
	}
}
