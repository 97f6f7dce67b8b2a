/*
 * Editor-side building marker. It keeps the tiles it belongs to, toggles three numbered piece
 * objects inside its body, and pushes broken or occupied state out to those tiles through the
 * layout's tile connections. connectedTiles is filled by Init or by ToolBuildings' recalculation,
 * and it is the list both state setters walk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolBuilding : MonoBehaviour , IGizmoActiveSelection
    {
        public int Id;
        public int LevelStart;
        public int LevelVisualTests;
        public TileType Type;
        public GameObject Body;
        public bool isBroken;
        public bool isOccupyed;

        public bool part_1 = true;
        public bool part_2 = true;
        public bool part_3 = true;

        public List<ToolDefinitionTile> connectedTiles = new List<ToolDefinitionTile>();
        public int VariationIndex;

        /// <summary>
        /// Copies the id and type from the tile. If the tile already points to a building, that
        /// building's tile list is reset to hold just this tile.
        /// </summary>
        public void Init(ToolDefinitionTile tile)
        {
            Id = tile.Id;
            Type = tile.Type;
            if (tile.Building != null)
            {
                tile.Building.connectedTiles.Clear();
                tile.Building.connectedTiles.Add(tile);
            }
            gameObject.name = "Building_" + Id;
        }

        /// <summary>
        /// Does nothing when Body is null. Every descendant is checked, inactive ones included, and
        /// matching is by substring of the child name. So every child whose name contains Piece_1
        /// follows part_1, and likewise for the other two.
        /// </summary>
        public void OnPartActiveStatuseChanged()
        {
            string[] names = new string[3]
            {
                "Piece_1",
                "Piece_2",
                "Piece_3"
            };
            bool[] parts = new bool[3]
            {
                part_1,
                part_2,
                part_3
            };

            if(Body != null)
            {
                Transform[] childs = Body.GetComponentsInChildren<Transform>(true);
                for (int iPart = 0; iPart < parts.Length; iPart++)
                {
                    foreach (Transform child in childs)
                    {
                        if(child.name.Contains(names[iPart]))
                        {
                            child.gameObject.SetActive(parts[iPart]);
                        }
                    }
                }
            }
        }

        public bool IsOneTileBuilding()
        {
            return connectedTiles.Count == 1;
        }

        /// <summary>
        /// Destroys the body at once. The Body field is not reassigned, but Unity reports a
        /// destroyed object as equal to null.
        /// </summary>
        public void ClearBody()
        {
            if (Body != null)
            {
                DestroyImmediate(Body);
            }
        }

        /// <summary>
        /// Stores the flag and marks every connected tile Broken or None. With no connected tiles,
        /// only the flag changes.
        /// </summary>
        public void SetBrokenState(bool broken,ToolLayout layout)
        {
            isBroken = broken;

            foreach (ToolDefinitionTile tile in connectedTiles)
            {
                layout.Connections.Tiles.
                    SetStateBroken(tile, isBroken ?
                    TileBrokenStateType.Broken : TileBrokenStateType.None);
            }
        }

        /// <summary>
        /// Unlike SetBrokenState, this writes the occupy state on each tile itself before telling
        /// the tile collection to apply it.
        /// </summary>
        public void SetOccupyState(bool occupy, ToolLayout layout)
        {
            isOccupyed = occupy;

            foreach (ToolDefinitionTile tile in connectedTiles)
            {
                tile.OccupyState = isOccupyed ? TileOccupyStateType.Occupied : TileOccupyStateType.None;
                layout.Connections.Tiles.SetStateOccupy(tile);
            }
        }
    }
}
