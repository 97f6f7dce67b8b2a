/*
 * Connects the controller's bubble signal to the view. After injection it hands the main UI canvas
 * to the view, which creates the view's pool. Registration adds, and removal drops, a listener
 * that sends each player view's bottom pivot position to the view.
 */
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Base;
using strange.extensions.mediation.impl;

namespace BoardKings.Player.Miscousy
{
    public class MiscousyControllerMediator : Mediator
    {
        #region Injects

        [Inject]
        public IMiscousyController MiscousyController { get; private set; }

        [Inject]
        public IMainUICanvas MainUiCanvas { get; private set; }

        [Inject]
        public MiscousyControllerView MediateMiscousyControllerView { get; private set; }

        #endregion

        [PostConstruct]
        public void Initialize()
        {
            // Must run before any bubble is shown, because the view creates its pool here.
            MediateMiscousyControllerView.Initialize(MainUiCanvas);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            MiscousyController.ShowMiscousyBubble().AddListener(ShowBubble);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // Dropping the listener stops a removed mediator from forwarding bubbles to a view
            // that is gone.
            MiscousyController.ShowMiscousyBubble().RemoveListener(ShowBubble);
        }

        public void ShowBubble(BasePlayerView basePlayerView)
        {
            MediateMiscousyControllerView.ShowBubble(basePlayerView.BottomPivot);
        }
    }
}
