using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Represents a request containing voicemail event details.
/// </summary>
[DataContract]
public class VoipVoicemailRequest
{
    /// <summary>
    /// Gets or sets the call ID associated with the voicemail.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("CallId")]
    public string CallId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the timestamp of the voicemail event.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("Timestamp")]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the call direction (e.g., "inbound", "outbound").
    /// </summary>
    [DataMember(Order = 3)]
    [JsonPropertyName("CallDirection")]
    public string CallDirection { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the phone number from which the call originated.
    /// </summary>
    [DataMember(Order = 4)]
    [JsonPropertyName("From")]
    public string From { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the phone number that was dialed.
    /// </summary>
    [DataMember(Order = 5)]
    [JsonPropertyName("To")]
    public string To { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the route destination ID.
    /// </summary>
    [DataMember(Order = 6)]
    [JsonPropertyName("RouteDestinationId")]
    public string RouteDestinationId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the duration of the call in seconds.
    /// </summary>
    [DataMember(Order = 7)]
    [JsonPropertyName("Duration")]
    public int Duration { get; set; }

    /// <summary>
    /// Gets or sets the URL of the recording of the voicemail.
    /// </summary>
    [DataMember(Order = 8)]
    [JsonPropertyName("RecordingUrl")]
    public string RecordingUrl { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the call status result of the voicemail event.
    /// </summary>
    [DataMember(Order = 9)]
    [JsonPropertyName("CallStatus")]
    public string CallStatus { get; set; } = string.Empty;
}
