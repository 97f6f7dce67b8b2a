using UnityEngine;

namespace MideRel.Textures.Composites
{
	/// <summary>
	/// Result of loading one texture: the texture (or the fallback) and whether it loaded.
	/// </summary>
	public class TextureLoadData
	{
		public TextureLoadData(bool didLoad, Texture2D texture)
		{
			DidLoad = didLoad;
			Texture = texture;
		}

		public bool DidLoad { get; private set; }
		public Texture2D Texture { get; private set; }
	}
}
