/*
 * Scene data for a mini-game. An exported component bundles a variation name, its connections and
 * its tuning values. Connections hold scene references and named scenarios. A Scenario is an
 * ordered list of ActionItems, each either an animator trigger or a named function. MiniGameHelper
 * supplies the trigger coroutine that animation steps use and a child-clearing utility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using MiniGames;
using UnityEngine;

namespace MiniGames
{
    public class MiniGameExportData : MonoBehaviour
    {
        public string Variation;
        public MiniGameDataConnections Connections;
        public MiniGameDataValues Values;
        public GameObject NotAvailableState;
    }
    
    [System.Serializable]
    public class Scenario
    {
        public string EventTypeName;
        public List<ActionItem> Items = new List<ActionItem> ();
    }

    [System.Serializable]
    public class MiniGameDataValues
    {
        public MiniGameTargetData TargetData;
        public MiniGameUiData UiData;
        public BKResource Reward;
            
        public string IntroText;
        public string RefreshText;
        public string RefreshedText;
        public int RefreshedTextSize;
        public float DamageShowDelay;
        public float DamageIndicationScale;
        public Color DamageIndicationColor;
        
        public Color BackgroundColor;
        public Color TargetIconColor;
        public Color ProgressColor;
    }
    
    [System.Serializable]
    public class MiniGameSwitchableObjectData
    {
        public GameObject Low;
        public GameObject High;

        /// <summary>
        /// Shows one of the two objects for the given result and hides the other; an unset side is
        /// skipped, so a single object can be toggled alone.
        /// </summary>
        public void Switch(bool isHighResult)
        {
            if (Low != null)
            {
                Low.SetActive(!isHighResult);
            }

            if (High != null)
            {
                High.SetActive(isHighResult);
            }
        }
    }

    [System.Serializable]
    public class MiniGameDataConnections
    {
        public Transform Reward_AtoB_Point;
        public MiniGameUiChooseOneData ChooseOneData;
        public Camera Camera;
        public GameObject CollectableReward;
        public Transform UiPointProgress;
        public Transform DamageIndicationPoint;
        public Transform RewardCameraPoint;
        public Transform IdleObjectPoint;

        public MiniGameSwitchableObjectData SwitchableObjectData;

        /// <summary>
        /// Scenarios played at different points of a game; MiniGameChooseOneManager plays
        /// ScenarioOnChooseOneOnInitItems while its items appear and ScenarioOnChooseOneSellected
        /// after a pick.
        /// </summary>
        public Scenario
            ScenarioOnTimerComplete,
            
            ScenarioOnStart,
            ScenarioOnInputResulRecived,
        
            ScenarioOnLowResalt,
            ScenarioOnHighResalt,
        
            ScenarioOnFatalHit,
            ScenarioOnNonFatalHit,
            ScenarioOnGameTargetReached,
            ScenarioOnCollect,
            ScenarioOnChooseOneOnInitItems,
            ScenarioOnChooseOneSellected,
            ScenarioOnStartNextIterationInReplayableGame,
            ScenarioOnFinalReward;
    }

    /// <summary>
    /// Type picks the path in PlayScenarioSequence: Animation fires Name as a trigger on Anim, and
    /// Function dispatches on Name. Value is extra seconds after the clip or the length of a Wait
    /// step, and PlayParalel skips waiting for the clip.
    /// </summary>
    [System.Serializable]
    public class ActionItem
    {
        public ActionItemType Type;
        public Animator Anim;
        public string Name;
        public float Value;
        public bool PlayParalel;
        [HideInInspector]
        public int ClipNameIndex;
        [HideInInspector]
        public int AnimNameIndex;
    }

    public class MiniGameHelper : MonoBehaviour
    {
        /// <summary>
        /// Fires the trigger only when the controller has a clip of the same name, so a trigger
        /// without a matching clip is skipped entirely. Unless parallel, waits clip length plus
        /// value: a 1.2 s clip with value 0.3 waits 1.5 s, and a total of zero or less returns
        /// without waiting.
        /// </summary>
        public static IEnumerator ActivateTrigger (Animator anim, string name, bool playParalel, float value = 0)
        {
            if (anim != null)
            {
                var clip = anim.runtimeAnimatorController.animationClips.FirstOrDefault (x => x.name == name);
                if (clip != null)
                {
                    anim.SetTrigger (name);
			
                    if (playParalel == false)
                    {
                        var waitTime = clip.length + value;
				
                        if (waitTime > 0)
                        {
                            yield return new WaitForSeconds (waitTime);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Children are copied into an array first so the destroy loop works on a fixed set rather
        /// than the live child list.
        /// </summary>
        public static void ClearChilds (Transform holder)
        {
            if (holder != null && holder.childCount > 0)
            {
                GameObject[] objects = new GameObject[holder.childCount];

                for (int i = 0; i < holder.childCount; i++)
                {
                    objects[i] = holder.GetChild (i).gameObject;
                }

                for (int i = 0; i < objects.Length; i++)
                {
                    Destroy (objects[i]);
                }
            }
        }
    }
}
