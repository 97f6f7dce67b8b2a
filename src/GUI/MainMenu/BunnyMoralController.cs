/*
 * Swaps the bunny image to the sprite configured for a population moral type, taking the first
 * matching entry; a null list or no match leaves the current sprite unchanged.
 */
using System.Linq;
using BoardKings.PopulationMoral;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainMenu
{
	public class BunnyMoralController : MonoBehaviour
	{
		[SerializeField]
		private BunnyMoralSprite[] _moralTypeToSprites;
		[SerializeField]
		private Image _bunnyImage;
		public void UpdateMoral(PopulationMoralType moralType)
		{
			var moralEmotion = GetBunnyEmotion(moralType);
			if(moralEmotion != null)
			{
				_bunnyImage.sprite = moralEmotion.BunnyEmotion;
			}
		}

		private BunnyMoralSprite GetBunnyEmotion(PopulationMoralType moralType)
		{
			if (_moralTypeToSprites == null)
				{
					return null;
				}
			return _moralTypeToSprites.FirstOrDefault(moralSprite => moralSprite.MoralType == moralType);
		}
	}
}
