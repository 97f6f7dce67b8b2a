/*
 * Opens the lazily loaded level-up panel whenever LevelUpSignal fires. Only a LevelUpSignalContext
 * is passed to the base loader; any other context, including null, is ignored.
 */
namespace BoardKings.GUI.LevelUp
{
    using BoardKings.LevelUp.Signals;
    using global::Utils.GUI;
    using BoardKings.Utils.GUI;

    public class LevelUpLazyLoader : LazyUILoader
    {
        [Inject]
        public LevelUpSignal LevelUpSignal { get; private set; }

        [PostConstruct]
        public void RegisterToDependencyUpgrade()
        {
            LevelUpSignal.AddListener(OpenPanel);
        }

        protected override void OpenPanel(object context)
        {
            LevelUpSignalContext levelUpSignalContext = context as LevelUpSignalContext;

            if (levelUpSignalContext == null)
            {
                return;
            }

            base.OpenPanel(context);
        }
    }
}
