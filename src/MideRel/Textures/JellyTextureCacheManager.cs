using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MideRel.Coroutines;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Logs;
using MideRel.Textures.Composites;
using MideRel.Utils;

namespace MideRel.Textures
{
	/// <summary>
	/// A static class for managing downloaded textures
	/// </summary>
	public static class JellyTextureCacheManager
	{
		#region Constants

		/// <summary>
		/// Formatted with the cache file name, so each URL gets one PlayerPrefs entry holding the
		/// date it was last stored.
		/// </summary>
		private const string UNFORMATTED_CACHED_FILE_PLAYERPREFS_KEY = "{0}_cache";

		#endregion
		#region Private variables

		/// <summary>
		/// Cached entries are treated as fresh for this many days after their stored date; the
		/// setter keeps it at 1 or more.
		/// </summary>
		private static int _cacheWindowDays = 7;

		#endregion
		#region Private properties

        /// <summary>
        /// The cache for in-memory textures so that the hard drive cache
        /// wouldn't have to be accessed everytime we want to use the texture
        /// </summary>
        private static readonly Dictionary<string, Texture2D> _textureMemoryCache = new Dictionary<string, Texture2D>();

		#endregion
		#region Public properties

		/// <summary>
		/// Gets or sets the cache window days. When caching stuff, how much time should pass from
		/// the last time it was cached until it should be deleted?
		/// </summary>
		/// <value>The cache window days.</value>
		public static int CacheWindowDays
		{
			get
			{
				return _cacheWindowDays;
			}
			set
			{
				// Zero is refused as well as negatives, so a rejected value leaves the previous
				// window in place.
				if (value <= 0)
				{
					JalsaVio.Log("TextureCacheManager: Attempted to set negative number to CacheWindowDays", LogLevelType.Warn);
					return;
				}

				_cacheWindowDays = value;
			}
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Loads a batch with up to maxConcurrentRequests loads at a time; without cacheTextures the
		/// images come straight from the web and are not cached.
		/// </summary>
		public static IEnumerator GetTextures(string[] textureURLs, float timeoutSeconds, bool cacheTextures, int maxConcurrentRequests)
		{
			return cacheTextures
				? GetTextures(textureURLs, timeoutSeconds, null, true, maxConcurrentRequests)
				: JellyTextureUtil.LoadTexturesFromUrls(textureURLs, timeoutSeconds, null, maxConcurrentRequests);
		}

		/// <summary>
		/// Gets the textures.
		/// </summary>
		/// <returns>The textures.</returns>
		/// <param name="textureURLs">Texture URLs.</param>
		/// <param name="timeoutSeconds">Timeout seconds.</param>
		/// <param name="fallbackTexture">Fallback texture.</param>
		/// <param name="loadFromWebIfNotCachced">If set to <c>true</c> load from web if is not cachced.</param>
		public static IEnumerator GetTextures(string[] textureURLs, float timeoutSeconds = 5, Texture2D fallbackTexture = null, bool loadFromWebIfNotCachced = true, int maxTextureLoadingAtOnce = 1)
		{
			// An empty URL list or a concurrency limit below 1 is a caller error here, unlike
			// JellyTextureUtil which yields empty data instead.
			if (textureURLs == null || textureURLs.Length == 0 || maxTextureLoadingAtOnce < 1)
			{
				throw new Exception("GetTextures: Received invalid parameters.");
			}

			Texture2D[] textures = new Texture2D[textureURLs.Length];
			bool[] didLoad = new bool[textureURLs.Length];
			int loadingTextures = 0;
			int loadedTextures = 0;
			for (int textureIndex = 0; textureIndex < textureURLs.Length; textureIndex++)
			{
				// The check is "greater than", so up to maxTextureLoadingAtOnce + 1 loads can run
				// at once; with the default of 1, two run together.
				while (loadingTextures > maxTextureLoadingAtOnce)
				{
					yield return new WaitForFrame();
				}
				loadingTextures++;

				// The index is passed as the identifier so results land in their original slots
				// even when loads finish out of order.
				JellyCoroutine<TextureLoadDataWithIdentifier> coroutine = JellyMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadDataWithIdentifier>(GetTextureWithIdentifier(textureURLs[textureIndex], timeoutSeconds, fallbackTexture, loadFromWebIfNotCachced, textureIndex));
				coroutine.GotValue += (obj) =>
				{
					// The counters are changed only from this callback, which runs on the main
					// thread through the coroutine system.
					loadingTextures--;
					loadedTextures++;
					int idx = (int)obj.Identifier;
					didLoad[idx] = obj.DidLoad;
					textures[idx] = obj.Texture;
				};
			}

			// Every URL reports back exactly once, so this waits until all slots are filled,
			// including failed ones.
			while (loadedTextures < textureURLs.Length)
			{
				yield return new WaitForFrame();
			}

			yield return new TexturesLoadData(didLoad, textures);
		}

		/// <summary>
		/// Wraps GetTexture so the caller can tell which request a result belongs to.
		/// </summary>
		private static IEnumerator GetTextureWithIdentifier(string textureURL, float timeoutSeconds = 5, Texture2D fallbackTexture = null, bool loadFromWebIfNotCachced = true, object identifier = null)
		{
			JellyCoroutine<TextureLoadData> coroutine = new JellyCoroutine<TextureLoadData>(GetTexture(textureURL, timeoutSeconds, fallbackTexture, loadFromWebIfNotCachced));
			yield return coroutine;

			if (coroutine.Exception != null)
			{
				yield return new TextureLoadDataWithIdentifier(identifier, false, fallbackTexture);
				yield break;
			}

			yield return new TextureLoadDataWithIdentifier(identifier, coroutine.Value.DidLoad, coroutine.Value.Texture);
		}

		/// <summary>
		/// Gets the texture.
		/// </summary>
		/// <returns>The texture.</returns>
		/// <param name="textureURL">Texture URL.</param>
		/// <param name="timeoutSeconds">Timeout seconds.</param>
		/// <param name="fallbackTexture">Fallback texture.</param>
		/// <param name="loadFromWebIfNotCachced">If set to <c>true</c> load from web if is not cachced.</param>
		public static IEnumerator GetTexture(string textureURL, float timeoutSeconds = 5, Texture2D fallbackTexture = null, bool loadFromWebIfNotCachced = true)
		{
			// A null or empty URL never reaches the cache or the web and reports failure with the
			// fallback texture.
			if (string.IsNullOrEmpty(textureURL))
			{
				yield return new TextureLoadData(false, fallbackTexture);
				yield break;
			}
				
			// The stored date only has day precision, so a window of 7 days expires at some time
			// on the seventh day after storing.
			DateTime? textureCache = GetTextureCacheDate(textureURL);
			if (textureCache != null)
			{
				// Pull the texture from cache if the URL has been set to a valid cache file.
				if (textureCache.Value.AddDays(CacheWindowDays) > DateTime.Now)
				{
					// A memory hit is served only while the disk entry is still within the window,
					// so expiry also evicts memory.
					if (_textureMemoryCache.ContainsKey(textureURL))
					{
						yield return new TextureLoadData(true, _textureMemoryCache[textureURL]);
						yield break;
					}

					JellyCoroutine<TextureLoadData> loadCoroutine = new JellyCoroutine<TextureLoadData>(JellyTextureUtil.LoadTextureFromUrl("file://" + GetFilePath(textureURL), timeoutSeconds, fallbackTexture));
						
					yield return loadCoroutine;
					// The disk result is yielded before it is checked, so callers receive the
					// first value even if the load failed.
					yield return loadCoroutine.Value;

					// On a failed disk load the code falls through, deletes the entry and
					// downloads again.
					if (loadCoroutine.Value.DidLoad && _textureMemoryCache.ContainsKey(textureURL) == false)
					{
						_textureMemoryCache.Add(textureURL, loadCoroutine.Value.Texture);
						yield break;
					}
				}
			}

			// Reached when there is no date, the date has expired, or the disk read failed; it
			// drops memory, file and date together.
			DeleteTextureCache(textureURL);
			JalsaVio.Log("No cached image found for '{0}'.", LogLevelType.Trace, textureURL);

			if (loadFromWebIfNotCachced == false)
			{
				yield return new TextureLoadData(false, fallbackTexture);	
				yield break;
			}
				
			// Attempt to download the texture
			JellyCoroutine<TextureLoadData> loadTextureCoroutine = new JellyCoroutine<TextureLoadData>(JellyTextureUtil.LoadTextureFromUrl(textureURL, timeoutSeconds, fallbackTexture));
			yield return loadTextureCoroutine;

			// Download errors are rethrown to the caller instead of being turned into a fallback
			// result.
			if (loadTextureCoroutine.Exception != null)
			{
				JalsaVio.Log("Load texture coroutine failed for '{0}'.", LogLevelType.Trace, textureURL);
				throw loadTextureCoroutine.Exception;
			}

			Texture2D texture = loadTextureCoroutine.Value.Texture;
			// A result equal to the fallback is treated as a miss, and the date is removed so no
			// stale entry points at a missing file.
			if (texture == fallbackTexture)
			{
				JalsaVio.Log("Didn't receieve a texture for '{0}'.", LogLevelType.Trace, textureURL);
				ClearTextureCacheDate(textureURL);
				yield return new TextureLoadData(false, fallbackTexture);
				yield break;
			}
				
			// If the texture was successfully downloaded, cache it.
			if (loadTextureCoroutine.Value.DidLoad)
			{
				StoreTexture(texture, textureURL);
			}
				
			yield return new TextureLoadData(true, texture);
		}
			
		#endregion
		#region Private methods

		/// <summary>
		/// Stores a texture to the HD
		/// </summary>
		/// <param name="toStore">The texture to store.</param>
		/// <param name="textureURL">The URL of the texture.</param>
		private static void StoreTexture(Texture2D toStore, string textureURL)
		{
			// Nothing is written for a null texture or an empty URL, so no date is recorded for
			// them.
			if (toStore == null || string.IsNullOrEmpty(textureURL))
			{
				return;
			}

			JalsaVio.Log("Caching texture '{0}'.", LogLevelType.Trace, textureURL);

			System.IO.FileStream fileStream = null;
			System.IO.BinaryWriter writer = null;
			bool didError = false;
			try
			{
				byte[] pngBytes = toStore.EncodeToPNG();
				String filePath = GetFilePath(textureURL);

				// FileMode.Create overwrites any earlier file for the same URL.
				fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
				writer = new System.IO.BinaryWriter(fileStream);
				writer.Write(pngBytes);
			}
			catch (Exception ex)
			{
				JalsaVio.Log(string.Format("Exception while trying to cache texture:\n{0}\n{1}", ex.Message, ex.StackTrace), LogLevelType.Exception);
				didError = true;
			}
			finally
			{
				// Both are closed in finally so the file handle is released even when encoding or
				// writing throws.
				if (writer != null)	writer.Close();
				if (fileStream != null) fileStream.Close();
			}

			// The date and memory entry are set only after a successful write, so a date never
			// refers to a file that failed to save.
			if (didError == false)
			{
				SetTextureCacheDate(textureURL);
				if (_textureMemoryCache.ContainsKey(textureURL) == false)
				{
					_textureMemoryCache.Add(textureURL, toStore);
				}
			}
		}

		/// <summary>
		/// Hardware-deletes the texture from cache for the given URL.
		/// </summary>
		/// <param name="textureURL">The URL which we should clear from cache.</param>
		public static void DeleteTextureCache(string textureURL)
		{
			if (_textureMemoryCache.ContainsKey(textureURL))
			{
				_textureMemoryCache.Remove(textureURL);
			}

			// Without a stored date the file is left alone, since the date marks whether a file
			// was written.
			DateTime? cacheDate = GetTextureCacheDate(textureURL);
			if (cacheDate == null)
			{
				JalsaVio.Log("DeleteTextureCache: Cached texture not found.", LogLevelType.Trace);
				return;
			}

			// Delete the file if it exists...
			try
			{
				String filePath = GetFilePath(textureURL);
				if (System.IO.File.Exists(filePath))
				{
					System.IO.File.Delete(filePath);
				}
			}
			catch (Exception ex)
			{
				JalsaVio.Log(string.Format("Exception while trying to delete cached texture:\n{0}\n{1}", ex.Message, ex.StackTrace), LogLevelType.Exception);
			}

			// ...and clear the player prefs phone-cache
			ClearTextureCacheDate(textureURL);
			JalsaVio.Log("Deleted cached texture '{0}'.", LogLevelType.Trace, textureURL);
		}

		/// <summary>
		/// Updates the PlayerPrefs cache date for this texture URL.
		/// </summary>
		/// <param name="textureURL">The texture URL to update.</param>
		private static void SetTextureCacheDate(string textureURL)
		{
			JalsaVio.Log("Setting cache date for texture '{0}'.", LogLevelType.Trace, textureURL);
			// Read back with Convert.ToDateTime, so reading and writing have to use the same
			// culture's short date format.
			PlayerPrefs.SetString(GetFilePlayerPrefsKey(textureURL), DateTime.Now.ToShortDateString());
		}

		/// <summary>
		/// Clears the PlayerPrefs cache date for this texture URL.
		/// </summary>
		/// <param name="textureURL">The texture URL to clear.</param>
		private static void ClearTextureCacheDate(string textureURL)
		{
			PlayerPrefs.DeleteKey(GetFilePlayerPrefsKey(textureURL));
		}

		/// <summary>
		/// Retrieves the PlayerPrefs cache date for this texture URL.
		/// If it doesn't exist, returns null.
		/// </summary>
		/// <returns>The texture cache date.</returns>
		/// <param name="textureURL">The texture URL to look up.</param>
		private static DateTime? GetTextureCacheDate(string textureURL)
		{
			string keyValue = PlayerPrefs.GetString(GetFilePlayerPrefsKey(textureURL), string.Empty);
			if (keyValue == string.Empty)
			{
				return null;
			}

			// Throws FormatException if the stored text is not a parseable date.
			return Convert.ToDateTime(keyValue);
		}

		/// <summary>
		/// Gets the PlayerPrefs unformatted cache key for a given URL.
		/// </summary>
		/// <returns>The PlayerPrefs key.</returns>
		/// <param name="textureURL">The URL to return the cache key for.</param>
		private static string GetFilePlayerPrefsKey(string textureURL)
		{
			return string.Format(UNFORMATTED_CACHED_FILE_PLAYERPREFS_KEY, GetFileNameByURL(textureURL));
		}

		/// <summary>
		/// Gets the cache file name corresponding to a texture URL.
		/// </summary>
		/// <returns>The cache file name.</returns>
		/// <param name="textureURL">The URL which will be encoded into a file name.</param>
		private static string GetFileNameByURL(string textureURL)
		{
			// The name comes from string.GetHashCode, so two URLs with the same hash share one
			// file and one PlayerPrefs key.
			return string.Format("{0}.png", textureURL.GetHashCode());
		}

		/// <summary>
		/// Gets the path to the place on the hard drive where a cached 
		/// texture of a given URL is/should be stored.
		/// </summary>
		/// <returns>The file path.</returns>
		/// <param name="textureURL">The URL.</param>
		private static string GetFilePath(string textureURL)
		{
			// The file name is joined to persistentDataPath so the file sits inside it.
			return System.IO.Path.Combine(Application.persistentDataPath, GetFileNameByURL(textureURL));
		}

		#endregion
	}
}
