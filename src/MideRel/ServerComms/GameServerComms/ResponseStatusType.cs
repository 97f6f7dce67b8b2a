namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// Transport state of a request (the game's own result travels in the response body).
	/// </summary>
	public enum ResponseStatusType
	{
		Pending,
		Ok,
		Fail,
		Timeout
	}
}
