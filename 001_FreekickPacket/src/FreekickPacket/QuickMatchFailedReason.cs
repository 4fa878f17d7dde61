/*
 * Reasons a quick match failed: not in range is 0 and no player is 1.
 */
namespace FreekickPacket
{
    public enum QuickMatchFailedReason
    {
        QUICKMATCHFAILEDREASON_NOT_IN_RANGE = 0,
        QUICKMATCHFAILEDREASON_NO_PLAYER=1,
    }
}
