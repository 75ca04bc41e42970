using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Agent information from Five9.
/// </summary>
[DataContract]
public class Five9AgentInfo
{
    /// <summary>
    /// Gets or sets the Agent ID.
    /// </summary>
    [DataMember(Order = 1)]
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the Agent name.
    /// </summary>
    [DataMember(Order = 2)]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the Agent email.
    /// </summary>
    [DataMember(Order = 3)]
    public string Email { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the Agent username.
    /// </summary>
    [DataMember(Order = 4)]
    public string Username { get; set; } = string.Empty;
}
