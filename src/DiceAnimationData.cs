using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains raning dice files for certain game connection. Recorded in the dice animation scene
/// </summary>
[System.Serializable]
public class DiceAnimationData {
    /// <summary>
    /// Recording exported from the dice animation scene. The controllers below match the texture
    /// swaps.
    /// </summary>
    public TextAsset DiceRecordingFile;     //export data
    ///<summary>
    /// Animator controllers. Correpond to texture swaps.
    /// </summary>
    public List<RuntimeAnimatorController> DiceControllers = new List<RuntimeAnimatorController>();

}
