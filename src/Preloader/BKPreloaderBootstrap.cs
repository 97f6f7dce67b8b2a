/*
 * Creates the preloader's dependency injection context in Awake, with this component as its
 * context view.
 */
using strange.extensions.context.impl;

namespace BoardKings.Preloader
{
    public class BKPreloaderBootstrap : ContextView
    {
        protected void Awake()
        {
            context = new BKPreloaderContext(this);
        }
    }
}
