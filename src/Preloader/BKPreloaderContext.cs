/*
 * Preloader context that adds, on top of the common bindings, the canvas screen manager found
 * under the context view. It also binds the loading tips model and maps the preloader UI and
 * loading tips views to their mediators.
 */
using BoardKings.Game;
using BoardKings.Logs;
using BoardKings.Preloader.Signals;
using BoardKings.Preloader.UI;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.Preloader
{
    public class BKPreloaderContext : BKCommonContext
    {
        public BKPreloaderContext(MonoBehaviour contextView) : base(contextView)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            var contextGameObject = (contextView as GameObject);
            // Looks for the screen manager among the context view's children, so it must be placed
            // under that GameObject before the context is built.
            var screenManager = contextGameObject.GetComponentInChildren<CanvasScreenManager>();
            injectionBinder.Bind<ICanvasScreenManager>().ToValue(screenManager);

            injectionBinder.Bind<ILoadingTipsModel>().To<LoadingTipsModel>();

            mediationBinder.Bind<PreloaderUIView>().To<PreloaderUIMediator>();
            mediationBinder.Bind<LoadingTipsView>().To<LoadingTipsMediator>();
        }
    }
}
