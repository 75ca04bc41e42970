using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Represents the webhook response structure.
/// </summary>
[DataContract]
public class VoipWebhookResponse
{
    /// <summary>
    /// Gets or sets the status of the webhook event (e.g., "success" or "failed").
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("status")]
    public string Status { get; set; } = "success";

    /// <summary>
    /// Gets or sets the detailed message describing the event.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
}
