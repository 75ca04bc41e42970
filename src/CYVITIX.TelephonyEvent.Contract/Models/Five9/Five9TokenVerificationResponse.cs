/*
 * Response returning a token hash, empty by default. The overridden Error is excluded from JSON
 * but stays DataContract member 1.
 */
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9TokenVerificationResponse : GrpcResponse
{
    [JsonIgnore]
    [DataMember(Order = 1)]
    public override GrpcError Error { get; set; }

    [DataMember(Order = 2)]
    public string TokenHash { get; set; } = string.Empty;
}
