using System.Collections;

namespace MiniGames
{
    /// <summary>
    /// A mini game's input indicator: it runs, stops and reports where the player stopped it.
    /// </summary>
    public interface IUIIndicator
    {
        void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData, MiniGameInputNew inputReciver);
        float GetResalt();
        IEnumerator Activate();
        void Stop();
        void Show();
        void Hide();
    }
}
