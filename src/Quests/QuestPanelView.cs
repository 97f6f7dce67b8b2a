using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.DependencyBunnies;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using MideRel.Extensions;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using BoardKings.Utils;

namespace BoardKings.Quests
{
    public class QuestPanelView : View
    {
		public bool AreQuestsVisible => gameObject.activeInHierarchy;

		public Transform MainCameraTransform { get; set; }

        [SerializeField]
        private JailFineQuestView _jailFineQuestViewPrefab;

        [SerializeField]
        private MayorBunnyQuestView _mayorQuestPrefab;

        [SerializeField]
        private LayoutEndQuestView _layoutQuestPrefab;

        [SerializeField]
        private PoliceBunnyQuestView _policeBunnyQuestPrefab;

        [SerializeField]
        private QuestPanelMetaView _metaQuestViewPrefab;

        private FastPool _metaQuestFastPool;

        private Dictionary<byte, QuestPanelMetaView> _currentBuildingQuests;

        //BunnyQuestsViews
        private Dictionary<DependencyBunnyType, BaseBunnyQuestView> _bunnyQuests;

        private JailFineQuestView _jailFineQuestView;

        private List<IBaseQuestView> _sortingQuestsList;

	    private readonly float SORTING_INTERVAL = 0.5f;
	    private float _lastTimeSorted;

		[SerializeField]
        private Vector3 _worldPositionOffset = new Vector3(0, 1.25f, 0);

		[PostConstruct]
		public void Initialize()
		{
			_currentBuildingQuests = new Dictionary<byte, QuestPanelMetaView>();
			_bunnyQuests = new Dictionary<DependencyBunnyType, BaseBunnyQuestView>();
			_sortingQuestsList = new List<IBaseQuestView>();

		    _metaQuestFastPool = new FastPool(_metaQuestViewPrefab.gameObject, transform, true);
		    _metaQuestFastPool.NotificationType = PoolItemNotificationType.TakeAndDo;

		    _jailFineQuestView = Instantiate(_jailFineQuestViewPrefab);
			_jailFineQuestView.transform.SetParent(transform, false);

            HideJailFinePaybackView ();
        }

		#region Show/Hide Quests

		public void RegenerateQuestOffset(byte buildingTileIndex, BuildingQuestData buildingQuestData, BuildingOffsetData buildingOffsetData)
		{
			var questMarkerPosition = CalculateQuestMarkerPosition (buildingQuestData);
			
			if (buildingOffsetData != null)
			{
				questMarkerPosition += buildingOffsetData.LocalQuestOffset;
			}
			
			var success = _currentBuildingQuests.TryGetValue(buildingTileIndex, out var questMarkerView);
			if (success)
			{
				SetupQuest(questMarkerView, buildingQuestData, questMarkerPosition);
			}
		}

        public void GenerateNewQuestViews(List<BuildingQuestData> buildingQuests, Dictionary<byte, BuildingOffsetData> buildingOffsets)
		{
			var unusedQuests = GetOldQuestsIndecies ();
            RemoveCurrentQuestsFromSorting ();
			var uniqueBuildings = GetUniqueQuests (buildingQuests ?? new List<BuildingQuestData>());

			foreach (var building in uniqueBuildings)
			{
				var foundNew = unusedQuests.Remove (building.Value.BuildingTileData.BuildingIndex);
				var questData = building.Value;
				QuestPanelMetaView questMarkerView = null;

				if (!foundNew || !_currentBuildingQuests.ContainsKey (building.Value.BuildingTileData.BuildingIndex))
				{
					questMarkerView = CreateBuildingQuest (questData);
				}
				else
				{
					questMarkerView = _currentBuildingQuests [building.Value.BuildingTileData.BuildingIndex];
				}

                var questMarkerPosition = CalculateQuestMarkerPosition (questData);
			    BuildingOffsetData offsetData = null;
			    if (buildingOffsets.TryGetValue(building.Key, out offsetData))
			    {
			        questMarkerPosition += offsetData.LocalQuestOffset;
			    }

				SetupQuest (questMarkerView, questData, questMarkerPosition);
				_sortingQuestsList.Add (questMarkerView);
			}

            RecalculateQuestDepth ();
			RemoveUnusedQuests (unusedQuests);
		}

        private void SetupQuest(QuestPanelMetaView questView, BuildingQuestData questData, Vector3 position)
        {
            questView.Setup(questData, position);
            questView.AutoHover = _autoHover;
            questView.BigModeAvailable = _bigQuest;
        }

