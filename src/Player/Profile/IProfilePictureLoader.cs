/*
 * Provides profile picture loaders for a player or a URL, caches players from paired URL and id
 * arrays, and offers a default avatar.
 */
using System;
using UnityEngine;

namespace BoardKings.Player.Profile
{
	public interface IProfilePictureLoader
	{
		/// <summary>
		/// Settable callback through which the loader hands over a sprite.
		/// </summary>
		Action<Sprite> UpdateSprite { get; set; }
	}
    
	public interface IProfilePictureProvider
	{
		Sprite DefaultAvatar { get; }

		void CachePlayers (string[] pictureUrls, string[] pictureIds);

		IProfilePictureLoader GetProfilePictureLoader (BasePlayer player);

		IProfilePictureLoader GetProfilePictureLoader (string fullURL);
	}
}
