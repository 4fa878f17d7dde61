/*
 * Result codes for event service calls. Status, attend, receipt and history each have their own
 * enum, and all of them share the same negative error codes and OK = 0.
 */
using UnityEngine;

public static class EventServiceConsts
{
    public enum EventStatusResultCode
    {
        ERROR_UNKNOWN = -18,
        ERROR_DB = -2,
        ERROR_INPUT = -1,
        OK = 0,
        EMPTY_EVENT,
        INVALID_VERSION,
    }

    public enum EventAttendResultCode
    {
        ERROR_UNKNOWN = -18,
        ERROR_DB = -2,
        ERROR_INPUT = -1,
        OK = 0,
        NOT_YET,
        FULL,
        ALREADY,
        IMPOSSIBLE,
        NOT_COMPLETE,
        INVALID_EVENT,
    }

    public enum EventReceiptResultCode
    {
        ERROR_UNKNOWN = -18,
        ERROR_DB = -2,
        ERROR_INPUT = -1,
        OK = 0,
        /// <summary>
        /// The explicit 6 matches INVALID_EVENT in EventAttendResultCode, whose implicit values run
        /// from NOT_YET = 1 up to INVALID_EVENT = 6.
        /// </summary>
        INVALID_EVENT = 6,
    }

    public enum EventHistoryResultCode
    {
        ERROR_UNKNOWN = -18,
        ERROR_DB = -2,
        ERROR_INPUT = -1,
        OK = 0,
        INVALID_EVENT = 6,
    } 
}
