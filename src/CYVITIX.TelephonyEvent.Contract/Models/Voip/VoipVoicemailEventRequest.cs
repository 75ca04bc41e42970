using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Wrapper class that contains a voicemail request and an API key for authentication.
/// This structure is used to encapsulate requests in a secure format.
/// </summary>
[DataContract]
public class VoipVoicemailEventRequest
{
    /// <summary>
    /// Gets or sets the voicemail request containing all call event details.
    /// </summary>
    [DataMember(Order = 1)]
    public VoipVoicemailRequest VoicemailRequest { get; set; } = new();

    /// <summary>
    /// Gets or sets the API key for authenticating the request.
    /// </summary>
    [DataMember(Order = 2)]
    public string ApiKey { get; set; } = string.Empty;
}
