/*
 * Keeps the progress bar view in step with the progression and population-moral services. It
 * subscribes to four signals on register and removes them on remove, then forwards progress, level
 * and moral changes into the view. A level-up runs in two steps. PreLevelUpSignal starts the fill
 * animation, and LevelUpPanelOpenedSignal ends it and pushes the progress again.
 */
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Signals;
using BoardKings.PopulationMoral;
using BoardKings.Progression;
using BoardKings.Utils.StrangeIOC;
using RSG;

namespace BoardKings.ProgressBar
{
    public class ProgressBarMediator : BaseMediator<ProgressBarView>
    {
        // members

        private bool _isLevelingUp;

        // dependencies

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IPopulationMoralService PopulationMoralService { get; private set; }
        
        [Inject]
        public PreLevelUpSignal PreLevelUpSignal { get; private set; }

        [Inject]
        public LevelUpPanelOpenedSignal LevelUpPanelOpenedSignal { get; private set; }

        // methods

        public override void OnRegister()
        {
            ProgressionService.ProgressionChangedSignal.AddListener(OnProgressionChanged);
            PopulationMoralService.OnMoralChangedSignal.AddListener(OnMoralChanged);
            PreLevelUpSignal.AddListener(OnPlayerLeveledUp);
            LevelUpPanelOpenedSignal.AddListener(FinishLevelUp);

            base.OnRegister();
        }

        /// <summary>
        /// The flag carried by the signal is ignored, so the first board load and later quest
        /// changes both cause the same full refresh.
        /// </summary>
        private void OnProgressionChanged(bool dataInitalized)
        {
            UpdatePlayerProgression();
        }

        private void UpdatePlayerProgression()
        {
            // The next-layout flag is true only when an active progression quest exists and its
            // type is NewLayout. With no quest it is false.
            bool isNextLayout = ProgressionService.ActiveProgressionQuest != null && ProgressionService.ActiveProgressionQuest.QuestType == Building.QuestType.NewLayout; 
            MediatedView.UpdatePlayerProgression(ProgressionService.GetLevelProgress(), ProgressionService.GetProgressionLevel(), isNextLayout, ProgressionService.ActiveProgressionType);
        }

        private void OnMoralChanged()
        {
            MediatedView.UpdateMoral(PopulationMoralService.PopulationMoral);
        }

        private void OnPlayerLeveledUp()
        {
            int level = ProgressionService.GetProgressionLevel();
            // Compares the service's level with the level the view currently shows, so a repeated
            // or stale pre-level-up signal does nothing. For example, service level 5 against view
            // level 5 returns here.
            if (level <= MediatedView.CurrentPlayerLevel)
            {
                return;
            }

            _isLevelingUp = true;
            MediatedView.PrepareLevelUp(level);
        }
        
        private void FinishLevelUp()
        {
            _isLevelingUp = false;
            MediatedView.FinishLevelUp();
            // This must run after the view's FinishLevelUp. The view still has its
            // immediate-change flag set at that point, so this refresh snaps the slider to the new
            // level's progress instead of animating it, and clears the flag.
            UpdatePlayerProgression();
        }
        
        public override void OnRemove()
        {
            ProgressionService.ProgressionChangedSignal.RemoveListener(OnProgressionChanged);
            PopulationMoralService.OnMoralChangedSignal.RemoveListener(OnMoralChanged);
            LevelUpPanelOpenedSignal.RemoveListener(FinishLevelUp);
            PreLevelUpSignal.RemoveListener(OnPlayerLeveledUp);
            
            base.OnRemove();
        }
    }
}
