/*
 * Keeps two glue objects for the board and swaps, shows, hides and animates them. The inner glue
 * is built at once under this component from glue definitions, and the outer glue is loaded
 * asynchronously by the theme loader and placed under the board transform. ApplyGlue replaces both
 * when the layout or skin changes, adds a mesh baker to each, and applies quality and visibility,
 * while glue that arrives after a newer request is destroyed. PreExpansionRoutine tweens the glue
 * flat on Y, and PostExpansionRoutine waits for pending loads before tweening it back to full
 * size. Until Initialize runs, ApplyGlue does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.InGame;
using BoardKings.MeshBaker;
using BoardKings.Services;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using MideRel.Logs;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Board
{
	public class BoardGlueHandler : MonoBehaviour
	{
		private const string GLUE_CANT_EXPAND = "Couldnt expand glue or Then() to its promise";
		private const string INNER_GLUE_ROOT_NAME = "Inner Glue";
		private const string NO_OUTER_GLUE_NAME = "No Outer Glue";

		[SerializeField]
		private AnimationCurve _expansionGlueCurveIn = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		[SerializeField]
		private AnimationCurve _expansionGlueCurveOut = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		[SerializeField]
		private float _expansionGlueOutAnimationSpeed = 0.7f;
		[SerializeField]
		private float _expansionGlueInAnimationSpeed = 0.7f;

		private Signal _redrawShadowsSignal;
		private GameObject _currentInnerGlue;
		private GameObject _currentOuterGlue;
		private ToolMeshBaker _outerGlueMeshBaker;
		private ToolMeshBaker _innerGlueMeshBaker;
		private bool _innerGlueVisibility = true;
		private IThemeAssetsLoader _themeAssetsLoader;
		private bool _isLowQuality;
		private Transform _boardTransform;
		private IJellyLogger _logger;
		/// <summary>
		/// Together with _cachedSkinId, identifies the latest ApplyGlue request; it is used both to
		/// skip repeated requests and to discard results from older ones.
		/// </summary>
		private string _cachedLayoutId;
		private int _cachedSkinId;
		/// <summary>
		/// Set by ApplyGlue and set back to null once both glue promises resolve;
		/// PostExpansionRoutine waits on it while glue is still missing.
		/// </summary>
		private IPromise<IEnumerable<GameObject>> currentGluePromise;

		#region public interface
		public void Initialize(
			IThemeAssetsLoader themeAssetsLoader,
			IQualitySettingsService qualityService,
			Transform boardTransform,
			Signal redrawShadowsSignal,
			IJellyLogger logger)
		{
			_themeAssetsLoader = themeAssetsLoader;
			_boardTransform = boardTransform;
			_redrawShadowsSignal = redrawShadowsSignal;
			_logger = logger;
			SetQualitySetting(qualityService.CurrentQualitySetting);
		}

		public void SetQualitySetting(QualitySettingType qualitySetting)
		{
			// Only the Fast setting counts as low quality, and low quality hides both glues.
			_isLowQuality = qualitySetting == QualitySettingType.Fast;
			ApplyQualitySettings();
		}

		public void SetInnerGlueVisibility(bool visibility)
		{
			_innerGlueVisibility = visibility;
			// The flag is kept even with no inner glue, so it takes effect when the next inner
			// glue arrives and calls ApplyQualitySettings.
			if (_currentInnerGlue == null)
			{
				return;
			}
			ApplyQualitySettings();
		}

		/// <summary>
		/// The glues are being created and assigned, and soon they will try to expand
		/// We will need to get a promise, and save it
		/// </summary>
		public void ApplyGlue(string layoutId, int tileCount, DefinitionGlue[] newGlues = null, IBoardSkinData skinData = null)
		{
			if (_themeAssetsLoader == null)
			{
				return;
			}
			// A repeat call with the same layout and skin keeps the current glue and starts no
			// load.
			if (layoutId == _cachedLayoutId && skinData.SkinId == _cachedSkinId)
			{
				return;
			}
			_cachedLayoutId = layoutId;
			_cachedSkinId = skinData.SkinId;

			DestroyGlue();
			// Destroy is deferred to the end of the frame, so the fields are cleared at once so
			// that nothing reads the old glue while the new one loads.
			_currentInnerGlue = null;
			_currentOuterGlue = null;

			var innerGluePromise = HandleInnerGlue(newGlues, skinData)
				.Then(innerGlue =>
				{
					// If another ApplyGlue changed the cached ids before this resolved, the result
					// is stale and is destroyed; for example, applying layout A then B before A's
					// outer glue loads destroys A's glue when it arrives.
					if (layoutId != _cachedLayoutId || skinData.SkinId != _cachedSkinId)
					{
						Destroy(innerGlue);
						return;
					}
					_currentInnerGlue = innerGlue;
					_innerGlueMeshBaker = ApplyMeshBaker(_currentInnerGlue);
					ApplyQualitySettings();
				});
			
			var outerGluePromise = HandleOuterGlue(tileCount, skinData.SkinId)
				.Then(outerGlue =>
				{
					if (layoutId != _cachedLayoutId || skinData.SkinId != _cachedSkinId)
					{
						Destroy(outerGlue);
						return;
					}
					_currentOuterGlue = outerGlue;
					_outerGlueMeshBaker = ApplyMeshBaker(_currentOuterGlue);
					ApplyQualitySettings();
				});

			// All resolves only after both the inner and the outer handlers resolve.
			currentGluePromise = Promise<GameObject>
				.All(innerGluePromise, outerGluePromise)
				.Then(unused => { currentGluePromise = null; });
		}

		/// <summary>
		/// Make sure the glue wasn't destroyed while we were waiting
		/// </summary>
		public IEnumerator PostExpansionRoutine()
		{
			// With nothing loading and no inner glue there is nothing to expand.
			if (currentGluePromise == null && _currentInnerGlue == null)
			{
				_logger.Log(GLUE_CANT_EXPAND, LogLevelType.Error);
				yield break;
			}

			if (_currentInnerGlue == null)
			{
				// Polls once per frame until the pending load settles, whether it resolves or is
				// rejected.
				bool done = false;
				currentGluePromise
					.Then(unused => done = true)
					.Catch(unused => { done = true; });
				while (!done)
				{
					yield return null;
				}
			}

			if (_currentOuterGlue == null)
			{
				bool done = false;
				currentGluePromise
					.Then(unused => done = true)
					.Catch(unused => { done = true; });
				while (!done)
				{
					yield return null;
				}
			}

			// Stale or failed loads can still leave a field empty after waiting.
			if (_currentInnerGlue == null || _currentOuterGlue == null)
			{
				_logger.Log($"Did not find glue while expanding tiles: {_cachedLayoutId}, skinId: {_cachedSkinId}", LogLevelType.Error);
				yield break;
			}

			Transform innerGlueTransform = _currentInnerGlue.transform;
			Transform outerGlueTransform = _currentOuterGlue.transform;
			// Both tweens start before either is yielded, so they run together and the wait lasts
			// as long as the slower one.
			var innerGlueCoro = GlueScaleOut(innerGlueTransform);
			var outerGlueCoro = GlueScaleOut(outerGlueTransform);
			yield return innerGlueCoro;
			yield return outerGlueCoro;
		}

		public IEnumerator PreExpansionRoutine()
		{
			Coroutine innerGlueCoro = null;
			Coroutine outerGlueCoro = null;
			if (_currentInnerGlue != null)
			{
				innerGlueCoro = GlueScaleIn(_currentInnerGlue.transform);
			}
			if (_currentOuterGlue != null)
			{
				outerGlueCoro = GlueScaleIn(_currentOuterGlue.transform);
			}
			if (innerGlueCoro != null)
			{
				yield return innerGlueCoro;
			}
			if (outerGlueCoro != null)
			{
				yield return outerGlueCoro;
			}

			// After the flattening tweens finish, the scale is set back to one.
			if (_currentInnerGlue != null)
			{
				_currentInnerGlue.transform.localScale = Vector3.one;
			}
			if (_currentOuterGlue != null)
			{
				_currentOuterGlue.transform.localScale = Vector3.one;
			}
		}
		#endregion

		private void DestroyGlue()
		{
			if (_currentInnerGlue)
			{
				_innerGlueMeshBaker.Revert();
				Destroy(_currentInnerGlue);
			}
			if (_currentOuterGlue)
			{
				_outerGlueMeshBaker.Revert();
				Destroy(_currentOuterGlue);
			}
		}

		private void ApplyQualitySettings()
		{
			if (_currentOuterGlue)
			{
				// The outer glue depends only on quality, while the inner glue also needs the
				// visibility flag.
				bool showHide = !_isLowQuality;
				_currentOuterGlue.SafeSetActive(showHide);
				_outerGlueMeshBaker.ShowHide(showHide);
			}
			if (_currentInnerGlue)
			{
				bool showHide = _innerGlueVisibility && !_isLowQuality;
				_currentInnerGlue.SafeSetActive(showHide);
				_innerGlueMeshBaker.ShowHide(showHide);
			}
		}

		private ToolMeshBaker ApplyMeshBaker(GameObject glue)
		{
			// Filters are gathered and sorted before baking; the baker is returned so DestroyGlue
			// can Revert it and ApplyQualitySettings can ShowHide it.
			ToolMeshBaker baker = glue.AddComponent<ToolMeshBaker>();
			baker.GetAndSortFilters();
			baker.Bake();
			return baker;
		}

		#region outer glue
		private IPromise<GameObject> HandleOuterGlue(int tileCount, int skinId)
		{
			IPromise<GameObject> glueFetchPromise = _themeAssetsLoader.LoadOuterGlue(skinId, tileCount);
			var handlePromise = new Promise<GameObject>();
			glueFetchPromise
				.Then(glue =>
				{
					glue.transform.parent = _boardTransform;
					glue.transform.localPosition = Vector3.zero;
					handlePromise.Resolve(glue);
					// Shadows are redrawn once the new outer glue sits under the board.
					_redrawShadowsSignal.Dispatch();
				})
				.Catch(exception =>
				{
					// A failed load still resolves with an empty placeholder object, so the All
					// promise in ApplyGlue is not rejected by this load and later code gets a
					// non-null object.
					_logger.Log(exception.Message, LogLevelType.Exception);
					handlePromise.Resolve(new GameObject(NO_OUTER_GLUE_NAME));
				});
			return handlePromise;
		}
		#endregion

		#region inner glue
		private IPromise<GameObject> HandleInnerGlue(DefinitionGlue[] glueNodes, IBoardSkinData skinData)
		{
			var glueRoot = CreateNewInnerGlueRoot();
			var glueController = glueRoot.AddComponent<InGameGlueController>();
			glueController.SetData(glueNodes);
			glueController.SetTheme(skinData.ThemeLayoutData.Glue);
			// Built synchronously and wrapped in an already resolved promise so ApplyGlue handles
			// both glues the same way.
			return Promise<GameObject>.Resolved(glueRoot);
		}

		private GameObject CreateNewInnerGlueRoot()
		{
			// Parented to this component rather than the board transform, at zero local position
			// and identity rotation.
			return new GameObject(INNER_GLUE_ROOT_NAME) { transform = { parent = transform, localPosition = Vector3.zero, localRotation = Quaternion.identity } };
		}
		#endregion

		#region scale glue animation
		private Coroutine GlueScaleIn(Transform glueTransform)
		{
			// Tweens from full scale to zero height, keeping X and Z, using the in curve and
			// speed.
			return StartCoroutine(BoardUtils.ScaleTween(glueTransform, Vector3.one, new Vector3(1, 0, 1), _expansionGlueCurveIn, _expansionGlueInAnimationSpeed));
		}

		private Coroutine GlueScaleOut(Transform glueTransform)
		{
			// The reverse of GlueScaleIn, from zero height back to full scale with the out curve
			// and speed.
			return StartCoroutine(BoardUtils.ScaleTween(glueTransform, new Vector3(1, 0, 1), Vector3.one, _expansionGlueCurveOut, _expansionGlueOutAnimationSpeed));
		}
		#endregion
	}
}
