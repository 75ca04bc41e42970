using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Wrapper class that contains a call status request and an API key for authentication.
/// This structure is used to encapsulate requests in a secure format.
/// </summary>
[DataContract]
public class VoipCallStatusEventRequest
{
    /// <summary>
    /// Gets or sets the call status request containing all call status event details.
    /// </summary>
    [DataMember(Order = 1)]
    public VoipCallStatusRequest CallStatusRequest { get; set; } = new();

    /// <summary>
    /// Gets or sets the API key for authenticating the request.
    /// </summary>
    [DataMember(Order = 2)]
    public string ApiKey { get; set; } = string.Empty;
}
