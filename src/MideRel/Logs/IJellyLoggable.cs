namespace MideRel.Logs
{
	/// <summary>
	/// An object that writes its own messages through a replaceable logger.
	/// </summary>
	public interface IJellyLoggable
	{
		IJellyLogger InternalLogger { get; set; }
	}
}
