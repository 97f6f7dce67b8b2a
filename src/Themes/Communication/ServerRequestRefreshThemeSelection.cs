/*
 * Request to refresh the theme selection; it adds no fields to BaseServerResourceRequest.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
    public class ServerRequestRefreshThemeSelection : BaseServerResourceRequest
    {
    }
}
