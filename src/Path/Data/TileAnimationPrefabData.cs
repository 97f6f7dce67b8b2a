/*
 * Serializable pairing of a building type with a tile animation prefab.
 */
using System;
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.Path.Data
{
	[Serializable]
	public class TileAnimationPrefabData
	{
		public BuildingType BuildingType;
		public GameObject TileAnimationPrefab;
	}
}
