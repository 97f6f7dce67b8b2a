/*
 * Converts between a flat slot index and x, y, z grid coordinates, filling x first, then y, then z
 * layers.
 */
using UnityEngine;

namespace BoardKings.Gatcha
{
	public static class VendingMachineUtils
	{
		public static Vector3 IndexToSlot(int index, Vector2 matrixDimensions)
		{
			int x = index % (int)matrixDimensions.x;
			// With dimensions (3, 2), index 7 gives x 1, y 0, z 1, and SlotToIndex maps (1, 0, 1)
			// back to 1 + 0*3 + 1*6 = 7.
			int y = index / (int)matrixDimensions.x % (int)matrixDimensions.y;
			int z = index / ((int)matrixDimensions.x * (int)matrixDimensions.y);

			return new Vector3(x, y, z);
		}

		public static int SlotToIndex(Vector3 slot, Vector2 matrixDimensions)
		{
			return (int)(slot.x + slot.y * matrixDimensions.x + slot.z * matrixDimensions.x * matrixDimensions.y);
		}
	}
}
