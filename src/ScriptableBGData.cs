/*
 * Unity asset holding a background gradient texture and a transition gradient texture.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Backgound Data")]
public class ScriptableBGData : ScriptableObject
{
    public Texture BackgroundGradient;
    public Texture TransitionGradient;
}
