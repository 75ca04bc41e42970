/*
 * Wraps a VSE request with its event type, subscription id and API key. Every string starts empty
 * and the inner request starts as a new instance.
 */
using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9VseEventRequest
{
    [DataMember(Order = 1)]
    public Five9VseRequest VseRequest { get; set; } = new();

    [DataMember(Order = 2)]
    public string EventType { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    public string SubscriptionId { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    public string ApiKey { get; set; } = string.Empty;
}
