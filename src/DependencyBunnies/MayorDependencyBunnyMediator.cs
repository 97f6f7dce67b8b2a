using BoardKings.DependencyBunnies.Signals;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// The mayor bunny on the board; its quest is hidden while the mayor chats and shown again when the chat ends.
    /// </summary>
    public class MayorDependencyBunnyMediator : BaseDependencyBunnyMediator
    {
        [Inject]
        public MayorDependencyBunnyView MayorDependencyBunnyView { get; private set; }

        [Inject]
        public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }

        public override BaseDependencyBunnyView MediatedView => MayorDependencyBunnyView;

        public override void OnRegister()
        {
            base.OnRegister();
            MayorChatEndedSignal.AddListener(SetQuestVisibilty);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            MayorChatEndedSignal.RemoveListener(SetQuestVisibilty);
        }
    }
}
