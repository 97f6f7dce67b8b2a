using System.Collections.Generic;
using UnityEngine;

using BoardKings.Layouts.Tool;


/// <summary>
/// SO representing the tile configuration. Used for little-er inspector integration; Used again for displaying
/// the available object.
/// </summary>
[ CreateAssetMenu( 
    fileName = "TileConfigData",
    menuName = "Data/AddTileConfig",
    order    = 1 
)]
public class SO_TileConfigData : ScriptableObject
{
    public TileConfigData Data;

    /// <summary>
    /// Rebuilds the tile model list without empty slots; the order of the remaining entries is
    /// kept.
    /// </summary>
    public void RemoveNullShaips() {
        List<GameObject> newList = new List<GameObject>();
        foreach (var item in Data.Models.Tiles) {
            if ( item != null ) {
                newList.Add(item);   
            }
        }
        Data.Models.Tiles = newList;
    }
}
