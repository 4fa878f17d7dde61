/*
 * Why a player left a match: the player's own exit is 0 and a disconnect is 1.
 */
namespace FreekickPacket
{
    public enum MatchExitReason
    {
        MATCHEXITREASON_USER_EXIT = 0,
        MATCHEXITREASON_DISCONNECTED = 1,
    }
}
