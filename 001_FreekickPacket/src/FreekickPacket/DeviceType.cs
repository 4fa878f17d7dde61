/*
 * Client platform values, with iOS as 0 and Android as 1.
 */
namespace FreekickPacket
{
    public enum DeviceType
    {
        DEVICETYPE_IOS = 0,
        DEVICETYPE_ANDROID,
    }
}
