/*
 * Jail escape panel displayer with separate subtitle and fine visibility toggles.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.GetOutOfJailPanel
{
    public interface IGetOutOfJailDisplayer : IDisplayer
    {
        void ChangeSubtitleVisiblity(bool show);
        void ChangeFineVisibility(bool show);
    }
}
