/*
 * Data holder for a mission panel entry: a building upgrade, the displayed price and the player's
 * resources, the quest and login models, and an ActionAccepted callback slot that a view can fill.
 */
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.Economy;
using BoardKings.Path.Data;
using BoardKings.Quests;
using RSG;
using System;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public class BasicMissionData
    {
        public BuildingUpgradeData UpgradeData;
        public BKResource VisualPrice;
        public BKResource PlayerResources;

        public IQuestModel QuestModel;

        public ILoginSettingsModel LoginSettingsModel;

        public Action ActionAccepted;
    }
}
