using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Station information from Five9.
/// </summary>
[DataContract]
public class Five9StationInfo
{
    /// <summary>
    /// Gets or sets the station ID (extension).
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("station_id")]
    public string StationId { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the station type.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("station_type")]
    public string StationType { get; set; } = string.Empty;
}
