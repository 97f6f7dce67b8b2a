/*
 * Unity view for a board tile. It translates the mediator's game-level states into calls on the
 * tiles controller inherited from BaseTileView, always keyed by this tile's TileContext.
 * Initialize resets the at-risk state without animation and then dispatches TileInitializedSignal,
 * which the mediator waits for. Steal-tile display is kept in fields: the king's key count, the
 * last rolls-to-unlock value and two flags. The view also holds a single highlight-tween coroutine
 * and a lazily created pool that supplies at most one quest brick at a time.
 */
using System.Collections;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Layouts;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.InGame;
using BoardKings.Layouts.Tool;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using MideRel.Logs;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Board
{
    public class LayoutTileView : BaseTileView
    {
        [SerializeField]
        private GameObject _layoutQuestBrickPrefab;

        /// <summary>
        /// The current king's key count, cached so it can be shown whenever the steal tile becomes
        /// unlocked, even if the king update arrived while it was locked.
        /// </summary>
        private long _cachedStealSum;
        /// <summary>
        /// The last rolls-to-unlock value, replayed by TogglePartyMode when party mode ends.
        /// </summary>
        private int _cashedStealRollsToUnlock = 0;
        /// <summary>
        /// _wasInitialized keeps the unlock FX from firing when the first state seen, which is the
        /// tile's initial state, is already unlocked. _wasUnlocked keeps repeat calls from re-running the unlock.
        /// </summary>
        private bool _wasInitialized;
        private bool _wasUnlocked;
        
        /// <summary>
        /// Holds the running highlight tween so that a new tween can stop it first.
        /// </summary>
        private Coroutine _highlightCoroutine;

        public enum LanmkarkPaintType
        {
            Regular,
            Card,
            Special
        }

        public readonly Signal TileInitializedSignal = new Signal();
        
        /// <summary>
        /// Non-null only while a quest brick is shown on this tile.
        /// </summary>
        private LayoutBrickDriver _layoutQuestBrick;
        private FastPool _brickPool;

        public override void Initialize(InGameTilesController tilesController, DefinitionTile definition)
        {
            base.Initialize(tilesController, definition);
            // animate is false so a freshly initialized tile sets the None state without playing
            // the close animation.
            SetTileAtRisk(RiskType.None, false, false);

            TileInitializedSignal.Dispatch();
        }

        public void SinglePaint(BuildingType buildingType, bool hasCardMultiplier)
        {
            // Airport maps to Train and CarrotKing maps to Steal. Empty, Regular and any unlisted
            // building type fall back to Regular.
            TileType tileType;
            switch (buildingType)
            {
                case BuildingType.Airport:
                    tileType = TileType.Train;
                    break;
                case BuildingType.Card:
                    tileType = TileType.Card;
                    break;
                case BuildingType.CarrotKing:
                    tileType = TileType.Steal;
                    break;
                case BuildingType.Empty:
                    tileType = TileType.Regular;
                    break;
                case BuildingType.Gatcha:
                    tileType = TileType.Gatcha;
                    break;
                case BuildingType.PiggyBank:
                    tileType = TileType.Piggy;
                    break;
                case BuildingType.Police:
                    tileType = TileType.Police;
                    break;
                case BuildingType.Regular:
                    tileType = TileType.Regular;
                    break;
                case BuildingType.TownHall:
                    tileType = TileType.Townhall;
                    break;
                default:
                    tileType = TileType.Regular;
                    break;
            }
            
            _tilesController.SetTileType(TileContext, tileType);
        }

        public void BreakPaint(bool isBroken, bool isDestroyed)
        {
            // A destroyed building clears the context's tile type to Empty directly, except on
            // LayoutGame tiles. The broken state below is set on its own, from isBroken alone.
            if (isDestroyed && TileContext.CurrentTileType != TileType.LayoutGame)
            {
                TileContext.CurrentTileType = TileType.Empty;
            }

            _tilesController.SetStateBroken(TileContext, isBroken
                ? TileBrokenStateType.Broken
                : TileBrokenStateType.None);
        }

        public void OccupyPaint(bool isOccupied)
        {
            _tilesController.SetStateOccupy(TileContext,
                isOccupied ? TileOccupyStateType.Occupied : TileOccupyStateType.None);
        }

        public void LandmarkPaint(LanmkarkPaintType lanmkarkPaint)
        {
            // Starts as LandmarkRegular so an unmatched value still paints as a regular landmark.
            TileType paintType = TileType.LandmarkRegular;
            switch (lanmkarkPaint)
            {
                case LanmkarkPaintType.Regular:
                    paintType = TileType.LandmarkRegular;
                    break;
                case LanmkarkPaintType.Card:
                    paintType = TileType.LandmarkCard;
                    break;
                case LanmkarkPaintType.Special:
                    paintType = TileType.LandmarkSpecial;
                    break;
            }
            
            _tilesController.SetTileType(TileContext, paintType);
        }

        public void LayoutGamePaint()
        {
            _tilesController.SetTileType(TileContext, TileType.LayoutGame);
        }

        public void MinglePaint(MingleTileType mingleTileType)
        {
            // Mingle types not listed below paint as Regular. Key maps to MingleCoin, Premium to
            // MingleGem and Cop to Police.
            TileType paintType = TileType.Regular;
            switch (mingleTileType)
            {
                case MingleTileType.Damage:
                    paintType = TileType.MingleDamage;
                    break;
                case MingleTileType.Destroy:
                    paintType = TileType.MingleDestroy;
                    break;
                case MingleTileType.Occupy:
                    paintType = TileType.MingleOccupy;
                    break;
                case MingleTileType.Premium:
                    paintType = TileType.MingleGem;
                    break;
                case MingleTileType.Key:
                    paintType = TileType.MingleCoin;
                    break;
                case MingleTileType.PiggyBank:
                    paintType = TileType.MinglePiggy;
                    break;
                case MingleTileType.TrainStation:
                    paintType = TileType.Train;
                    break;
                case MingleTileType.Cop:
                    paintType = TileType.Police;
                    break;
            }
            
            _tilesController.SetTileType(TileContext, paintType);
        }

        public void SetHighlight(float targetValue)
        {
            _tilesController.SetTileHighlight(TileContext, targetValue);
        }

        public void TweenHighlight(float targetValue, float tweenDuration, float tweenDelay)
        {
            // Only one tween runs at a time. Without the stop, an older coroutine would keep
            // writing its own interpolated values over the new one.
            if (_highlightCoroutine != null)
            {
                StopCoroutine(_highlightCoroutine);
            }

            _highlightCoroutine = StartCoroutine(TweenHightlightCoroutine(targetValue, tweenDuration, tweenDelay));
        }
        
        public void UpdateProgressBar(float value, Color progressColor)
        {
            _tilesController.SetProgressValue(TileContext, value);
            _tilesController.SetProgressColors(TileContext, progressColor);
        }
        
        public void HideProgressBar()
        {
            _tilesController.SetActiveProgressType(TileContext,
                TileActiveProgressType.None);
        }

        public void SetTileAtRisk(RiskType riskType, bool hasCop, bool animate = true)
        {
            // Only DamageRisk and OccupyRisk produce a visible state, and every other risk type
            // becomes None.
            TileAtRiskStateType atRiskState = TileAtRiskStateType.None;
            switch (riskType)
            {
                case RiskType.DamageRisk:
                    atRiskState = TileAtRiskStateType.Damage;
                    break;
                case RiskType.OccupyRisk:
                    atRiskState = TileAtRiskStateType.Occupy;
                    break;
            }
            _tilesController.SetTileAtRiskState(TileContext, atRiskState);
            
            if (!animate)
                return;

            // Animation choice: None plays the close animation, a risk with a cop plays the
            // half-open one, and a risk without a cop plays the fully open one.
            if (atRiskState == TileAtRiskStateType.None)
            {
                _tilesController.AnimateAtRiskClose(TileContext);
            }
            else if(hasCop)
            {
                _tilesController.AnimateAtRiskHalf(TileContext);
            }
            else
            {
                _tilesController.AnimateAtRiskOpen(TileContext);
            }
        }

        public void OnKingUpdated(MinglePlayer currentKing)
        {
            // The key count is always cached but only pushed to the tile when it is already
            // unlocked. Otherwise UpdateStealTile shows it on unlock.
            _cachedStealSum = currentKing.Resources.Keys;

            if( !_wasUnlocked ) 
                return;
            UpdateStealTileAmountText();
        }

        public void UpdateStealTile(int rollsToUnlock)
        {
            _cashedStealRollsToUnlock = rollsToUnlock;

            // Trace: on the first call with 0, the text is shown but no FX plays because
            // _wasInitialized is still false, and both flags are then set. A later call with 3
            // locks the tile, shows "3" and turns FX off. The next call with 0 plays the unlock
            // FX. Repeated zeros return early.
            if (rollsToUnlock <= 0)
            {
                if (_wasUnlocked)
                    return;
                UpdateStealTileAmountText();

                if (_wasInitialized)
                {
                    _tilesController.SetStealFxActiveState(TileContext, true);
                }
                _wasInitialized = true;
                _wasUnlocked = true;
            }
            else
            {
                _wasInitialized = true;
                _wasUnlocked = false;
                _tilesController.SetStealState(TileContext, false);
                _tilesController.SetStealFxActiveState(TileContext, false);
                _tilesController.SetStealText(TileContext, rollsToUnlock.ToString());
            }
        }

        private void UpdateStealTileAmountText()
        {
            _tilesController.SetStealState(TileContext, true);
            _tilesController.SetStealText(TileContext, _cachedStealSum.ToString());
        }

        public void SetGatchaState(bool isLocked, int bunniesToUnlock)
        {
            _tilesController.SetGatchaState(TileContext, isLocked);
            _tilesController.SetGatchaText(TileContext, bunniesToUnlock.ToString());
        }

        private IEnumerator TweenHightlightCoroutine(float targetValue, float duration, float tweenDelay)
        {
            // The start value is read after the delay, so the tween continues from whatever
            // highlight is current when it actually begins.
            yield return new WaitForSeconds(tweenDelay);

            float time = 0f;
            float startValue = _tilesController.GetHeighlightValue(TileContext);
            while (time < duration)
            {
                // For example, going from 0 to 1 over 0.5 s gives 0.5 at time 0.25. The loop stops
                // before time / duration reaches 1, so the exact target is set afterwards. A
                // duration of 0 or less skips the loop and jumps straight to the target.
                float setValue = Mathf.Lerp(startValue, targetValue, time / duration);
                SetHighlight(setValue);
                time += Time.deltaTime;
                yield return null;
            }

            SetHighlight(targetValue);
        }
        
        public void ShowHideLayoutQuestItem(bool show)
        {
            if (show)
            {
                CreateQuestBrick();
            }
            else
            {
                RemoveQuestBrick();
            }
        }

        public void TogglePartyMode(bool on)
        {
            if (on)
                _tilesController.SetPartyColor(TileContext);
            else
            {
                _tilesController.ResetTilePartyColor(TileContext);

                // Resetting the party color also resets the steal visuals. On a Steal tile,
                // _wasUnlocked is cleared and the cached rolls are replayed, so a cached value of
                // 0 on an initialized tile replays the unlock text and FX.
                if (TileContext == null || TileContext.CurrentTileType != TileType.Steal)
                    return;

                _wasUnlocked = false;
                UpdateStealTile(_cashedStealRollsToUnlock);
            }
        }

        private void CreateQuestBrick()
        {
            // Keeps the tile to at most one quest brick.
            if (_layoutQuestBrick != null)
                return;

            InitializeQuestBrickPool();
            
            // The brick is parented to this tile and its local pose is zeroed so it sits exactly
            // on the tile.
            _layoutQuestBrick = _brickPool.FastInstantiate<LayoutBrickDriver>(transform);
            _layoutQuestBrick.transform.localPosition = Vector3.zero;
            _layoutQuestBrick.transform.localRotation = Quaternion.identity;
            _layoutQuestBrick.Initialize();
        }

        private void RemoveQuestBrick()
        {
            if (_layoutQuestBrick == null)
                return;

            // The GameObject is captured and the field is cleared at once. A new brick can
            // therefore be created while the old one is still playing its Hide animation, and the
            // promise returns the old one to the pool afterwards.
            GameObject doomedBrick = _layoutQuestBrick.gameObject;
            _layoutQuestBrick.Hide().Then(() =>
            {
                _brickPool.FastDestroy(doomedBrick);
            });

            _layoutQuestBrick = null;
        }

        private void InitializeQuestBrickPool()
        {
            // The pool is created once per view, on the first request to show a brick.
            if (_brickPool != null)
                return;

            _brickPool = FastPoolManager.CreatePool(_layoutQuestBrickPrefab);
            _brickPool.NotificationType = PoolItemNotificationType.None;
            _brickPool.ParentOnCache = true;
        }
    }
}
