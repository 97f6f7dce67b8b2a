/*
 * Builds and edits a board layout made of tiles instantiated from BaseTileFab as children of this
 * object. Tiles mirrors those children: GetTiles rebuilds it in child order and sets each Id to
 * the child index, and every builder calls it at the end. Each new tile gets a ToolDefinitionTile
 * holding its saved settings, a TileController that renders model, type, progress and UVs, and a
 * HelperRedirectFocus on its model pointing back to it. Batch operations loop over Tiles and push
 * state into each controller, taking materials from GetMaterialByState. Init, InitController and
 * SetTheme call PrepareThemedMaterials before materials are requested.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using BoardKings.Path.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
	public class ToolTiles : BaseTiles
	{
		/// <summary>
		/// Used by SetPartyColors: sin(...) * HALF + HALF maps [-1, 1] to [0, 1], and multiplying
		/// by MAX_COLOR_OFFSET keeps the tint added to red and green within [0, 0.06].
		/// </summary>
		private const float MAX_COLOR_OFFSET = .06f;
		private const float HALF = .5f;

		public string LayoutName = "Layout_00";
		public ToolLayout Layout;
		public List<ToolDefinitionTile> Tiles;
		public GameObject BaseTileFab;
		public TileType TypeForAll;
		public TileActiveProgressType ActiveProgressType;
		public TileAtRiskStateType AtRiskState;
		public float SnapMargin;
		public string LastModelName;
		public bool drawGizmos;
		public DistrictsColorsTool Colors;
		public string modelNameForCircle = string.Empty;
		public float progressValue;

		public void InitController(ThemeTileData themeData)
		{
			PrepareThemedMaterials(themeData);
		}

		/// <summary>
		/// Copies each tile's live direction rotation into its definition so that it is stored with
		/// the layout; null entries are skipped.
		/// </summary>
		public void GetDirections()
		{
			foreach (ToolDefinitionTile item in Tiles) {
				if (item != null)
					item.Direction = item.Controller.Body.Direction.rotation;
			}
		}

		/// <summary>
		/// The first GetTiles makes the placement of the new tile depend on the current children.
		/// After AddTile the list is rebuilt so that the new tile receives its child-index Id.
		/// </summary>
		public void AddNewTile()
		{
			GetTiles();
			LayoutToolHelper.GetContiguousTransformation(Tiles, out Vector3 positionOut, out Quaternion rotationOut);
			AddTile(0, positionOut, rotationOut);
			GetTiles();
			SetIds();
		}

		public void GetTiles()
		{
			Tiles.Clear();
			for (int i = 0; i < transform.childCount; i++) {
				ToolDefinitionTile definitionTile = transform.GetChild(i).GetComponent<ToolDefinitionTile>();
				if (definitionTile != null) { 
					Tiles.Add(definitionTile);
					// Id is the child index, not the count of tiles found: children [tile, other,
					// tile] get Ids 0 and 2.
					definitionTile.Id = i;
				}
			}
		}

		private void AddTile(int id, Vector3 position, Quaternion rotation)
		{
			GameObject tileObj = Instantiate(BaseTileFab, position, rotation);
			// Parenting under this transform is what lets GetTiles find the tile later.
			tileObj.transform.parent = transform;
			ToolDefinitionTile tile = tileObj.AddComponent<ToolDefinitionTile>();
			tile.Controller = tile.GetComponent<TileController>();

			string modelName = LastModelName;
			// Only an empty LastModelName falls back to the first configured tile model.
			if (modelName == string.Empty)
				modelName = ConfigData.Data.Models.Tiles[0].name;

			tile.ModelName = modelName;
			tile.Controller.SetModel(modelName);
			tile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), false, modelName);

			HelperRedirectFocus helper = tile.Controller.Body.Model.AddComponent<HelperRedirectFocus>();
			helper.Tile = tile;

			// The tile is appended directly; AddNewTile then rebuilds the list, so it is not
			// counted twice.
			Tiles.Add(tile);
		}

		public void Clear()
		{
			LayoutToolHelper.ClearChilds(transform);
			Tiles.Clear();
		}

		public void SetTypeToAll(TileType type)
		{
			foreach (ToolDefinitionTile tile in Tiles)
                SetTileType(tile, type);
		}

		public void ChangeModel(ToolDefinitionTile tile, string modelName)
		{
			tile.ChangeModel(modelName, GetMaterialByState(tile), tile);
		}

		public void SetAtRiskTypeToAll(TileAtRiskStateType type)
		{
			foreach (ToolDefinitionTile tile in Tiles)
				tile.Controller.Body.SetAtRiskState(type);
		}

		public void SetProgressSideToAll(TileActiveProgressType type)
		{
			foreach (ToolDefinitionTile tile in Tiles) {
				tile.ActiveProgress = type;
				tile.Controller.SetActiveProgressType(type);
			}
		}

		public void SetIds()
		{
			GetTiles();
		}

		public void UpdateModels()
		{
			foreach (ToolDefinitionTile tile in Tiles)
				tile.Controller.SetModel(tile.GetComponent<ToolDefinitionTile>().ModelName);
		}

		/// <summary>
		/// Snaps tiles id+1 through id+frontCount-1, each onto the one before it, wrapping indices
		/// with Mathf.Repeat. With 10 tiles, id 8 and frontCount 4, tiles 9, 0 and 1 snap to 8, 9
		/// and 0; a frontCount of 1 or less does nothing.
		/// </summary>
		public void SnapSequently(int id, int frontCount)
		{
			for (int i = id + 1; i < id + frontCount; i++)
				AllignToPreviusTile(Tiles[(int)Mathf.Repeat(i, Tiles.Count)], Tiles[(int)Mathf.Repeat(i - 1, Tiles.Count)], false);
		}

		Transform GetMinDot(List<Transform> items, Transform director)
		{
			Transform item = null;
			float minDot = 1;
			foreach (Transform _item in items) {
				// The dot product is negative for a helper in front of the director and positive
				// for one behind it, so the minimum picks the helper furthest in front.
				float val = Vector3.Dot((director.position - _item.position).normalized, director.forward);
				if (val < minDot) {
					minDot = val;
					item = _item;
				}
			}
			return item;
		}

		Transform GetMaxDot(List<Transform> items, Transform director)
		{
			Transform item = null;
			// Starting at 0 means only helpers behind the director can be chosen; when none is
			// behind, null is returned.
			float maxDot = 0;
			foreach (Transform _item in items) {
				float val = Vector3.Dot((director.position - _item.position).normalized, director.forward);
				if (val > maxDot) {
					maxDot = val;
					item = _item;
				}
			}
			return item;
		}

		/// <summary>
		/// Moves the tile so that its rear helper faces the front helper of snapTile, with
		/// SnapMargin of space on each side. A temporary parent is placed at the tile's helper
		/// facing against it, the tile is attached, and then the parent is moved onto the snap
		/// helper so the tile is carried along. flipDirection first turns the tile's direction 180
		/// degrees about its up axis, which changes which helpers count as front and rear.
		/// </summary>
		public void AllignToPreviusTile(ToolDefinitionTile tile, ToolDefinitionTile snapTile, bool flipDirection)
		{
			TileController t = tile.Controller;

			Transform point = null;
			Transform snap = null;

			if (snapTile == null)
				return;

			if (flipDirection)
				t.Body.Direction.RotateAround(t.Body.Direction.position, t.Body.Direction.up, 180);

			point = GetMaxDot(tile.Controller.Body.Helpers, tile.Controller.Body.Direction);
			snap = GetMinDot(snapTile.Controller.Body.Helpers, snapTile.Controller.Body.Direction);

			ToolTiles tiles = FindObjectOfType<ToolTiles>();
			// The list is read before the tile is moved out of the hierarchy, so it still holds
			// every tile in its original order.
			tiles.GetTiles();
			GameObject tmpParent = new GameObject();

			tmpParent.transform.position = point.position - point.forward * SnapMargin;
			tmpParent.transform.rotation = Quaternion.LookRotation(-point.forward);

			t.transform.parent = tmpParent.transform;

			tmpParent.transform.position = snap.position - snap.forward * SnapMargin;
			tmpParent.transform.rotation = Quaternion.LookRotation(snap.forward);

			// Setting a parent appends the child last, so re-attaching in list order puts the
			// moved tile back at its old child index.
			foreach (ToolDefinitionTile item in tiles.Tiles) {
				item.transform.parent = null;
				item.transform.parent = tiles.transform;
			}

			DestroyImmediate(tmpParent);
		}

		public void AlignUvs()
		{
			foreach (ToolDefinitionTile tile in Tiles) {
				bool flip = false;
				// The UVs are flipped when the path direction points against the tile's own
				// forward axis.
				float dot = Vector3.Dot(tile.Controller.Body.Direction.forward, tile.transform.forward);
				if (dot < 0)
					flip = true;
				tile.Controller.SetTileType(tile.Type, GetMaterialByState(tile), flip, tile.ModelName);
				tile.FlipUV = flip;
			}
		}

		public void FlipProgressUvs(bool flip)
		{
			foreach (ToolDefinitionTile tile in Tiles) {
				// Each call toggles the flag on every tile and reapplies the progress UVs from the
				// new value.
				tile.FlipUVProgress = tile.FlipUVProgress ? false : true;
				tile.Controller.SetProgressUv(tile.FlipUVProgress, tile.ModelName);
			}
		}

		/// <summary>
		/// Rebuilds the layout from saved definitions, copying every stored field and restoring the
		/// controller's model, type, direction, progress side and progress UVs. The Ids copied here
		/// are then overwritten by GetTiles with child indices.
		/// </summary>
		public void Init(DefinitionTile[] tiles, ThemeTileData themeData)
		{
			Clear();
			PrepareThemedMaterials(themeData);
			foreach (DefinitionTile tile in tiles) {
				GameObject tileObj = Instantiate(BaseTileFab, tile.transform.position, tile.transform.rotation);
				tileObj.transform.parent = transform;
				TileController controller = tileObj.GetComponent<TileController>();
				ToolDefinitionTile defTile = tileObj.AddComponent<ToolDefinitionTile>();
				defTile.Controller = controller;
				defTile.Id = tile.Id;

				defTile.Type = tile.Type;
				defTile.FlipUV = tile.FlipUV;
				defTile.FlipUVProgress = tile.FlipUVProgress;
				defTile.ModelName = tile.ModelName;
				defTile.ActiveProgress = tile.ActiveProgress;
				defTile.StepData = tile.StepData;

				controller.SetModel(tile.ModelName);
				controller.SetTileType(defTile.Type, GetMaterialByState(defTile), defTile.FlipUV, defTile.ModelName);
				controller.Body.Direction.rotation = tile.Direction; 
				controller.SetActiveProgressType(tile.ActiveProgress);
				controller.SetProgressUv(defTile.FlipUVProgress, defTile.ModelName);


				HelperRedirectFocus helper = controller.Body.Model.AddComponent<HelperRedirectFocus>();
				helper.Tile = defTile;
			}
			GetTiles();
		}

		public void ResetBuildingsConnections()
		{
			foreach (ToolDefinitionTile tile in Tiles)
				tile.Building = null;
		}

		public void InitTilesInRectangle(int count)
		{
			Clear();
			float distanceBetweenTiles = 1f;

			// Integer division: count 10 gives 2 tiles per side, so 8 tiles in total, and any
			// count below 4 creates none.
			int sizePerSide = count / 4;
			float degreesPerSide = 90;
			float ofcenter = (float)sizePerSide / 2f;
			Vector3 angleRotation = Vector3.zero;

			for (int side = 0; side < 4; side++) {

				// The four sides face -90, 0, 90 and 180 degrees about the up axis.
				angleRotation = Vector3.up * (side * degreesPerSide - 90);

				for (int t = 0; t < sizePerSide; t++) {
					GameObject tileObj = Instantiate(BaseTileFab);
					tileObj.transform.parent = transform;
					tileObj.transform.rotation = Quaternion.Euler(angleRotation);
					// The position is computed from the side's rotation. The corner tile's
					// rotation is changed only afterwards, so its placement does not follow it.
					tileObj.transform.position = t * distanceBetweenTiles * tileObj.transform.forward - (tileObj.transform.right + tileObj.transform.forward) * ofcenter;

					ToolDefinitionTile tile = tileObj.AddComponent<ToolDefinitionTile>();
					tile.Controller = tile.GetComponent<TileController>();

					string modelName = ConfigData.Data.Models.Tiles[3].name;
					// The first tile of each side is a corner; it needs a model named
					// Tile_Model_03_1 in the config, since Find returns null and .name would then
					// throw. All other tiles use the fourth configured model.
					if (t == 0) {
                        modelName = ConfigData.Data.Models.Tiles.Find(x => x.name == "Tile_Model_03_1").name;
						tileObj.transform.rotation = Quaternion.Euler(Vector3.up * (180 + 90 * side));
					}

					tile.ModelName = modelName;
					tile.Controller.SetModel(modelName);
					tile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), false, modelName);

					HelperRedirectFocus helper = tile.Controller.Body.Model.AddComponent<HelperRedirectFocus>();
					helper.Tile = tile;
				}
			}
			GetTiles();
			SetIds();
		}

		/// <summary>
		/// Tiles are spaced 360 / count degrees apart at radius, so count must not be 0. Like the
		/// other builders, Tiles is refreshed at the end.
		/// </summary>
		public void InitTilesInCircle(int count, float radius, string modelName)
		{
			Clear();
			float distanceBetweenTiles = 360f / count;

			for (int i = 0; i < count; i++) {
				GameObject tileObj = Instantiate(BaseTileFab);
				tileObj.transform.parent = transform;
				tileObj.transform.rotation = Quaternion.Euler(Vector3.up * i * distanceBetweenTiles);
				// The tile sits at radius along Vector3.left turned by its angle about the up axis
				// and also faces that angle; count 8 gives a 45 degree step.
				tileObj.transform.position = Vector3.zero + Quaternion.Euler(Vector3.up * i * distanceBetweenTiles) * Vector3.left * radius;

				ToolDefinitionTile tile = tileObj.AddComponent<ToolDefinitionTile>();
				tile.Controller = tile.GetComponent<TileController>();

				tile.ModelName = modelName;
				tile.Controller.SetModel(modelName);
				tile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), false, modelName);

				HelperRedirectFocus helper = tile.Controller.Body.Model.AddComponent<HelperRedirectFocus>();
				helper.Tile = tile;
			}
			GetTiles();
		}

		public void SetTheme(ThemeTileData themeData)
		{
			PrepareThemedMaterials(themeData);
			foreach (ToolDefinitionTile tile in Tiles) {
				// Only regular and fixed tiles get the new body material; other types keep what
				// they show.
				if (Types.IsRegular(tile.Type))
					tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body);

				if (Types.IsFixed(tile.Type))
					tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body);
			}
		}

		public void FlipDirections()
		{
			foreach (ToolDefinitionTile tile in Tiles) {
				// LookRotation uses world up, so the direction is turned to face the other way and
				// any tilt or roll is dropped.
				Quaternion dir = Quaternion.LookRotation(tile.Controller.Body.Direction.transform.forward * -1);
				tile.Controller.Body.Direction.transform.rotation = dir;
			}
		}

		/// <summary>
		/// The first tile stays in place as child 0. The others are detached, renumbered as Count -
		/// Id (with 5 tiles, Ids 1 to 4 become 4 to 1) and re-attached in reverse, giving child
		/// order 0, 4, 3, 2, 1. print logs each old and new Id.
		/// </summary>
		public void ReverseTilesSequence()
		{
			List<ToolDefinitionTile> _tiles = new List<ToolDefinitionTile>(Tiles);
			_tiles.RemoveAt(0);
			foreach (ToolDefinitionTile tile in _tiles) {
				tile.transform.parent = null;
				print(tile.Id+", to "+(Tiles.Count - tile.Id));
				tile.Id = Tiles.Count - tile.Id;
			}

			_tiles.Reverse();

			foreach (ToolDefinitionTile tile in _tiles) {
				tile.transform.parent = transform;
			}
		}

		public void RandomizeRegularTilesVariations()
		{
			foreach (ToolDefinitionTile tile in Tiles) {
				// Regular tiles are given default tile materials again while keeping their UV flip
				// and model; other types are left unchanged.
				if (Types.IsRegular(tile.Type))
					tile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), tile.FlipUV, tile.ModelName);
			}
		}

		void OnDrawGizmos()
		{
			if (!drawGizmos)
				return;

			foreach (ToolDefinitionTile tile in Tiles) {
				// A null entry means a child was destroyed; the list is rebuilt and the loop
				// stops, because enumeration must not continue over a list that has just been
				// rebuilt.
				if (tile != null) {
					Vector3 pos = tile.Controller.Body.Direction.position + Vector3.up * .1f;
					Gizmos.color = Color.green;
					Gizmos.DrawLine(pos, pos + tile.Controller.Body.Direction.forward * .5f);

					// Tiles without a Building get a NoConnections icon drawn above them.
					if (tile.Building == null)
						Gizmos.DrawIcon(tile.transform.position + Vector3.up * .2f, "NoConnections");

				} else {
					GetTiles();
					break;
				}
			}
		}

		public void SetTileType(ToolDefinitionTile tile, TileType type)
		{
			// The type is set before GetMaterialByState(tile) is called, so that call receives the
			// updated tile.
			tile.Type = type;
			tile.Controller.SetTileType(type, GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
		}

		public void SetProgressColors(ToolDefinitionTile tile, Color color)
		{
			tile.Controller.SetProgressColors(color);
		}

		public void SetStateBroken(ToolDefinitionTile tile, TileBrokenStateType brokenState)
		{
			// BrokenState is stored first, and the tile's current type is then reapplied with the
			// material chosen for it.
			tile.BrokenState = brokenState;
			tile.Controller.SetTileType(tile.Type, GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
		}

		public void SetStateOccupy(ToolDefinitionTile tile)
		{
			tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body);
		}

		public void SetDistricts()
		{
			// c is not reset per tile: a tile that is not a dependency gets the colour set most
			// recently, which is white until the first dependency tile.
			Color c = Color.white; 

			foreach (ToolDefinitionTile tile in Tiles) {
				if (Types.IsDependency(tile.Type)) {
					switch (Types.ConvertTileTypeToDistrict(tile.Type))
					{
						case DistrictType.Empty: c = Colors.Empty; break;
						case DistrictType.Police: c = Colors.Police; break;
						case DistrictType.Piggy: c = Colors.Piggy; break;
						case DistrictType.Train: c = Colors.Train; break;
						case DistrictType.TownHall: c = Colors.TownHall; break;
					}
				}
				tile.Controller.SetProgressColors(c);
			}
		}

		/// <summary>
		/// Each tile takes a random colour from the list, nudged in red and green by up to
		/// MAX_COLOR_OFFSET according to its position.
		/// </summary>
		public void SetPartyColors(List<Color> colors)
		{
			foreach (ToolDefinitionTile tile in Tiles) {

				Color c = colors[tile.Id % colors.Count];
				c = colors[UnityEngine.Random.Range(0, colors.Count)];
				Vector3 pos = tile.transform.position;
				// Red and green get the same offset; a tile whose coordinates sum to 0 has sin 0
				// and gets 0.5 * 0.06 = 0.03 added to each.
				c.r += (Mathf.Sin(pos.x + pos.y + pos.z) * HALF + HALF) * MAX_COLOR_OFFSET;
				c.g += (Mathf.Sin(pos.x + pos.y + pos.z) * HALF + HALF) * MAX_COLOR_OFFSET;

				// Fixed tiles encode their type in alpha through MeshHelper.TypeToAlpha,
				// overriding the random colour's alpha.
				if (Types.IsFixed(tile.Type))
					c.a = MeshHelper.TypeToAlpha(tile.Type);

				// sharedMesh is the mesh asset itself, so the vertex colours change for every
				// object that uses it.
				Mesh mesh = tile.Controller.Body.Model.GetComponent<MeshFilter>().sharedMesh;
				mesh.colors = TilesMeshCtrl.SetColors(c, mesh.vertices);
			}
		}

		public void ResetColors()
		{
			// Reapplying type and material brings back the standard look after SetDistricts or
			// SetPartyColors.
			foreach (ToolDefinitionTile tile in Tiles)
				tile.Controller.SetTileType(tile.Type, GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
		}
	}
}
