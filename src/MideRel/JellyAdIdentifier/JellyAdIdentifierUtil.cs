namespace MideRel.JellyAdIdentifier
{
	/// <summary>
	/// The advertising identifier of the device; there is no ad service, so it is empty.
	/// </summary>
	public static class JellyAdIdentifierUtil
	{
		public static string GetAdvertisingIdentifier()
		{
			return string.Empty;
		}
	}
}
