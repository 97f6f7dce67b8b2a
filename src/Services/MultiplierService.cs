/*
 * Keeps the list of roll multiplier settings, tracks which one is selected and answers what the
 * player may use at the current progression level. Initialize stores the list, builds an id lookup
 * from it, applies the given current id and then dispatches ServiceInitializedSignal.
 * SetCurrentMultiplier uses only that lookup, while the availability, maximum and next-unlock
 * properties scan the list and ask ProgressionService for the level on every read. A shared
 * fallback setting with Multiplier 1 stands in whenever nothing is selected or the list is empty.
 */
#region
using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using BoardKings.Logs;
using BoardKings.Multipliers;
using BoardKings.Progression;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SaveManger;
#endregion

namespace BoardKings.Services
{
    public class MultiplierService : IMultiplierService
    {
        public const int DEFAULT_ROLL_MULTIPLICATION = 1;

        private const string NOT_INITIALIZED_ERROR = "Multiplier Service was not initialized properly";

        private const string MULTIPLIER_LOCKED_ERROR = "Multiplier {0} is locked";

        private const string DUPLICATE_ID_ERROR = "Such multiplier id already exists {0}";

        private const string PASSED_INTRO_SAVE = "passed_multiplier_intro";

        /// <summary>
        /// Shared fallback returned by CurrentMultiplier before any selection and used as the
        /// starting value of MaxMultiplierAvailable; only its Multiplier is set.
        /// </summary>
        private static readonly MultiplierSetting DefaultMultiplier = new MultiplierSetting{
                Multiplier = DEFAULT_ROLL_MULTIPLICATION
        };

