/*
 * Converts mini-game setups between two shapes with stateless static methods. MiniGameToolData
 * keeps scenarios in three lists (main, choose-one, timer) keyed by event-name strings.
 * MiniGameExportData keeps one named Scenario field per event inside MiniGameDataConnections.
 * Exporting finds each named slot in the matching list by its event name. Importing rebuilds each
 * list from the fixed slots, restores each function item's enum index from its name according to
 * the event's group, and then drops scenarios with an empty name or no items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
    public class MiniGameConvertor
    {
        
        /// <summary>
        /// Name maps to Variation, and Values is assigned directly without conversion; all scenario
        /// and object links go through ToolConnectionToExportConnections.
        /// </summary>
        public static MiniGameExportData ToolDataToExportData(MiniGameToolData data)
        {
           return new MiniGameExportData()
            {
                Variation = data.Name,
                Values = data.Values,
                Connections = ToolConnectionToExportConnections(data)
            };
        }

        /// <summary>
        /// Object links (camera, collectable, choose-one data, progress point, switchable object,
        /// reward points, idle point) are passed through unchanged. Each scenario slot is filled by
        /// searching by event name: most slots search ScenariosMain, ScenarioOnChooseOneSellected
        /// searches ScenariosChooseOne and ScenarioOnTimerComplete searches ScenariosTimer. The
        /// non-fatal-hit slot is keyed by the literal "OnNonFatalHit" rather than by an enum
        /// member, and ExportDataToToolData uses the same literal, so the two must be changed
        /// together.
        /// </summary>
        public static MiniGameDataConnections ToolConnectionToExportConnections(MiniGameToolData data)
        {
            return new MiniGameDataConnections()
            {
                Camera = data.Camera,
                CollectableReward = data.CollectableReward,
                ChooseOneData = data.ChooseOneData,
                UiPointProgress = data.UiPointProgress,
                SwitchableObjectData = data.SwitchableObjectData,
                Reward_AtoB_Point = data.Reward_AtoB_Point,
                RewardCameraPoint = data.RewardCameraPoint,
                IdleObjectPoint = data.IdleObjectPoint,
                
                ScenarioOnStart = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnStart.ToString()),
                ScenarioOnInputResulRecived = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnInputRecived.ToString()),
                ScenarioOnLowResalt = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnLowResult.ToString()),
                ScenarioOnHighResalt = ScenarioToolToExport(data.ScenariosMain,MiniGameMainEventType.OnHighResult.ToString()),
                ScenarioOnNonFatalHit = ScenarioToolToExport(data.ScenariosMain, "OnNonFatalHit"),
                ScenarioOnFatalHit = ScenarioToolToExport(data.ScenariosMain, MiniGameMainEventType.OnFatalHit.ToString()),
                ScenarioOnGameTargetReached = ScenarioToolToExport(data.ScenariosMain,MiniGameMainEventType.OnGameTrargetReached.ToString()),
                ScenarioOnCollect = ScenarioToolToExport(data.ScenariosMain,MiniGameMainEventType.OnCollectReward.ToString()),
                ScenarioOnFinalReward = ScenarioToolToExport(data.ScenariosMain,MiniGameMainEventType.OnFinalReward.ToString()),
                ScenarioOnStartNextIterationInReplayableGame =ScenarioToolToExport(data.ScenariosMain,MiniGameMainEventType.OnStartNextIterationInReplayableGame.ToString()),

                ScenarioOnChooseOneSellected = ScenarioToolToExport(data.ScenariosChooseOne, MiniGameChooseOneEventType.ChooseOneOnSelectOne.ToString()),
                
                ScenarioOnTimerComplete = ScenarioToolToExport(data.ScenariosTimer,MiniGameTimerEventType.TimerOnComplete.ToString()),
                
            };
        }
        /// <summary>
        /// Always returns a new Scenario, never null. If no ScenarioTool carries eventName, the
        /// result has that name and no items, so every exported slot exists even when the tool
        /// never defined it. If several entries match, List.Find returns the first.
        /// </summary>
        private  static Scenario ScenarioToolToExport(List<ScenarioTool> scenarios, string  eventName)
        {
            var scenarioTool = scenarios.Find(x => x.EventTypeName == eventName);
            var scenario = new Scenario();
            scenario.EventTypeName = eventName;
            
            if(scenarioTool == null)
            {
                return scenario;
            }
            
            scenario.EventTypeName = scenarioTool.EventTypeName;
            
            foreach(var item in scenarioTool.Items)
            {
                var action = new ActionItem();
                action.Type = item.Type;
                // Anim is cleared up front, so only Animation items carry an Animator reference.
                action.Anim = null;
                // Only Animation and Function types copy a payload; an item of any other type is
                // added with just its Type set.
                switch(item.Type)
                {
                    case ActionItemType.Animation:
                        action.Anim = item.AnimationData.Anim;
                        action.Name = item.AnimationData.AnimTriggerName;
                        action.AnimNameIndex = item.AnimationData.AnimNameIndex;
                        action.ClipNameIndex = item.AnimationData.ClipNameIndex;
                        action.PlayParalel = item.AnimationData.PlayParalel;
                        break;
                    // Function items export only the name string and the value. The tool-side
                    // functionNameIndex and FunctionData are not written out, so the import side
                    // has to rebuild the index from the name.
                    case ActionItemType.Function:
                        action.Name = item.functionName;
                        action.Value = item.value;
                        
                        break;
                    
                }
                
                scenario.Items.Add(action);
            }
            
            return scenario;   
        }   
        /// <summary>
        /// Builds tool data from export data. Connections and every scenario field must be
        /// non-null, because they are dereferenced without checks, starting with the
        /// ScenarioOnStart item count logged below. Links and Values are copied back field by
        /// field, and the scenarios are rebuilt into three new lists.
        /// </summary>
        public static MiniGameToolData ExportDataToToolData(MiniGameExportData data)
        {
            var toolData = new MiniGameToolData();
            
            toolData.Name = data.Variation;
            toolData.Values = data.Values;
            
            toolData.UiPointProgress = data.Connections.UiPointProgress;
            toolData.Camera = data.Connections.Camera;
            toolData.CollectableReward = data.Connections.CollectableReward;
            toolData.ChooseOneData = data.Connections.ChooseOneData;
            toolData.SwitchableObjectData = data.Connections.SwitchableObjectData;
            toolData.Reward_AtoB_Point = data.Connections.Reward_AtoB_Point;
            toolData.RewardCameraPoint = data.Connections.RewardCameraPoint;
            toolData.IdleObjectPoint = data.Connections.IdleObjectPoint;
            
            Debug.Log(data.Connections.ScenarioOnStart.Items.Count);
            
            // The Add order fixes the order of ScenariosMain, from OnStart through
            // OnStartNextIterationInReplayableGame; filtering below keeps this relative order.
            toolData.ScenariosMain = new List<ScenarioTool>();
            toolData.ScenariosMain.Add(ConvertFromExportedScenario( data.Connections.ScenarioOnStart, MiniGameMainEventType.OnStart.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnInputResulRecived,MiniGameMainEventType.OnInputRecived.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnLowResalt,  MiniGameMainEventType.OnLowResult.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnHighResalt, MiniGameMainEventType.OnHighResult.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnNonFatalHit, "OnNonFatalHit"));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnFatalHit, MiniGameMainEventType.OnFatalHit.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnGameTargetReached, MiniGameMainEventType.OnGameTrargetReached.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnCollect, MiniGameMainEventType.OnCollectReward.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnFinalReward, MiniGameMainEventType.OnFinalReward.ToString()));
            toolData.ScenariosMain.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnStartNextIterationInReplayableGame, MiniGameMainEventType.OnStartNextIterationInReplayableGame.ToString()));
        
            // Filtering runs after all ten slots are added. For example, an export with items only
            // in OnStart and OnFatalHit yields a two-entry list, so empty events disappear after a
            // round trip.
            toolData.ScenariosMain = ClearNotValidScenarios(toolData.ScenariosMain);
            

            toolData.ScenariosChooseOne = new List<ScenarioTool>();
            toolData.ScenariosChooseOne.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnChooseOneSellected, MiniGameChooseOneEventType.ChooseOneOnSelectOne.ToString()));
        
            toolData.ScenariosChooseOne = ClearNotValidScenarios(toolData.ScenariosChooseOne);

            toolData.ScenariosTimer = new List<ScenarioTool>();
            toolData.ScenariosTimer.Add(ConvertFromExportedScenario(data.Connections.ScenarioOnTimerComplete, MiniGameTimerEventType.TimerOnComplete.ToString()));
        
            toolData.ScenariosTimer = ClearNotValidScenarios(toolData.ScenariosTimer);
            
            return toolData;
        
        }

        /// <summary>
        /// EventTypeName is only a fallback for a scenario whose stored name is empty. The name
        /// actually kept also decides which enum the function names are resolved against.
        /// </summary>
        static ScenarioTool ConvertFromExportedScenario(Scenario scenario, string EventTypeName)
        {
            var tool = new ScenarioTool();
            tool.EventTypeName = scenario.EventTypeName;

            // Only an exactly empty stored name is replaced; any other stored name is kept even if
            // it differs from the slot's own event name.
            if (tool.EventTypeName == string.Empty)
            {
                tool.EventTypeName = EventTypeName;
            }
            
            foreach (var item in scenario.Items)
            {
                var toolNew = new ActionItemTool();
                toolNew.Type = item.Type;
                // AnimationData is written into the instance created by ActionItemTool's field
                // initializer, so it can be filled without allocating.
                switch (item.Type)
                {
                    case ActionItemType.Animation:
                        toolNew.AnimationData.Anim = item.Anim;
                        toolNew.AnimationData.AnimTriggerName = item.Name;
                        toolNew.AnimationData.AnimNameIndex = item.AnimNameIndex;
                        toolNew.AnimationData.ClipNameIndex = item.ClipNameIndex;
                        toolNew.AnimationData.PlayParalel = item.PlayParalel;
                        break;
                    case ActionItemType.Function:
                        toolNew.value = item.Value;
                        toolNew.functionName = item.Name;
                        
                        // The event name picks the lookup enum: Main and Timer events resolve
                        // against ActionItemFunctionType, and ChooseOne events resolve against
                        // ActionItemFunctionChooseOneDataType. For a None event, no index is set.
                        var modulType = GetRelatedModulType(tool.EventTypeName);
                        
                        Debug.Log(toolNew.functionName+" "+modulType);
                        
                        switch (modulType)
                        {
                            case EventRelatedToMinigameModulType.Main:
                            case EventRelatedToMinigameModulType.Timer:
                                // Enum.IsDefined with a string matches member names exactly,
                                // including case. A name matching a member gets that member's
                                // integer value as functionNameIndex. A name matching nothing
                                // leaves the index at 0 while functionName still holds the text.
                                if (Enum.IsDefined(typeof(ActionItemFunctionType), toolNew.functionName))
                                {
                                    toolNew.functionNameIndex= (int)Enum.Parse(typeof(ActionItemFunctionType), toolNew.functionName);
                                    
                                    Debug.Log("Main "+toolNew.functionName+toolNew.functionNameIndex);
                                }
                                
                                break;
                            case EventRelatedToMinigameModulType.ChooseOne:
                                if (Enum.IsDefined(typeof(ActionItemFunctionChooseOneDataType), toolNew.functionName))
                                {
                                    toolNew.functionNameIndex= (int)Enum.Parse(typeof(ActionItemFunctionChooseOneDataType), toolNew.functionName);
                                    
                                    Debug.Log("ChooseOne "+toolNew.functionName+toolNew.functionNameIndex);
                                }
                                break;
                            
                        }
                        
                        break;
                    
                }
                
                tool.Items.Add(toolNew);
            }
            return tool;
        }

        /// <summary>
        /// Checks the three event enums in the order Main, ChooseOne, Timer, and the first enum
        /// defining the name wins. A name found in none of them gives None.
        /// </summary>
        static EventRelatedToMinigameModulType GetRelatedModulType(string eventName)
        {
            if (Enum.IsDefined(typeof(MiniGameMainEventType), eventName))
            {
                return EventRelatedToMinigameModulType.Main;
            }
            
            else if (Enum.IsDefined(typeof(MiniGameChooseOneEventType), eventName))
            {
                return EventRelatedToMinigameModulType.ChooseOne;
            }
            else if (Enum.IsDefined(typeof(MiniGameTimerEventType), eventName))
            {
                return EventRelatedToMinigameModulType.Timer;
            }
            
          return EventRelatedToMinigameModulType.None;
        }
        
        /// <summary>
        /// Returns a new list and leaves the input untouched. It keeps, in order, each scenario
        /// whose name is not the empty string and which has at least one item.
        /// </summary>
        static List<ScenarioTool> ClearNotValidScenarios(List<ScenarioTool> scenarios)
        {
            var validScenarios = new List<ScenarioTool>();
            foreach (var scenario in scenarios)
            {
                if (scenario.EventTypeName != string.Empty && scenario.Items.Count > 0)
                {
                    validScenarios.Add(scenario);
                }
            }
            return validScenarios;
        }
    }
}
