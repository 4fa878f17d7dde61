/*
 * Gift receive result codes in which success is 1 rather than 0 and every failure is negative.
 */
namespace FreekickPacket
{
    /// <summary>
    /// Z2RecvGiftMsgRes::result에서 사용되는 값으로서...
    /// </summary>
    public enum RecvGiftResult
    {
        RECVGIFTRESULT_SUCCESS = 1,
        RECVGIFTRESULT_UNKNOWN_ERROR = -1,
        RECVGIFTRESULT_INTERNAL = -2,
        RECVGIFTRESULT_NOT_EXIST_DATA = -3,
        RECVGIFTRESULT_INVALID_DATA = -4,
        RECVGIFTRESULT_DATA_RANGE_OVER = -5,
    }
}
