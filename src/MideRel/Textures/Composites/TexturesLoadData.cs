using UnityEngine;

namespace MideRel.Textures.Composites
{
	/// <summary>
	/// Result of a batch: per url, whether it loaded and its texture, in the order of the urls.
	/// </summary>
	public class TexturesLoadData
	{
		public TexturesLoadData(bool[] didLoad, Texture2D[] textures)
		{
			DidLoad = didLoad;
			Textures = textures;
		}

		public bool[] DidLoad { get; private set; }
		public Texture2D[] Textures { get; private set; }
	}
}
