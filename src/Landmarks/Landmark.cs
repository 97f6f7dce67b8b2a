/*
 * Wraps a landmark's catalog data with client-side placed and owned flags and defines the order
 * used for landmark lists. CompareTo puts placed landmarks first, then owned ones, then those on
 * sale by ascending sale price, then the rest by ascending regular price.
 */
using System;
using BoardKings.Landmarks.Data;

namespace BoardKings.Landmarks
{
	public class Landmark : IComparable
	{
		public Landmark(LandmarkData data)
		{
			Data = data;
		}

		public LandmarkData Data { get; private set; }
		public bool IsPlaced { get; set; }
		public bool IsOwned { get; set; }

		/// <summary>
		/// Example: two landmarks that are neither placed, owned nor on sale, priced 50 and 80
		/// gems, compare as -1 from the 50 one, so it sorts first. Two placed, or two owned,
		/// landmarks compare as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			Landmark other = obj as Landmark;

			if (other == null)
			{
				// A null or non-Landmark argument makes this instance sort first.
				return -1;
			}

			// compare placed, owned and purchase price
			if (IsPlaced)
			{
				if (other.IsPlaced)
				{
					return 0;
				}

				return -1;
			}
			if (other.IsPlaced)
			{
				return 1;
			}
			if (IsOwned)
			{
				if (other.IsOwned)
				{
					return 0;
				}

				return -1;
			}
			if (other.IsOwned)
			{
				return 1;
			}
			if (Data.IsOnSale)
			{
				if (!other.Data.IsOnSale)
				{
					return -1;
				}
				if (Data.SalePrice.PremiumCurrency < other.Data.SalePrice.PremiumCurrency)
				{
					return -1;
				}
				
				return 1;
			}
			if (other.Data.IsOnSale)
			{
				return 1;
			}

			if (Data.Price.PremiumCurrency < other.Data.Price.PremiumCurrency)
			{
				return -1;
			}

			return 1;
		}
	}
}
