/*
 * Unity asset, created from the Scriptables menu, that holds one Color.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Color")]
public class ScriptableColor : ScriptableObject
{
	public Color Color;
}
