/*
 * Outcome codes for login. After SUCCESS = 0 the values count up implicitly, ending at
 * TOO_MANY_USERS = 7.
 */
namespace FreekickPacket
{
    /// <summary>
    /// Z2LoginUserMsgRes::result_code에서 사용되는 값으로서...
    /// </summary>
    public enum LoginUserResult
    {
        LOGINUSERRESULT_SUCCESS = 0,
        LOGINUSERRESULT_NO_ID,
        LOGINUSERRESULT_INVALID_ID_PASSWORD,
        LOGINUSERRESULT_INVALID_VERSION,
        LOGINUSERRESULT_ALREADY_LOGINED,
        LOGINUSERRESULT_BLOCKED_DEVICE,
        LOGINUSERRESULT_INTERNAL_ERROR,
        LOGINUSERRESULT_TOO_MANY_USERS,
    }
}
