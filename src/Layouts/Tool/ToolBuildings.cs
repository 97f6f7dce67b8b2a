/*
 * Manages the tool's building markers. It creates them from tiles or from loaded definitions,
 * keeps each building's connectedTiles in step with the tiles that point to it, and draws them as
 * gizmos. CalculateBuildingDrawData rebuilds those lists by scanning every tile in the layout's
 * tile connections, so it has to run after links change, as AddBuilding, GetBuildings and Clear
 * do. The gizmo drawer highlights a building that is in CurrSelection, or that owns a selected
 * tile. It rescans the children when it meets a missing tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Layouts.Definitions;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolBuildings : MonoBehaviour
    {
        /// <summary>
        /// Distance in world units that a new building is placed from its tile, along the negative
        /// of the tile's right axis.
        /// </summary>
        private const float INIT_DISTANCE = 1f;

        public GameObject FabBuilding;
        public List<ToolBuilding> Buildings;

        public ToolLayout Layout;

        public bool ShowGizmos = true;
        public int MinLevel;
        public int MaxLevel;
        public List<IGizmoActiveSelection>  CurrSelection = new List<IGizmoActiveSelection>();

        /// <summary>
        /// Costs buildings times tiles. Each building gets a fresh list of the tiles whose Building
        /// field is that building, so a building no tile points to ends up with an empty list.
        /// </summary>
        public void CalculateBuildingDrawData()
        {
            foreach (var building in Buildings)
            {
                List<ToolDefinitionTile> tilesConnected = new List<ToolDefinitionTile>();
                foreach (var tile in Layout.Connections.Tiles.Tiles)
                {
                    if(tile.Building == building)
                    {
                        tilesConnected.Add(tile);
                    }
                }
                building.connectedTiles = tilesConnected;
            }
        }

        private void OnDrawGizmos()
        {
            if (ShowGizmos == true)
            {
                DrawBuildings();
            }
        }

        private void DrawBuildings()
        {
            foreach (ToolBuilding building in Buildings)
            {

                // Default colour is translucent black. The box width follows the tile count, for
                // example 3 connected tiles give a 3 by 2 by 1 box.
                Gizmos.color = new Color(0, 0, 0, 0.25f);
                Vector3 size = new Vector3(building.connectedTiles.Count, 2, 1);
                // Every match multiplies the size by 1.1 again. A building selected together with
                // two of its own tiles grows by 1.1 cubed, about 1.33.
                foreach (IGizmoActiveSelection itGizmo in CurrSelection)
                {
                    if (itGizmo == building)
                    {
                        Gizmos.color = Color.green;
                        size *= 1.1f;
                    }
                    else
                    {
                        foreach (var item in building.connectedTiles)
                        {
                            if(itGizmo == item)
                            {
                                Gizmos.color = Color.green;
                                size *= 1.1f;
                            }
                        }
                    }
                }

                foreach (ToolDefinitionTile tile in building.connectedTiles)
                {
                    // A null tile triggers a rescan of the children and ends drawing for this and
                    // all remaining buildings this frame. Returning at once also stops the foreach
                    // over a list that GetBuildings has just replaced.
                    if(tile != null && building != null)
                    {
                        Gizmos.DrawLine(tile.transform.position, building.transform.position);
                    }
                    else
                    {
                        GetBuildings();
                        return;
                    }
                }
                
                // Shapes are drawn in building-local space. tempCenter lifts each box so that it
                // rests on the building's origin.
                Gizmos.matrix = Matrix4x4.TRS(building.transform.position, building.transform.rotation, building.transform.localScale);
                string typeName = "Empty";                                             
                Vector3 tempCenter = new Vector3(0, size.y / 2, 0);
                Vector3 stealSize = new Vector3(0.15f, 2, 0.15f);

                // Only Regular and the two Landmark types draw the size box. Steal and Card draw a
                // thin 0.15 post. Townhall, Piggy, Police and Train get only an icon. Any other
                // type keeps the Empty icon.
                switch (building.Type)
                {
                    case TileType.Regular:
                        typeName = "Regular";                        
                        Gizmos.DrawWireCube(tempCenter, size);
                        break;

                    case TileType.Townhall:
                        typeName = "Townhall";
                        break;

                    case TileType.Piggy:
                        typeName = "Coin";
                        break;

                    case TileType.Police:
                        typeName = "Police";
                        break;

                    case TileType.Train:
                        typeName = "Train";
                        break;

                    case TileType.Steal:
                        typeName = "Steal";
                        Gizmos.DrawWireCube(tempCenter, stealSize);
                        break;

                    case TileType.Card:
                        typeName = "Card";                       
                        Gizmos.DrawWireCube(tempCenter, stealSize);
                        break;
                    case TileType.LandmarkRegular:
                    case TileType.LandmarkCard:
                        typeName = "Landmark";                        
                        Gizmos.DrawWireCube(tempCenter, size);
                        break;
                }

                Gizmos.DrawIcon(building.transform.position + Vector3.up * 2, typeName);
                Gizmos.matrix = Matrix4x4.identity;
            }
        }


        /// <summary>
        /// Places the new building INIT_DISTANCE against the tile's right axis, facing along that
        /// axis. It links the tile to the building, registers the building, then recomputes every
        /// list. The tile therefore leaves the list of any building it pointed to before.
        /// </summary>
        public void AddBuilding(ToolDefinitionTile tile)
        {
            var pos = tile.transform.position - tile.Controller.Body.Direction.right * INIT_DISTANCE;
            var rot = Quaternion.LookRotation(tile.Controller.Body.Direction.right);

            var building = Instantiate(FabBuilding, pos, rot, transform);

            var script = building.GetComponent<ToolBuilding>();
            tile.Building = script;
            script.Init(tile);
            Buildings.Add(script);
            CalculateBuildingDrawData();
        }

        /// <summary>
        /// Rebuilds the list from child components only, discarding whatever it held before.
        /// </summary>
        public void GetBuildings()
        {
            Buildings = GetComponentsInChildren<ToolBuilding>().ToList();
            CalculateBuildingDrawData();
        }

        /// <summary>
        /// Removes all child objects, empties the list and asks the scene's ToolTiles to reset
        /// their building links. The recalculation then runs over an empty list.
        /// </summary>
        public void Clear()
        {
            LayoutToolHelper.ClearChilds(transform);
            Buildings.Clear();
            FindObjectOfType<ToolTiles>().ResetBuildingsConnections();
            CalculateBuildingDrawData();
        }

        /// <summary>
        /// Ids follow direct-child order from 0, and names become type plus id, for example
        /// Regular_2. Every direct child is read as a ToolBuilding.
        /// </summary>
        public void SetIdsSequently()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var building = transform.GetChild(i).GetComponent<ToolBuilding>();
                building.Id = i;
                building.name = building.Type + "_" + building.Id;
            }
        }

        /// <summary>
        /// Clear runs first, so existing markers are destroyed before the definitions are
        /// instantiated at their stored position and rotation. Only Id is copied, plus the three
        /// part flags for DefinitionDependency entries. Type is not set and connectedTiles is not
        /// recomputed here.
        /// </summary>
        public void Init(DefinitionBuilding[] buildings)
        {
            Clear();

            foreach (var item in buildings)
            {
                var building = Instantiate(FabBuilding, item.transform.position, item.transform.rotation, transform);
                var script = building.GetComponent<ToolBuilding>();
                script.Id = item.Id;

                var depend = item as DefinitionDependency;
                if (depend != null)
                {
                    script.part_1 = depend.Part_1;
                    script.part_2 = depend.Part_2;
                    script.part_3 = depend.Part_3;
                }

                Buildings.Add(script);
            }
        }

        /// <summary>
        /// Buildings without a body are skipped.
        /// </summary>
        public void SetTheme(IBoardSkinData theme)
        {
            foreach (ToolBuilding building in Buildings)
            {
                if (building.Body == null)
                {
                    continue;
                }
                ThemeUtils.ChangeBoardSkin(building.Body, theme);                
            }
        }
    }
}
