using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Timing.Timer;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// This is a variant panel component for quest menu cell.
    /// It contains references to the relevant graphics widget as well as a reference to a BaseQuestMenuButton identifier,
    /// So a figure can be added to the quest item presented.
    ///
    /// QuestMenuItems load their data from a given BaseQuestMenuItem.QuestItemPayload
    /// </summary>
    public abstract class BaseQuestMenuItem : MonoBehaviour
	{
	    public QuestItemPayload Payload => _payload;
        protected BaseQuestMenuButton _selectedButton;

        #region Signal Handling

        /// <summary>
        /// The presenter sets this object for cross handling when pressed
        /// </summary>
        private Signal<BaseQuestMenuItem> _questPressedSignal;
        /// <summary>
        /// Held only so Payload can expose it; set in Initialize and null before that.
        /// </summary>
        private QuestItemPayload _payload;

        #endregion

        #region Initialization

        /// <summary>
        /// Must run before PressedQuestButton, since the signal is dereferenced without a null
        /// check there.
        /// </summary>
        public virtual void Initialize(QuestItemPayload payload, Signal<BaseQuestMenuItem> questPressedSignal)
		{
		    _questPressedSignal = questPressedSignal;
		    _payload = payload;
		}

        #endregion

        /// <summary>
        /// Requires a subclass to have picked _selectedButton during its own Initialize; otherwise
        /// this throws.
        /// </summary>
        public void ActionAccepted()
	    {
	        _selectedButton.PressAccepted();
	    }
        #region Event Handling

        /// <summary>
        /// Dispatches the item itself, not the button, so listeners read the quest from Payload.
        /// </summary>
        public void PressedQuestButton()
        {
            _questPressedSignal.Dispatch(this);
        }
		#endregion

		/// <summary>
		/// Bundle of data and services passed from the presenter to the item and on to its buttons.
		/// </summary>
		public class QuestItemPayload
		{
			public BaseQuestData UpgradeData;
			public BuildingData BuildingData;
			public BuildingData UpgradedBuildingData;

			public IPromise<Sprite> CurrentBuildingPromise;
			public IPromise<Sprite> UpgradedBuildingPromise;

		    public ILoginSettingsModel LoginSettingsModel;
            public IProfilePictureProvider ProfilePictureProvider;
		    public IQuestModel QuestModel;
		    public ITimerRunner TimeRunner;
		    public BKResource PlayerResources;
		    public int CurrentScore;
		    public int GainedScore;
		    public long CurrentLandReward;
		    public long GainedLandReward;
		    /// <summary>
		    /// Output slot: a button's Initialize writes the price it displays here.
		    /// </summary>
		    public BKResource VisualPrice;
		}
	}
}
