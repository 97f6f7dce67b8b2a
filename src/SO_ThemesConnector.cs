using System.Collections.Generic;
using UnityEngine;

using BoardKings.Layouts.Tool;

/// <summary>
/// SO used for fetching all the available themes from the Resources folder 
/// </summary>
[ CreateAssetMenu( 
    fileName = "ThemesConnections",
    menuName = "Data/ThemesConnections",
    order    = 1 
)]
public class SO_ThemesConnector : ScriptableObject {
    public List<string> Folders = new List<string>();

    /// <summary>
    /// Replaces the whole list with the theme folder names found now; entries edited by hand are
    /// lost.
    /// </summary>
    public void GetFolders() {
        Folders = HelperPathes.GetThemesFoldersNames();
    }
}
