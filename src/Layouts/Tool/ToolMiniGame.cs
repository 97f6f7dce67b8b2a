/*
 * Spawns one mini game prefab under this object for editing and attaches a tool data holder
 * converted from the prefab's export data. Init clears earlier children first, so only the latest
 * game remains.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolMiniGame : MonoBehaviour
    {
        public string MiniGameName;
        // Hold actual data to edit
        public global::MiniGames.MiniGameDataHolderTool MiniGame;
        // Hold available games
        public List<global::MiniGames.MiniGameExportData> MiniGames;

        public void Init(global::MiniGames.MiniGameExportData data)
        {
            Clear();

            if (data != null)
            {
                GameObject fab = Instantiate(data.gameObject, transform.position, Quaternion.identity, transform);
                fab.name = "MiniGamePrefab";
                global::MiniGames.MiniGameDataHolderTool miniGameDataHolder = fab.AddComponent<global::MiniGames.MiniGameDataHolderTool>();
                global::MiniGames.MiniGameExportData prefab = fab.GetComponent<global::MiniGames.MiniGameExportData>();
                miniGameDataHolder.Data = global::MiniGames.MiniGameConvertor.ExportDataToToolData(prefab);
                MiniGame = miniGameDataHolder; 
                // The export component is removed from the copy after conversion, so only the tool
                // holder's data stays on it.
                DestroyImmediate(prefab);
            }
        }

        public void Clear()
        {
            LayoutToolHelper.ClearChilds(transform);
        }
    }
}
