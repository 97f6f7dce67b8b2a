/*
 * Receives one event's payload as a raw string.
 */
namespace BoardKings.RemoteEventService.Generic
{
    public interface IRemoteEventHandler
    {
        void Handle(string data);
    }
}
