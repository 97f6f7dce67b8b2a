/*
 * Declares the IOSDeviceUtil class in the platforms namespace, with no members.
 */
namespace BoardKings.Utils.Platforms
{
    public class IOSDeviceUtil
    {
    }
}
