/*
 * Abstract base for help popup mediators, adding nothing to BasePopupMediator.
 */
namespace BoardKings.GUI.Popup
{
    public abstract class BasePopupHelpMediator : BasePopupMediator
    {
    }
}
