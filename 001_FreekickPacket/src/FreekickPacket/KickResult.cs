/*
 * Outcome of a kick: SUCCESS is 0 and FAILED is 1.
 */
namespace FreekickPacket
{
    public enum KickResult
    {
        KICKRESULT_SUCCESS = 0,
        KICKRESULT_FAILED,
    }
}
