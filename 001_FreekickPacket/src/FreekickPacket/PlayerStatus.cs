/*
 * A player's presence state: offline, online or playing.
 */
namespace FreekickPacket
{
    public enum PlayerStatus
    {
        PLAYERSTATUS_OFFLINE = 0,
        PLAYERSTATUS_ONLINE = 1,
        PLAYERSTATUS_PLAY = 2,
    }
}
