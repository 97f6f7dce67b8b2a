/*
 * Serializable configuration classes edited in the Unity inspector and read at runtime. They cover
 * indicator UI settings, fly curves and spawn points for choose-one boxes, difficulty progression,
 * the tool-side scenario and action items used by MiniGameConvertor, and enemy damage,
 * progression, replay and timer settings. Nearly all of them are plain fields; the only computed
 * values are GetValueByIteration and IsReverse.
 */
#define DEBUG_MODE

using System;
using System.Collections.Generic;
using UnityEngine;


namespace MiniGames
{ 
    [Serializable ]
    public class MiniGameUiData
    {
        
        public MiniGameUiProcessingType ProcessingType;
        public MiniGameUiGestureType Gesture;
        public MiniGameUiIndicatorData IndicatorData;
        public  MiniGameDificaltiProgression DifficultyData;
        
        public bool IsFold;
        
        /// <summary>
        /// Sets only the processing type and gesture; IndicatorData and DifficultyData keep
        /// whatever value they are otherwise given.
        /// </summary>
        public MiniGameUiData(MiniGameUiProcessingType ind, MiniGameUiGestureType ges)
        {
            ProcessingType = ind;
            Gesture = ges;
        }
    }

    [Serializable ]
    public class MiniGameUiIndicatorData
    {
        /// <summary>
        /// MiniGameManager.ProcessInputResult compares the absolute pointer offset against this
        /// precision.
        /// </summary>
        public float SuccessPrecision= 0.2f;
        /// <summary>
        /// A fraction of the move area's width: UiIndicatorSinPoint places its target assets at
        /// this fraction during Init.
        /// </summary>
        public float TargetPointPosition = 0.5f;
    }
    
 
   
    
    
    [Serializable ]
    public class MiniGameFlyData
    {
        public Transform Target;
        public bool CanFly;
        public bool IsFold;
        /// <summary>
        /// Defaults: height, rotation and side rotation stay flat at 0, the progression ease rises
        /// linearly from 0 to 1, and scale stays at 1.
        /// </summary>
        public AnimationCurve CurveHieght = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        public AnimationCurve CurveProgressionEase  = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        public AnimationCurve CurveRotation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        public AnimationCurve CurveSideRotation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        public AnimationCurve CurveScale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        
        public float Duration = 1;

    }
    
    [Serializable ]
    public class MiniGameUiChooseOneData
    {

        public ChooseOneBoxData BodyPrefab;
        public List<ChooseOnePos> InitPoints = new List<ChooseOnePos>();
        public MiniGameFlyData FlyData;
        public bool IsFold;
        public bool IsFoldScenario;
    }
    
    [System.Serializable]
    public class ChooseOnePos
    {
        public Transform Pos;
        
    }

    [Serializable]
    public class MiniGameDificaltiProgression
    {
        /// <summary>
        /// MiniGameManager increments this before each round, so a fresh object sees 1 on its first
        /// round.
        /// </summary>
        public int CurrentIteration;
        /// <summary>
        /// In UiIndicatorSinPoint, a non-zero Speed overrides the value computed from the
        /// iteration.
        /// </summary>
        public float Speed;
        public float Min = 1;
        public float Max = 2;
        public int MaxIterations = 3;

       /// <summary>
       /// Moves linearly from Min to Max over the iterations and holds at Max afterwards. With Min
       /// 1, Max 2 and MaxIterations 3: iteration 1 gives t = 0 and returns 1, iteration 2 gives t
       /// = 0.5 and returns 1.5, and iteration 3 or later gives t = 1 and returns 2. Iteration 0
       /// gives t = -0.5, which Mathf.Lerp clamps to Min.
       /// </summary>
       public float GetValueByIteration()
       {
           var currIter = CurrentIteration-1f;
           var maxIter  = MaxIterations-1f;
           return Mathf.Lerp(Min, Max, Mathf.Min(maxIter,currIter)/maxIter);
       }
    }
    
    [Serializable]
    public class MiniGameReachProgression
    {
        public int StartValue;
        public int TargetValue ;
        public int CurrValue ;

        /// <summary>
        /// True when the target lies below the start; for example, StartValue 10 with TargetValue 0
        /// gives true.
        /// </summary>
        public  bool IsReverse => TargetValue < StartValue;

    }
    