	    public void GenerateJailFinePaybackView(long jailFinesReceived, BuildingTileData buildingTile)
	    {
		    if (_jailFineQuestView == null)
		    {
			    return;
		    }

            var targetPosition = buildingTile.Position + _worldPositionOffset;        

            _jailFineQuestView.BigModeAvailable = _bigQuest;
            _jailFineQuestView.AutoHover = _autoHover;
            _jailFineQuestView.Setup (jailFinesReceived, targetPosition);
			_jailFineQuestView.gameObject.SetActive(true);
            _sortingQuestsList.Add (_jailFineQuestView);
        }

        public void HideJailFinePaybackView()
        {
            if (_jailFineQuestView == null)
            {
                return;
            }

            _jailFineQuestView.Hide ();
			_jailFineQuestView.gameObject.SetActive(false);
            _sortingQuestsList.Remove (_jailFineQuestView);
        }

        public void CleanQuests()
        {
            RemoveCurrentQuestsFromSorting ();
            ReturnCurrentQuests ();

            var bunnyQuests = _bunnyQuests.Keys.ToList ();
            foreach (var bunnyQuest in bunnyQuests)
            {
                RemoveBunnyQuest (bunnyQuest);
            }
        }

		private Vector3 CalculateQuestMarkerPosition(BuildingQuestData buildingQuestData)
		{
			var questMarkerPosition = buildingQuestData.MarkerPosition + _worldPositionOffset;

			return questMarkerPosition;
		}

		private List<byte> GetOldQuestsIndecies()
		{
			return new List<byte>(_currentBuildingQuests.Keys);
		}

	    private void RemoveUnusedQuests(List<byte> unusedQuests)
	    {
            foreach (var questIndex in unusedQuests)
			{
				if (_currentBuildingQuests.ContainsKey (questIndex))
				{
					var quest = _currentBuildingQuests [questIndex];
					ReturnQuest (quest);
					_currentBuildingQuests.Remove (questIndex);
				}
			}
	    }

	    private void ReturnCurrentQuests()
	    {
		    foreach (var currentBuildingQuest in _currentBuildingQuests)
		    {
			    ReturnQuest(currentBuildingQuest.Value);
		    }

		    _currentBuildingQuests.Clear();
	    }
        
        private void RemoveCurrentQuestsFromSorting()
        {
            foreach (var currentBuildingQuest in _currentBuildingQuests)
            {
                _sortingQuestsList.Remove (currentBuildingQuest.Value);
            }
        }

		private QuestPanelMetaView CreateBuildingQuest(BuildingQuestData questData)
		{
			var markerView = BorrowQuest ();
			_currentBuildingQuests.Add(questData.BuildingTileData.BuildingIndex, markerView);
			return markerView;
		}

		private void ReturnQuest(QuestPanelMetaView questPanelMetaView)
		{
		    _metaQuestFastPool.FastDestroy(questPanelMetaView);
        }

		private QuestPanelMetaView BorrowQuest()
		{
			return _metaQuestFastPool.FastInstantiate<QuestPanelMetaView>(transform as RectTransform);
		}

		private static Dictionary<byte, BuildingQuestData> GetUniqueQuests(IList<BuildingQuestData> quests)
		{
			return quests.ToDictionary(quest => quest.BuildingTileData.BuildingIndex);
		}

        public void RecalculateQuestDepth()
        {
			if (Time.time - _lastTimeSorted < SORTING_INTERVAL)
			{
				return;
			}

            var sortedList = new SortedList<float, List<IBaseQuestView>>(_sortingQuestsList.Count);
            var count = 0;

            foreach (var questView in _sortingQuestsList)
            {
                var distance = (questView.QuestWorldPosition - MainCameraTransform.position).sqrMagnitude;

                List<IBaseQuestView> questVieList;
                if (!sortedList.TryGetValue (distance, out questVieList))
                {
                    questVieList = new List<IBaseQuestView> ();
                    sortedList.Add (distance, questVieList);
                }

                questVieList.Add (questView);
                count++;
            }

            var enumerator = sortedList.GetEnumerator ();
            count--;

            while (enumerator.MoveNext ())
            {
                var questViewsInSamePosition = enumerator.Current.Value;

                foreach (var questView in questViewsInSamePosition)
                {
                    if (questView.IsOpen)
                    {
                        questView.BringToFront ();
                    }
                    else
                    {
                        questView.SetSiblingIndex (count);
                    }

                    count--;
                }
            }
			_lastTimeSorted = Time.time;
        }

        #endregion

        public void ChangeVisibility(bool isVisible)
        {
            gameObject.SafeSetActive(isVisible);

            if (isVisible)
            {
                ResetBunnyFollowingQuests ();
            }
        }

