using UnityEngine;

[System.Serializable]
public class BoardLayoutData {
    /// <summary>
    /// Wrapping component for the Board Model.
    /// Its used to prefoperly handle board and glue scale for different layout maps
    /// </summary>
    public GameObject Board;
    /// <summary>
    /// A texture assigned alongside the board model.
    /// </summary>
    public Texture2D Mask;
    /// <summary>
    /// Actuall Model name needed for UI Map to use
    /// </summary>
    public string RendererName;
    /// <summary>
    /// Name used to select the navigation mesh filter for this board.
    /// </summary>
    public string NavMeshFilterName;
}
