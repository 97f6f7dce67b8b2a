/*
 * Request to pay the jail fine, adding no fields of its own.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Police.Communication
{
    public class ServerRequestPayJailFine : BaseServerResourceRequest
    {
    }
}
