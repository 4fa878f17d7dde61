/*
 * Outcome codes for creating an account. Only SUCCESS is given a value (0), so the rest count up
 * implicitly to INTERNAL_ERROR = 6.
 */
namespace FreekickPacket
{
    /// <summary>
    /// Z2CreateUserMsgRes::result_code에서 사용되는 값으로서...
    /// </summary>
    public enum CreateUserResult
    {
        CREATEUSERRESULT_SUCCESS = 0,
        CREATEUSERRESULT_DUPLICATED_ID,
        CREATEUSERRESULT_INVALID_ID_PASSWORD_FORMAT,
        CREATEUSERRESULT_INVALID_VERSION,
        CREATEUSERRESULT_ALREADY_LOGINED,
        CREATEUSERRESULT_BLOCKED_DEVICE,
        CREATEUSERRESULT_INTERNAL_ERROR,
    }
}
