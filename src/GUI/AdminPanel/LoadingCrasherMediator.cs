/*
 * Fills the view's dropdown with the model's failable startup command names and passes each
 * selected index straight to AdminModel.SetStartupCommandToFail.
 */
using BoardKings.Admin;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.AdminPanel
{
    public class LoadingCrasherMediator : BaseMediator<LoadingCrasherView>
    {
        [Inject]
        public IAdminModel AdminModel { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            MediatedView.Initalize(AdminModel.FailableStartupCommands);      
        }

        public override void OnRegister()
        {
            base.OnRegister();
            
            MediatedView.SelectionChanged.AddListener(OnSelectionChanged);
        }

        private void OnSelectionChanged(int selectionIndex)
        {
            // The index is used as-is, so it names the right command only while the dropdown order
            // follows the FailableStartupCommands order.
            AdminModel.SetStartupCommandToFail(selectionIndex);
        }
    }
}
