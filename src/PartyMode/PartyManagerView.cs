/*
 * Drives the party look through global shader values and a disco ball object: darkness color and
 * level, a dots texture with its scale and speed, and the ball's visibility. Initialize pushes the
 * configured values, hides the ball and sets darkness to 0, after which the mediator toggles
 * darkness and the ball.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.PartyMode
{
	public class PartyManagerView : View
	{
		public List<Color> TilePartyColors { get { return _tilePartyColors; } }

		[SerializeField] private Texture2D    _discoDots;
		[SerializeField] private float        _discoDotsSpeed = 3.0f;
		[SerializeField] private float        _discoDotsScale = 0.12f;
		[SerializeField] private GameObject   _discoBall;
		[SerializeField] private List<Color>  _tilePartyColors;
		[SerializeField] private Color        _darknessColor;
		[SerializeField] private float        _maximumDarknessLevel     = 0.5f;
		[SerializeField] private float        _darknessAnimationDuration = 1.0f;

		[PostConstruct]
		public void Initialize()
		{
			Shader.SetGlobalColor("_DurkGlobalColor", _darknessColor);
			SetGlobalPartyDotsTexture();
			ShowHideDiscoBall(false);
			SetDarkness(0);
		}

		public void ShowHideDiscoBall(bool show)
		{
			_discoBall.SafeSetActive(show);
		}

		public void ToggleDarkness(bool on)
		{
			if (on)
			{
				// Turning on fades from 0 to the maximum level over the configured duration;
				// turning off drops to 0 at once.
				StartCoroutine(AnimateDarkness(from:0, to:_maximumDarknessLevel));
			}
			else
			{
				SetDarkness(0);
			}
		}

		private IEnumerator AnimateDarkness(float from, float to)
		{
			// Each progress value is lerped between from and to; for example, progress 0.5 with a
			// maximum of 0.5 gives darkness 0.25.
			yield return StartCoroutine(ToolAnimations.EvalueteValue(_darknessAnimationDuration, (progress) =>
				{
					SetDarkness(Mathf.Lerp(from, to, progress));
				}));
		}

		private void SetDarkness(float value)
		{
			Shader.SetGlobalFloat("_DurkGlobalVal", value);
		}

		private void SetGlobalPartyDotsTexture()
		{
			Shader.SetGlobalTexture("_PartyDots", _discoDots);
			// Scale goes in x and speed in y; z and w are 0.
			Shader.SetGlobalVector("_PartyDotsValues", new Vector4(_discoDotsScale, _discoDotsSpeed, 0, 0));
		}
	}
}
