namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// PreventCachedReponses appends "?{OLE date}" to each request url so no cache answers it.
	/// </summary>
	public class CommunicatorSettings
	{
		public static CommunicatorSettings Default
		{
			get { return new CommunicatorSettings { PreventCachedReponses = true }; }
		}

		public bool PreventCachedReponses { get; set; }
	}
}