        #region Auto/Manual hover update

        private bool _autoHover;
        public void AutoHoverUpdated(bool autoHoverQuestsState)
        {
            _autoHover = autoHoverQuestsState;

#if UNITY_EDITOR
            Assert.IsNotNull(_sortingQuestsList); // Exception gets thrown when we change the cheats in the editor, SortingList is not initialized yet somehow.
#endif
            foreach (var questView in _sortingQuestsList)
            {
                questView.AutoHover = autoHoverQuestsState;
            }
        }

        private bool _bigQuest;
        public void BigQuestUpdated(bool bigQuestQuestsState)
        {
	        _bigQuest = bigQuestQuestsState;

#if UNITY_EDITOR
            Assert.IsNotNull(_sortingQuestsList); // Exception gets thrown when we change the cheats in the editor, SortingList is not initialized yet somehow.
#endif

            foreach (var questView in _sortingQuestsList)
            {
	            questView.BigModeAvailable = bigQuestQuestsState;
            }
        }

        #endregion

        #region Bunny Quests

        /// <summary>
        /// Generates the bunny quest.
        /// </summary>
        /// <param name="bunnyType">Bunny type.</param>
        /// <param name="questData">Building Quest Data</param>
        /// <param name="questLocation">Quest location.</param>
        /// <param name="playerLevel">Current Player Level to compare with level dependencies</param>
        public void GenerateBunnyQuest(DependencyBunnyType bunnyType, BuildingUpgradeData questData, Transform questLocation, int playerLevel)
        {
            BaseBunnyQuestView bunnyQuestView = null;
            if (_bunnyQuests.ContainsKey(bunnyType))
            {
                bunnyQuestView = _bunnyQuests[bunnyType];
            }
            else
            {
                switch (bunnyType)
                {
                    case DependencyBunnyType.Mayor:
                        bunnyQuestView = Instantiate(_mayorQuestPrefab);
                        break;
                    case DependencyBunnyType.NewMayor:
                        bunnyQuestView = Instantiate(_layoutQuestPrefab);
                        break;
                    case DependencyBunnyType.PoliceChief:
                        bunnyQuestView = Instantiate(_policeBunnyQuestPrefab);
                        break;
                }

                if (bunnyQuestView == null)
                {
                    return; // avoid nullref if someday we add more bunnies
                }

                bunnyQuestView.transform.SetParent(transform, false);
                _bunnyQuests.Add(bunnyType, bunnyQuestView);
            }

            bunnyQuestView.gameObject.SetActive(true);

            if (!bunnyQuestView.IsSetup)
            {
                _sortingQuestsList.Add(bunnyQuestView);
            }

            bunnyQuestView.Setup(questData, questLocation, playerLevel);
        }

        public void RemoveBunnyQuest(DependencyBunnyType bunnyType)
        {
            if (_bunnyQuests.TryGetValue(bunnyType, out var bunnyQuest))
            {
                _sortingQuestsList.Remove(bunnyQuest);
                _bunnyQuests.Remove(bunnyType);
                Destroy(bunnyQuest.gameObject);
            }
        }

        public void ResetBunnyFollowingQuests()
        {
	        foreach (var bunnyQuestView in _bunnyQuests.Values)
	        {
		        if (bunnyQuestView.IsSetup)
		        {
			        bunnyQuestView.StartFollowingBunny();
		        }
	        }
        }

        /// <summary>
        /// Sets the quest to follow bunny. SHOULD BE ONLY CALLED AFTER SETTING WORLD POSITION OF BUNNY
        /// </summary>
        /// <param name="bunnyType">Bunny type.</param>
        public void SetQuestToFollowBunny(DependencyBunnyType bunnyType)
        {
            if(!AreQuestsVisible) return;

            if (!_bunnyQuests.ContainsKey(bunnyType))
            {
                return;
            }

            var questView = _bunnyQuests[bunnyType];
            if (questView.IsSetup)
            {
                questView.StartFollowingBunny ();
            }
        }

        public void HideBunnyQuest(DependencyBunnyType bunnyType)
        {
            if (!_bunnyQuests.ContainsKey(bunnyType))
            {
                return;
            }

            var questView = _bunnyQuests[bunnyType];
            questView.Hide();
            questView.gameObject.SafeSetActive(false);
            _sortingQuestsList.Remove(questView);
        }

        #endregion

		public void BringQuestViewToFront (BaseQuestView questView)
		{
			questView.transform.SetAsLastSibling ();
		}
    }
}
