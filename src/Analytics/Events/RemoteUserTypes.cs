/*
 * Remote user kinds; None is zero, so an unset field reads as None.
 */
namespace BoardKings.Analytics.Events
{
    public enum RemoteUserTypes
    {
        None,
        Facebook
    }
}
