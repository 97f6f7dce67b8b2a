using System;
using UnityEngine;


namespace BoardKings.Pickup
{
	/// <summary>
	/// Packs a vector3 for starting rotation with another vector3 for end rotation
	/// </summary>
	[Serializable]
	public struct PickupRotations
	{
		public Vector3 StartingRotation;
		public Vector3 EndRotation;	
	}
}
