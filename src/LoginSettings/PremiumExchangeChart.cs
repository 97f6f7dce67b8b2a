/*
 * Turns the share of keys a player already owns into a missing-gem percentage by linear
 * interpolation between nodes sorted by Percentage. GetMissingGems scales that percentage by the
 * full gem price and rounds up.
 */
using System;
using UnityEngine;

namespace BoardKings.LoginSettings
{
	public class PremiumExchangeChart
	{
		public class PremiumExchangeNode
		{
			/// <summary>
			/// Percent of the key price owned, 0 to 100, at which GemRatio applies.
			/// </summary>
			public float Percentage;
			public float GemRatio;
		}

		public PremiumExchangeNode[] Nodes { get; set; }

		public float GetMissingGemsRatio(long playerKeys, long priceKeys)
		{	
			// A zero or negative price means nothing is missing, avoiding division by zero.
			if (priceKeys <= 0)
			{
				return 0;
			}
			
			var keyPercentage = playerKeys * 100f / priceKeys;
			// Owning more keys than the price still counts as 100%.
			keyPercentage = Mathf.Clamp(keyPercentage, 0, 100);

			float missingGemRatio = 0;
			
			for (int i = 0; i < Nodes.Length; i++)
			{
				PremiumExchangeNode node = Nodes[i];
				PremiumExchangeNode nextNode = Nodes[i+1];
				// Stops at the first segment whose end node reaches the percentage. Once the
				// second-to-last node is reached, the last segment is used regardless, so a
				// percentage beyond the final node extrapolates along it.
				if (nextNode.Percentage >= keyPercentage || i >= (Nodes.Length -2))
				{
					// Example: nodes (0,100), (50,50), (100,0); 15 of 60 keys is 25%. The first
					// segment matches, ratio 0.5, giving 75.
					float ratio = (keyPercentage - node.Percentage) / (nextNode.Percentage - node.Percentage);
					
					missingGemRatio = ((nextNode.GemRatio - node.GemRatio) * ratio) + node.GemRatio;
                    break;
				}
			}
			
			return missingGemRatio;
		}

		public int GetMissingGems(long playerKeys, long priceKeys, long totalGemPrice)
		{	
			var missingGemsRatio = GetMissingGemsRatio(playerKeys, priceKeys);
			// The ratio is a percentage, hence the division by 100. Ceiling rounds any fraction
			// up; e.g. 75% of 10 gems is 7.5, which becomes 8.
			var missingGems = Math.Ceiling(missingGemsRatio * totalGemPrice / 100);
			return (int)missingGems;
		}
	}
}
