/*
 * Shares the game using invite metadata, returning a bool.
 */
using BoardKings.LoginSettings;

namespace BoardKings.Services
{
    public interface IShareGameService
    {
        bool ShareGame(InviteMetaData friendshipData);
    }
}
