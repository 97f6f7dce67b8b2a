using System.Collections.Generic;
using UnityEngine;

using BoardKings.Layouts.Tool;
using BoardKings.Layouts.Definitions;
using MiniGames;

/// <summary>
/// Static list of items required for launching a game using a certain glue layout
/// </summary>
[CreateAssetMenu(fileName = "Connections", menuName = "Data/Add Layout Connections", order = 1)]
public class SO_LayoutConnections : ScriptableObject
{
    /// <summary>
    /// Identifier of this layout connection.
    /// </summary>
    public string               Id;         
    public string               Name;       //for UI usage only
    public int                  Version;
    public DefinitionLayout     Layout;
    /// <summary>
    /// Size of the outer glue around the layout.
    /// </summary>
    public int                  OuterGlueSize;
    
    public Sprite               MayorPortrait;
    public GameObject           MayorChat;

    [System.Obsolete("Please use the SupportedLayoutGames field")]
    public MiniGameExportData LayoutGame;
    
    /// <summary>
    /// Supported game modes in layouts like: Diwali, UnderWater and etc
    /// </summary>
    public List<MiniGameExportData> SupportedLayoutGames;

    //used to overwrite default game mayor model
    [Header("Optional")]
    [Tooltip("You can override the default mayor by attaching it here")]
    public GameObject           MayorBunny;
    /// <summary>
    /// Optional; when empty, the default dice recordings are used.
    /// </summary>
    [Tooltip("You can override dice recordings by attaching their export Text Asset data here")]
    public DiceAnimationData[]  DiceRecordingFiles;

    /// <summary>
    /// Hidden from the inspector, so it is set from code rather than by hand.
    /// </summary>
    [HideInInspector]
    public bool IsHaveRaningDice;
    public BoardLayoutData       BoardData = new BoardLayoutData();
}
