/*
 * Downloads textures over WWW as coroutines. LoadTexturesFromUrls starts one
 * LoadTextureFromUrlWithIdentifier per URL on the shared helper object, and each of these wraps
 * LoadTextureFromUrl. The identifier carries the array index, so each result lands in its own slot
 * whatever order the loads finish in. The batch waits frame by frame until every callback has
 * counted in, then yields a single TexturesLoadData.
 */
using System.Collections;
using UnityEngine;
using MideRel.Coroutines;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Logs;
using MideRel.Textures.Composites;
using MideRel.Utils;

namespace MideRel.Textures
{
	public static class JellyTextureUtil
	{
		public static IEnumerator LoadTexturesFromUrls(string[] textureUrls, float maxTimeoutSecondsPerTexture = 15, Texture2D fallbackTexture = null, int maxTextureLoadingAtOnce = 1)
		{
			// Null or empty input, or a limit below one, yields a result whose two arrays are both
			// null instead of throwing.
			if (textureUrls == null || textureUrls.Length == 0 || maxTextureLoadingAtOnce < 1)
			{
				yield return new TexturesLoadData(null, null);
				yield break;
			}

			Texture2D[] textures = new Texture2D[textureUrls.Length];
			bool[] didLoad = new bool[textureUrls.Length];
			int loadingTextures = 0;
			int loadedTextures = 0;
			for (int textureIndex = 0; textureIndex < textureUrls.Length; textureIndex++)
			{
				while (loadingTextures > maxTextureLoadingAtOnce)
				{
					yield return new WaitForFrame();
				}
				loadingTextures++;

				JellyCoroutine<TextureLoadDataWithIdentifier> coroutine = JellyMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadDataWithIdentifier>(LoadTextureFromUrlWithIdentifier(textureUrls[textureIndex], maxTimeoutSecondsPerTexture, fallbackTexture, textureIndex));
				// The callback writes into the slot named by the identifier. For URLs [a, b] where
				// b finishes first, b still lands at index 1. The callback then frees a loading
				// slot and adds to the finished count.
				coroutine.GotValue += (obj) =>
				{
					int idx = (int)obj.Identifier;
					textures[idx] = obj.Texture;
					didLoad[idx] = obj.DidLoad;
					loadingTextures--;
					loadedTextures++;
				};
			}

			// Ends once the finished count equals the number of URLs.
			while (loadedTextures < textureUrls.Length)
			{
				yield return new WaitForFrame();
			}

			yield return new TexturesLoadData(didLoad, textures);
		}

		/// <summary>
		/// Tags one load with the caller's identifier and passes DidLoad and Texture through
		/// unchanged.
		/// </summary>
		private static IEnumerator LoadTextureFromUrlWithIdentifier(string textureUrl, float maxTimeoutSeconds = 15, Texture2D fallbackTexture = null, object identifier = null)
		{
			JellyCoroutine<TextureLoadData> coroutine = new JellyCoroutine<TextureLoadData>(JellyTextureUtil.LoadTextureFromUrl(textureUrl, maxTimeoutSeconds, fallbackTexture));
			yield return coroutine;

			yield return new TextureLoadDataWithIdentifier(identifier, coroutine.Value.DidLoad, coroutine.Value.Texture);
		}

		public static IEnumerator LoadTextureFromUrl(string textureUrl, float maxTimeoutSeconds = 15, Texture2D fallbackTexture = null)
		{
			using(WWW textureGetter = new WWW(textureUrl))
			{
				WaitForWWW wwwWait = new WaitForWWW(textureGetter, maxTimeoutSeconds);
				yield return wwwWait;

				// On timeout the fallback texture is returned with DidLoad false. The same happens
				// on an error, a null texture or an 8x8 texture.
				if (wwwWait.DidTimeout)
				{
					JalsaVio.Log("Texture loading timed out.", LogLevelType.Error, textureUrl);
					yield return new TextureLoadData(false, fallbackTexture);
					yield break;
				}

				// An 8x8 texture is treated as a failed download, as are any reported error text
				// and an empty response. Each read of texture makes a new one, so it is read once.
				Texture2D texture = string.IsNullOrEmpty(textureGetter.error) ? textureGetter.texture : null;
				if (texture == null || (texture.width == 8 && texture.height == 8))
				{
					JalsaVio.Log("Failed to load texture from URL.", LogLevelType.Error, textureUrl);
					yield return new TextureLoadData(false, fallbackTexture);	
					yield break;
				}
					
				yield return new TextureLoadData(true, texture);
			}
		}
	}
}
