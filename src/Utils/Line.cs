using UnityEngine;

namespace BoardKings.Utils
{
	/// <summary>
	/// A line between two points, e.g. a camera position and the point it looks at.
	/// </summary>
	public struct Line
	{
		public Vector3 Point1;
		public Vector3 Point2;
	}
}
