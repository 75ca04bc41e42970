using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Wrapper class that contains a recorded call request and an API key for authentication.
/// This structure is used to encapsulate requests in a secure format.
/// </summary>
[DataContract]
public class VoipRecordedCallEventRequest
{
    /// <summary>
    /// Gets or sets the recorded call request containing all call details including duration and recording information.
    /// </summary>
    [DataMember(Order = 1)]
    public VoipRecordedCallRequest RecordedCallRequest { get; set; } = new();

    /// <summary>
    /// Gets or sets the API key for authenticating the request.
    /// </summary>
    [DataMember(Order = 2)]
    public string ApiKey { get; set; } = string.Empty;
}
