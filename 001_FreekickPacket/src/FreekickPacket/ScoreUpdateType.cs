/*
 * Which score mode an update applies to: single arcade is 0 and time attack is 1.
 */
namespace FreekickPacket
{
    public enum ScoreUpdateType
    {
        SCOREUPDATETYPE_SINGLEARCADE = 0,
        SCOREUPDATETYPE_SINGLETIMEATTACK = 1,
    }
}
