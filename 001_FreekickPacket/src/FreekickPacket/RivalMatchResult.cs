/*
 * Outcome codes for a rival match request, counting up implicitly from SUCCESS = 0 to
 * INTERNAL_ERROR = 6.
 */
namespace FreekickPacket
{
    public enum RivalMatchResult
    {
        RIVALMATCHRESULT_SUCCESS = 0,
        RIVALMATCHRESULT_REFUSED,
        RIVALMATCHRESULT_PLAYING,
        RIVALMATCHRESULT_DISCONNECTED,
        RIVALMATCHRESULT_CANCELED,
        RIVALMATCHRESULT_NO_REPLY,
        RIVALMATCHRESULT_INTERNAL_ERROR,
    }
}
