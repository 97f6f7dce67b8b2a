using System.Collections.Generic;

namespace MideRel.Facebook.DataTypes.Requests
{
	/// <summary>
	/// An open graph action posted through the Graph API: the query (e.g. "me/game:action") and its
	/// form parameters.
	/// </summary>
	public class FacebookPostOpenGraphRequest
	{
		public FacebookPostOpenGraphRequest(string queryBase, IDictionary<string, string> parameters = null)
		{
			QueryBase = queryBase;
			Parameters = parameters ?? new Dictionary<string, string>();
		}

		public string QueryBase { get; private set; }
		public IDictionary<string, string> Parameters { get; private set; }
	}
}
