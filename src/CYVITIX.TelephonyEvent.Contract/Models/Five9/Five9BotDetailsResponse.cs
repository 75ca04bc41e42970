/*
 * Response carrying a call record's details. CallDetails has no initializer, so it is null unless
 * set, and the overridden Error is left out of JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.TelephonyEvent.Contract.Models.DTOs;


namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9BotDetailsResponse : GrpcResponse
{
    [JsonIgnore]
    [DataMember(Order = 1)]
    public override GrpcError Error { get; set; }
    
    [DataMember(Order = 2)]
    public CallRecordDto CallDetails { get; set; }
}
