using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Wrapper class that contains an error request and an API key for authentication.
/// This structure is used to encapsulate error request in a secure format.
/// </summary>
[DataContract]
public class VoipErrorEventRequest
{
    /// <summary>
    /// Gets or sets the error request containing all error details.
    /// </summary>
    [DataMember(Order = 1)]
    public VoipErrorRequest ErrorRequest { get; set; } = new();

    /// <summary>
    /// Gets or sets the API key for authenticating the request.
    /// </summary>
    [DataMember(Order = 2)]
    public string ApiKey { get; set; } = string.Empty;
}
