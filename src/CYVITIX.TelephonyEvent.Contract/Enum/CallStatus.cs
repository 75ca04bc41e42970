/*
 * Call lifecycle states with explicit integer values and Unknown as zero, so each number stays
 * fixed.
 */
namespace CYVITIX.TelephonyEvent.Contract.Enum
{
    public enum CallStatus
    {
        Unknown = 0,
        Initiated = 1,
        Queued = 2,
        Ringing = 3,
        InProgress = 4,
        Completed = 5,
        Busy = 6,
        Failed = 7,
        NoAnswer = 8,
        Streaming = 9
    }
}
