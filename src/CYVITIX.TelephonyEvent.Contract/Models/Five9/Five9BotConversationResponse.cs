/*
 * Response to a bot conversation report, with a status that defaults to "success", a message and
 * an external transcript id. The inherited Error is left out of JSON but kept as DataContract
 * member 1.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9BotConversationResponse : GrpcResponse
{
    [JsonIgnore]
    [DataMember(Order = 1)]
    public override GrpcError Error { get; set; }
    
    [DataMember(Order = 2)]
    [JsonPropertyName("status")]
    public string Status { get; set; } = "success";

    [DataMember(Order = 3)]
    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
    
    [DataMember(Order = 4)]
    [JsonPropertyName("rocketphone_transcript_id")]
    public string RocketphoneTranscriptId { get; set; } = string.Empty;
}
