/*
 * Outcome of a rival list reply: success is 0 and internal error is 1.
 */
namespace FreekickPacket
{
    public enum ReplyRivalListResult
    {
        REPLYRIVALLISTRESULT_SUCCESS = 0,
        REPLYRIVALLISTRESULT_INTERNAL_ERROR = 1,
    }
}
