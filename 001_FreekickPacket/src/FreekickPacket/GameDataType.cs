/*
 * Internal enum of game data kinds, numbered 0 to 2.
 */
namespace FreekickPacket
{
    enum GameDataType
    {
        GAME_DATA_TYPE_REWARD_MONEY = 0,
        GAME_DATA_TYPE_EXP,
        GAME_DATA_TYPE_RANK_POINT_HANDLER,
    }

}
