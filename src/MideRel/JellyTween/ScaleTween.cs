using UnityEngine;

namespace MideRel.JellyTween
{
	/// <summary>
	/// Tweens the local scale (IsLocal does not apply to scale).
	/// </summary>
	public class ScaleTween : Vector3JellyTween
	{
		protected override Vector3 GetValue()
		{
			return transform.localScale;
		}

		protected override void SetValue(Vector3 value)
		{
			transform.localScale = value;
		}
	}
}
