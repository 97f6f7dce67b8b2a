/*
 * Configurable tweet text and URL, with a flag that records whether MarkAsOverwritten has been
 * called.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Twitter
{
	public class TwitterConfiguration : IConfigurable
	{
		public string TweetText { get; set; }

		public string TweetURL { get; set; }
		
		#region IConfigurable implementation

		bool _wasOvewritten = false;

		public bool WasOverwritten()
		{
			return _wasOvewritten;
		}
		public void MarkAsOverwritten()
		{
			_wasOvewritten = true;
		}

		#endregion
	}
}
