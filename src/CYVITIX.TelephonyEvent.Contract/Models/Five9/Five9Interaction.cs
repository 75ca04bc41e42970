using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Five9 interaction wrapper.
/// </summary>
[DataContract]
public class Five9Interaction
{
    /// <summary>
    /// Gets or sets the call information.
    /// </summary>
    [DataMember(Order = 1)]
    public Five9Call Call { get; set; } = new();
}
