using UnityEngine;

namespace MideRel.Textures.Composites
{
	/// <summary>
	/// A texture result tagged with the caller's identifier (e.g. its index in a batch).
	/// </summary>
	public class TextureLoadDataWithIdentifier : TextureLoadData
	{
		public TextureLoadDataWithIdentifier(object identifier, bool didLoad, Texture2D texture) : base(didLoad, texture)
		{
			Identifier = identifier;
		}

		public object Identifier { get; private set; }
	}
}
