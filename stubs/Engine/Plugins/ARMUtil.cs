// Stand-in for ARMUtil, the T-Store licence check (ARM) plugin (native, not available here): the
// licence server always refuses, so a started check ends failed with a refusal message.
using UnityEngine;

public static class ARMUtil
{
    [System.Serializable]
    public class ARMParam
    {
        public string appId = string.Empty;
    }

    public enum StateEnum { NONE, SUCCESS, FAILED_WITH_TIMEOUT, FAILED_WITH_INVALID_API_KEY }

    static StateEnum _state = StateEnum.NONE;
    static string _result = string.Empty, _resultKR = string.Empty;

    public static void StartARM(ARMParam param)
    {
        Debug.Log("[ARM] check licence of " + param.appId);
        _state = StateEnum.FAILED_WITH_INVALID_API_KEY;
        _result = "ARM failed: the licence of " + param.appId + " was refused.";
        _resultKR = "ARM 인증 실패: 라이선스가 거부되었습니다.";
    }

    public static StateEnum GetARMState() { return _state; }
    public static string GetARMResult() { return _result; }
    public static string GetARMResultKR() { return _resultKR; }
    public static void Vibrate(int milliseconds) { Debug.Log("[ARM] vibrate " + milliseconds + " ms"); }
    public static void Finish() { Debug.Log("[ARM] finish"); _state = StateEnum.NONE; }
}
