/*
 * Request for a bot's call details by call record id, sent with an API key; both default to empty
 * strings.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9BotDetailsRequest
{
    [DataMember(Order = 1)]
    [JsonPropertyName("callRecordId")]
    public string CallRecordId { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    [JsonPropertyName("apiKey")]
    public string ApiKey { get; set; } = string.Empty;
}
