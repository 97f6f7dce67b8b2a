/*
 * Serializable setup data for a mini-game tool. A component holds a UiFolds set with one bool per
 * section and a MiniGameToolData. MiniGameToolData groups scene references, a values block, three
 * scenario lists and the current event type of each kind. It sits beside records that pair
 * animator objects with their clips and clip names.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using MiniGames;
using UnityEngine;

namespace MiniGames
{
	[System.Serializable]
	public class UiFolds
	{
		public bool Scenarios;
		public bool Reward;
		public bool RewardValues;
		public bool Enemy;
		public bool EnemyProgress;
		public bool EnemyTimer;
		public bool EnemyReplay;
		public bool EnemyDamage;
		public bool EnemyProgression;
		public bool Swithable;
		public bool GameTarget;
		public bool GameTargetEndlessData;
		public bool PointerData;
		public bool ChoosePosesFold;
		public bool Activators;
		public bool ActivatorsIds;
		public bool GameLevel;
		public bool ScenariosChooseOne;
		public bool ScenariosTimer;
		public bool IdleObject;
	}

	public class MiniGameDataHolderTool : MonoBehaviour
	{
		public UiFolds Folds;
		/// <summary>
		/// Initialized inline so a freshly added component already has a data block to fill.
		/// </summary>
		public MiniGameToolData Data = new MiniGameToolData ();
		
	}
	
	[System.Serializable]
	public class MiniGameToolData
	{
		public string Name;
		public Transform Reward_AtoB_Point;
		public MiniGameUiChooseOneData ChooseOneData;
		public Camera Camera;
		public GameObject Holder;
		public GameObject CollectableReward;
		public Transform UiPointProgress;
		public Transform UiPointTimer;
		public MiniGameSwitchableObjectData SwitchableObjectData;
		public Transform RewardCameraPoint;
		public Transform IdleObjectPoint;

		/// <summary>
		/// Created inline like the scenario lists below, so a new tool data never starts with these
		/// unset.
		/// </summary>
		public MiniGameDataValues Values = new MiniGameDataValues ();

		/// <summary>
		/// Separate ScenarioTool lists for the main, choose-one and timer flows, matched by the
		/// three current event type fields below.
		/// </summary>
		public List<ScenarioTool> ScenariosMain = new List<ScenarioTool>();
		public List<ScenarioTool> ScenariosChooseOne = new List<ScenarioTool>();
		public List<ScenarioTool> ScenariosTimer = new List<ScenarioTool>();

		public MiniGameMainEventType currEventType;
		public MiniGameChooseOneEventType currInputEventType;
		public MiniGameTimerEventType currTimerEventType;
	}

	[System.Serializable]
	public class AnimObjectsData
	{
		public List<AnimObjectItem> Data = new List<AnimObjectItem> ();
	}

	[System.Serializable]
	public class AnimObjectItem
	{
		public GameObject AnimGo;
		public Animator Anim;
		public List<AnimationClip> Clips;
		public List<string> ClipsNames;
	}

}
