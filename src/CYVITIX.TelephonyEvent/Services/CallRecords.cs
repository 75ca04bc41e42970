using System.Collections.Concurrent;
using CYVITIX.TelephonyEvent.Contract.Models.DTOs;

namespace CYVITIX.TelephonyEvent.Services;

/// <summary>
/// The in-memory call-record store, keyed by call record Id, that the event services share.
/// </summary>
internal static class CallRecords
{
    /// <summary>
    /// The call record with this Id, created when new.
    /// </summary>
    public static CallRecordDto GetOrAddCallRecord(this ConcurrentDictionary<string, CallRecordDto> callRecords, string id)
    {
        // Under contention the factory may run more than once, but only one record is stored, and
        // every caller gets that same instance.
        return callRecords.GetOrAdd(id, key => new CallRecordDto { Id = key });
    }

    /// <summary>
    /// An event's value, or the one that the record already holds when the event has none.
    /// </summary>
    public static string? ValueOrCurrent(string value, string? current)
    {
        // Null and empty both count as absent, so an event can never clear a field the record
        // already holds.
        return string.IsNullOrEmpty(value) ? current : value;
    }
}
