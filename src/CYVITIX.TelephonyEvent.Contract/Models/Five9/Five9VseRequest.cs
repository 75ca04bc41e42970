/*
 * A plain DataContract record of a VSE call status, and all six fields default to empty strings.
 * OccurredOn is kept as text, so this type does no date parsing.
 */
using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9VseRequest
{
    [DataMember(Order = 1)]
    public string CallId { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    public string DomainId { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    public string CallLeg { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    public string Status { get; set; } = string.Empty;

    [DataMember(Order = 5)]
    public string DestinationUrl { get; set; } = string.Empty;

    [DataMember(Order = 6)]
    public string OccurredOn { get; set; } = string.Empty;
}
