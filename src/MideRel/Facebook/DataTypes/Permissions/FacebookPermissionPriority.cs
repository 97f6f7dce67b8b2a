namespace MideRel.Facebook.DataTypes.Permissions
{
	/// <summary>
	/// A declined Critical permission fails the login; a declined Optional one is accepted.
	/// </summary>
	public enum FacebookPermissionPriority
	{
		Optional,
		Critical
	}
}
