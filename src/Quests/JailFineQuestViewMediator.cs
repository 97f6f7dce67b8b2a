/*
 * Mediator for the jail fine bubble. It supplies the injected view to the base mediator and turns
 * a buy click into a CollectJailFineSignal dispatch.
 */
namespace BoardKings.Quests
{
    using BoardKings.Police.Signals;

    public class JailFineQuestViewMediator : BaseQuestViewMediator
    {
        [Inject]
        public CollectJailFineSignal CollectJailFineSignal { get; private set; }

        [Inject]
        public JailFineQuestView MediatedJailFineQuestView { get; private set; }

        protected override BaseQuestView MediatedBaseQuestView
        {
            get
            {
                return MediatedJailFineQuestView;
            }
        }

        protected override void OnRequestQuestBuyClick()
        {
            CollectJailFineSignal.Dispatch();
        }
    }
}