        [Inject]
        public IBKLoggingService LoggingService { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        private Dictionary<int, MultiplierSetting> _settingsDictionary;

        private List<MultiplierSetting> _settings;

        /// <summary>
        /// -1 means nothing has been selected yet, so the first SetCurrentMultiplier call never
        /// hits the same-id early return; 0 is written when an unknown id falls back to the
        /// default.
        /// </summary>
        private int _currentMultiplierId = -1;

        public int CurrentMultiplierId
        {
            get
            {
                return _currentMultiplierId;
            }
        }

        /// <summary>
        /// Lowest unlock level still above the player's level. Example: unlock levels 0, 5 and 10
        /// at level 5 give 10; at level 10 no setting qualifies and int.MaxValue is returned, as it
        /// is whenever MultipliersAvailable is false.
        /// </summary>
        public int NextMultiplierUnlockLevel
        {
            get
            {
                if (!MultipliersAvailable)
                {
                    return int.MaxValue;
                }
                int minLevel = int.MaxValue;
                var progressLevel = this.ProgressionService.GetProgressionLevel();
                foreach (var multiplerSetting in this._settings)
                {
                    if (multiplerSetting.UnlockLevel > progressLevel
                            && multiplerSetting.UnlockLevel < minLevel)
                    {
                        minLevel = multiplerSetting.UnlockLevel;
                    }
                }
                return minLevel;
            }
        }

        private MultiplierSetting _currentMultiplier;

        public MultiplierSetting CurrentMultiplier
        {
            get
            {
                return this._currentMultiplier ?? DefaultMultiplier;
            }
        }

        /// <summary>
        /// Highest Multiplier among settings whose UnlockLevel is at or below the current level.
        /// The strict greater-than keeps the earliest of equal multipliers, and since the start
        /// value has Multiplier 1, entries at 1 or below never replace it.
        /// </summary>
        public MultiplierSetting MaxMultiplierAvailable
        {
            get
            {
                var maxMultiplier = DefaultMultiplier;
                if (this._settings.IsNullOrEmpty())
                {
                    return maxMultiplier;
                }
                for (var i = 0; i < this._settings.Count; i++)
                {
                    if (this._settings[i].UnlockLevel <= this.ProgressionService.GetProgressionLevel()
                            && this._settings[i].Multiplier > maxMultiplier.Multiplier)
                    {
                        maxMultiplier = this._settings[i];
                    }
                }
                return maxMultiplier;
            }
        }

        public List<MultiplierSetting> MultiplierSettings
        {
            get
            {
                return this._settings;
            }
        }

        private readonly Signal _serviceInitializedSignal = new Signal();

        public Signal ServiceInitializedSignal
        {
            get
            {
                return this._serviceInitializedSignal;
            }
        }

        private readonly Signal<int> _unlockedNewMultiplierSignal = new Signal<int>();

        public Signal<int> UnlockedNewMultiplierSignal
        {
            get
            {
                return this._unlockedNewMultiplierSignal;
            }
        }

        private readonly Signal _changedMultiplierSignal = new Signal();

        public Signal ChangedMultiplierSignal
        {
            get
            {
                return this._changedMultiplierSignal;
            }
        }

        /// <summary>
        /// True only with at least two settings, a setting whose Multiplier is exactly 1 (the first
        /// such one is checked), and that setting's ShowLevel already reached.
        /// </summary>
        public bool MultipliersAvailable
        {
            get
            {
                if (this._settings == null || this._settings.Count <= 1)
                {
                    return false;
                }
                var defaultMultiplier = this._settings.Find(multiplier => multiplier.Multiplier == 1);
                if (defaultMultiplier == null)
                {
                    return false;
                }
                return defaultMultiplier.ShowLevel <= this.ProgressionService.GetProgressionLevel();
            }
        }

        private bool _passedIntro;

        /// <summary>
        /// Only a false-to-true change is stored; assigning false, or true again, changes nothing,
        /// and Initialize reads the stored flag back with 0 as the default.
        /// </summary>
        public bool DidPassIntro
        {
            get
            {
                return this._passedIntro;
            }
            set
            {
                if (value && !this._passedIntro)
                {
                    this._passedIntro = value;
                    LanviTor.SaveInt(PASSED_INTRO_SAVE, 1);
                }
            }
        }

        public MultiplierOutOfRollsStrategy OutOfRollsStrategy { get; private set; }

        /// <summary>
        /// The lookup is built from the just-assigned list before the id is applied, and
        /// ServiceInitializedSignal goes out last, so its listeners see settings, selection and
        /// intro flag already set; ChangedMultiplierSignal may fire before it.
        /// </summary>
        public void Initialize(List<MultiplierSetting> settings, int currentMultiplierId, MultiplierOutOfRollsStrategy outOfRollsStrategy)
        {
            this._settings = settings;
            this.OutOfRollsStrategy = outOfRollsStrategy;
            SetupLookupDictionary();
            SetCurrentMultiplier(currentMultiplierId);
            this._passedIntro = LanviTor.Load(PASSED_INTRO_SAVE, 0) == 1;
            ServiceInitializedSignal.Dispatch();
        }

        public void SetCurrentMultiplier(int id)
        {
            if (this._currentMultiplierId == id)
            {
                return;
            }
            // Unknown id, or no lookup yet: falls back to the default setting with id 0, logs an
            // error and sends no change signal; a later call with id 0 then stops at the check
            // above.
            if (this._settingsDictionary == null || !this._settingsDictionary.ContainsKey(id))
            {
                this._currentMultiplier = DefaultMultiplier;
                this._currentMultiplierId = 0;
                this.LoggingService.Log(NOT_INITIALIZED_ERROR, LogLevelType.Error);
                return;
            }
            // A locked id is logged and rejected, leaving the previous selection in place.
            if (this.ProgressionService.GetProgressionLevel() < this._settingsDictionary[id].UnlockLevel)
            {
                this.LoggingService.Log(string.Format(MULTIPLIER_LOCKED_ERROR, id), LogLevelType.Error);
                return;
            }
            this._currentMultiplierId = id;
            this._currentMultiplier = this._settingsDictionary[id];
            this.ChangedMultiplierSignal.Dispatch();
        }

        /// <summary>
        /// Rebuilds the lookup from scratch; a null list leaves it empty. On repeated ids the first
        /// setting wins and later ones are only logged, though the list still holds them for the
        /// list-scanning properties.
        /// </summary>
        private void SetupLookupDictionary()
        {
            this._settingsDictionary = new Dictionary<int, MultiplierSetting>();
            if (this._settings == null)
            {
                return;
            }

            foreach (var setting in this._settings)
            {
                if (!this._settingsDictionary.ContainsKey(setting.MultiplierId))
                {
                    this._settingsDictionary.Add(setting.MultiplierId, setting);
                }
                else
                {
                    this.LoggingService.Log(string.Format(DUPLICATE_ID_ERROR, setting.MultiplierId), LogLevelType.Error);
                }
            }
        }
    }
}
