/*
 * UI side of the layout game: Init takes connections, the values the displayer's Initialize
 * returns, and a choose-one manager. It drives a countdown set in whole seconds with a completion
 * callback, a progress display built from enemy data, and visibility. Activate returns an
 * IEnumerator, so it can run as a Unity coroutine.
 */
using BoardKings.Game.DisplayManager;
using System;
using System.Collections;
using MiniGames;

namespace BoardKings.LayoutGame
{
    public interface ILayoutGameUIDispalyer : IDisplayer
    {
        bool FirstTime { get; set; }
        void SetUILayer(bool alternative);
        void Init(MiniGameDataConnections connections, MiniGameDataValues values, MiniGameChooseOneManager chooseManager);
        void SetBubbleInteractable(bool isInteractable);
        void SetupTimer( int secondsLeft, Action onTimerComplete);
        void ResetTimer();
        void InitProgress(MiniGameEnemyData enemyData);
        void SetProgress(MiniGameReachProgression progression);
        void ShowDamage(int damage);
        void ResetProgress();
        IEnumerator Activate();
        bool IsResultHigh();
        void HideProgress();
        void Hide();
        void Show();
        void SetVisibility(bool visible);
    }
}