    [Serializable]
    public class MiniGameTargetData
    {
        public MiniGameTargetType TargetType;
        
        
        public MiniGameEnemyData EnemyData;
    }
   
    

    [Serializable]
    public class ScenarioChooseOne
    {
        [HideInInspector]
        public bool IsUiFold;
        public List<ActionItemChooseOne> Items = new List<ActionItemChooseOne>();
    }
    
    [Serializable]
    public class ActionItemChooseOne
    {
        public  ActionItemType Type;
        public  ActionItemAnimationData AnimationData = new ActionItemAnimationData();
        public  ActionItemFunctionChooseOneData FunctionData = new ActionItemFunctionChooseOneData();
    }                                                                                                                               
                                                                                                                                    
    [Serializable]                                                                                                                  
    public class ActionItemFunctionChooseOneData                                                                                    
    {                                                                                                                               
        public ActionItemFunctionChooseOneDataType Type ;                                                                           
        public float  Value;
    }
    
    [Serializable]
    public class ScenarioTool
    {   
        /// <summary>
        /// Matched by exact string against the names of MiniGameMainEventType,
        /// MiniGameChooseOneEventType or MiniGameTimerEventType, and against the literal
        /// "OnNonFatalHit" in MiniGameConvertor.
        /// </summary>
        public string EventTypeName;
        [HideInInspector]
        public bool IsUiFold;
        public List<ActionItemTool> Items = new List<ActionItemTool>();
    }
    
    [Serializable]
    public class ActionItemAnimationData
    {
        public Animator Anim;
        public string AnimTriggerName;
        public int ClipNameIndex;
        public int AnimNameIndex;
        public  bool PlayParalel;
    }
    
    [Serializable]
    public class ActionItemFunctionData
    {
        public ActionItemFunctionType Type;
        public  float Value ;
    }
    
    [Serializable]
    public class ActionItemTool
    {   
        public ActionItemType Type;
        /// <summary>
        /// Both payload objects are created inline, so MiniGameConvertor can write AnimationData
        /// fields directly on a new ActionItemTool.
        /// </summary>
        public ActionItemAnimationData AnimationData = new ActionItemAnimationData(); 
        public ActionItemFunctionData FunctionData = new ActionItemFunctionData();
        /// <summary>
        /// MiniGameConvertor exports functionName and value. On import it recomputes
        /// functionNameIndex from functionName, and it never reads or writes FunctionData.
        /// </summary>
        public string functionName;
        public int functionNameIndex;
        public float value;
    }
    
    [Serializable]
    public class MiniGameEnemyDamageData
    {
        public  int LowDamage;
        public int HighDamage;
    }
    
    [Serializable]
    public class MiniGameEnemyRePlayAfterTargetReachedData
    {
       /// <summary>
       /// Defaults to true. When a round starts after the target was reached, MiniGameManager
       /// replays only if this is set, and otherwise does nothing.
       /// </summary>
       public bool IsRePlayable = true;
    }
    
    [Serializable]
    public class MiniGameEnemyData
    {
        public MiniGameEnemyDamageData DamageData;
        public MiniGameReachProgression ProgressionData;
        public MiniGameEnemyUiData UiData;
        public MiniGameEnemyRePlayAfterTargetReachedData RePlayData; 
        
    }
    
    [Serializable]
    public class MiniGameEnemyUiData
    {
        public UiProgressData ProgressData;
        public UiTimerData TimerData;
    }
    
    [Serializable]
    public class UiTimerData
    {
        /// <summary>
        /// When false, MiniGameManager resets the UI timer instead of starting one.
        /// </summary>
        public bool HaveTimer;
        /// <summary>
        /// MiniGameManager hands this countdown to the UI timer, and after each completion it
        /// refills it from SecondsRefreshTotal.
        /// </summary>
        public int SecondsTillRefresh;
        public int SecondsRefreshTotal;
        public int RefreshPoints;
        public EnemyTimerStartTriggerType StartTimerTriggerType;
    }
    [Serializable]
    public class UiProgressData
    {
        /// <summary>
        /// The progress UI is shown only when this is set, Init is called with showUi true, and
        /// Connections.UiPointProgress is assigned.
        /// </summary>
        public bool HaveProgress;
        
    }
    
}
