using System;

namespace BoardKings.Utils.Extensions
{
	public static class NumberTypeExtensions
	{
		public static double RoundToSignificantDigits(this double targetNumber, int digits)
		{
			// Use Abs instead of comparing against 0 because of Significant digits
			// ex: .05 rounded to 1 digit is rounded to 0
			// ex2: 1.0E-15 => -15 (significant digits) and is close to zero but is not zero
			if (Math.Abs(targetNumber) < double.Epsilon)
			{
				return 0;
			}
			
			// Scale is the next power of ten above |x|: for 1234, scale is 10^4, 0.1234 rounded to
			// 2 places is 0.12, and the result is 1200.
			double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1);
			return scale * Math.Round(targetNumber / scale, digits);
		}

		public static double TruncateToSignificantDigits(this double targetNumber, int digits)
		{
			// Use Abs instead of comparing against 0 because of Significant digits
			// ex: .05 rounded to 1 digit is rounded to 0
			// ex2: 1.0E-15 => -15 (significant digits) and is close to zero but is not zero
			if (Math.Abs(targetNumber) < double.Epsilon)
			{
				return 0;
			}

			// For 1234 with 2 digits, scale is 10^(4-2) = 100 and Truncate(12.34) = 12, giving
			// 1200; negative values truncate toward zero.
			double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1 - digits);
			if (scale < 1)
			{
				double factor = Math.Round(1 / scale);
				return Math.Truncate(targetNumber * factor) / factor;
			}
			return scale * Math.Truncate(targetNumber / scale);
		}

		public static long RoundToSignificantDigits(this long targetNumber, int digits)
		{
			if (targetNumber == 0)
			{
				return 0;
			}
			
			double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1);
			// Math.Round uses banker's rounding by default, so ties round to the even digit; the
			// product is rounded before the cast back to long to remove any floating error.
			return (long)Math.Round(scale * Math.Round(targetNumber / scale, digits));
		}

		public static long TruncateToSignificantDigits(this long targetNumber, int digits)
		{
			if (targetNumber == 0)
			{
				return 0;
			}

			double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(targetNumber))) + 1 - digits);
			// Large longs lose precision past 2^53 in the double arithmetic.
			return (long)(scale * Math.Truncate(targetNumber / scale));
		}
	}
}
