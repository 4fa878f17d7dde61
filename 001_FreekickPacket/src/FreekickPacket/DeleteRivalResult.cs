/*
 * Outcome codes for deleting a rival: success, unknown id, or internal error.
 */
namespace FreekickPacket
{
    public enum DeleteRivalResult
    {
        DELETERIVALRESULT_SUCCESS = 0,
        DELETERIVALRESULT_UNKNOWN_ID = 1,
        DELETERIVALRESULT_INTERNAL_ERROR = 2,
    }
}
