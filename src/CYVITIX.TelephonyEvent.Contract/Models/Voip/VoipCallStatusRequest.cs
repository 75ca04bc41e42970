using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Represents a request containing call status event details.
/// </summary>
[DataContract]
public class VoipCallStatusRequest
{
    /// <summary>
    /// Gets or sets the call ID associated with the call status event.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("CallId")]
    public string CallId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the call status.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("CallStatus")]
    public string CallStatus { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the direction of the call.
    /// </summary>
    [DataMember(Order = 3)]
    [JsonPropertyName("CallDirection")]
    public string CallDirection { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the caller phone number.
    /// </summary>
    [DataMember(Order = 4)]
    [JsonPropertyName("From")]
    public string From { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the callee phone number.
    /// </summary>
    [DataMember(Order = 5)]
    [JsonPropertyName("To")]
    public string To { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the SIP response code.
    /// </summary>
    [DataMember(Order = 6)]
    [JsonPropertyName("SipResponseCode")]
    public string? SipResponseCode { get; set; }

    /// <summary>
    /// Gets or sets the timestamp of the status update.
    /// </summary>
    [DataMember(Order = 7)]
    [JsonPropertyName("Timestamp")]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the route destination identifier.
    /// </summary>
    [DataMember(Order = 9)]
    [JsonPropertyName("RouteDestinationId")]
    public string RouteDestinationId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the user's SIP identifier.
    /// </summary>
    [DataMember(Order = 10)]
    [JsonPropertyName("SipUserID")]
    public string SipUserID { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the correlation ID for request tracing.
    /// </summary>
    [DataMember(Order = 11)]
    [JsonPropertyName("CorrelationId")]
    public string CorrelationId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the sequence number to ensure proper message ordering.
    /// </summary>
    [DataMember(Order = 8)]
    [JsonPropertyName("SequenceNumber")]
    public int? SequenceNumber { get; set; }
}
