using BoardKings.Game.Configuration;
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace BoardKings.Game
{
    /// <summary>
    /// This is the root for the compiled assembly produced for this project.
    /// </summary>
    public class BKGameRoot : ContextView
    {
        private void Awake()
        {
            // The context is created in Awake so it exists before any Start method runs on this
            // object.
            context = new BKGameContext(this);
        }
    }
}
