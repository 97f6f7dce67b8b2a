/*
 * Tile view that plays pass-by or land animator states and carries the tile type and optional path
 * index that the mediator matches steps against.
 */
using strange.extensions.mediation.impl;
using BoardKings.Layouts.Tool;
using UnityEngine;

namespace BoardKings.Path
{
	public class TileAnimationView : View
	{
		[SerializeField]
		private TileType _tileType;

		[SerializeField]
		private Animator _animator;

		public int? TileIndex { get; set; }

		/// <summary>
		/// State hashes are computed once and shared by every instance.
		/// </summary>
		private static readonly int PassbyState = Animator.StringToHash("Pass By");

		private static readonly int LandState = Animator.StringToHash("Land");

		public TileType TileType
		{
			get
			{
				return _tileType;
			}
		}

		public void PlayPassbyAnimation()
		{
			// Checking layer 0 first means a missing state results in no Play call at all.
			if(_animator.HasState(0, PassbyState))
			{
				_animator.Play(PassbyState);
			}		
		}

		public void PlayLandAnimation()
		{
			if(_animator.HasState(0, LandState))
			{
				_animator.Play(LandState);
			}
		}
	}
}
