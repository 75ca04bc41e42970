using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Represents a request containing call error details.
/// </summary>
[DataContract]
public class VoipErrorRequest
{
    /// <summary>
    /// Gets or sets the timestamp of the error event.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("TimestampUtc")]
    public DateTime TimestampUtc { get; set; }

    /// <summary>
    /// Gets or sets the source system that generated the error.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("SourceSystem")]
    public string SourceSystem { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the severity level of the error.
    /// </summary>
    [DataMember(Order = 3)]
    [JsonPropertyName("Severity")]
    public string Severity { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    [DataMember(Order = 4)]
    [JsonPropertyName("ErrorCode")]
    public string ErrorCode { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the error message details.
    /// </summary>
    [DataMember(Order = 5)]
    [JsonPropertyName("ErrorMessage")]
    public string ErrorMessage { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the stack trace of the error, if available.
    /// </summary>
    [DataMember(Order = 6)]
    [JsonPropertyName("StackTrace")]
    public string? StackTrace { get; set; }
    
    /// <summary>
    /// Gets or sets the contextual information about the error.
    /// </summary>
    [DataMember(Order = 7)]
    [JsonPropertyName("Context")]
    public VoipErrorContext Context { get; set; } = new();
}

/// <summary>
/// Represents additional context for the error, providing insights into the call state.
/// </summary>
[DataContract]
public class VoipErrorContext
{
    /// <summary>
    /// Gets or sets the call ID associated with the error event.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("CallId")]
    public string CallId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the current route destination ID.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("CurrentRouteDestinationId")]
    public string CurrentRouteDestinationId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the current action being executed.
    /// </summary>
    [DataMember(Order = 3)]
    [JsonPropertyName("CurrentAction")]
    public string CurrentAction { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the caller's phone number.
    /// </summary>
    [DataMember(Order = 4)]
    [JsonPropertyName("CallerId")]
    public string CallerId { get; set; } = string.Empty;
}
