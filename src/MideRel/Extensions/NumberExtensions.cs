namespace MideRel.Extensions
{
	public static class NumberExtensions
	{
		/// <summary>
		/// Clamps to the int range instead of overflowing.
		/// </summary>
		public static int SafeConvertToInt(this long value)
		{
			if (value > int.MaxValue) return int.MaxValue;
			if (value < int.MinValue) return int.MinValue;
			return (int)value;
		}
	}
}
