/*
 * Outcome codes for adding a rival, numbered from SUCCESS = 0 through CANNOT_ADD_SELF = 5.
 */
namespace FreekickPacket
{
    public enum AddRivalResult
    {
        ADDRIVALRESULT_SUCCESS = 0,
        ADDRIVALRESULT_UNKNOWN_ID = 1,
        ADDRIVALRESULT_ALREADY_ADDED = 2,
        ADDRIVALRESULT_EXCEED_MAX_RIVAL_NUM = 3,
        ADDRIVALRESULT_INTERNAL_ERROR = 4,
        ADDRIVALRESULT_CANNOT_ADD_SELF = 5,
    }
}
