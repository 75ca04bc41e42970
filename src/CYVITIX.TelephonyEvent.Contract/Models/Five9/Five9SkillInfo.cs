using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

/// <summary>
/// Skill information from Five9.
/// </summary>
[DataContract]
public class Five9SkillInfo
{
    /// <summary>
    /// Gets or sets the Skill ID.
    /// </summary>
    [DataMember(Order = 1)]
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the Skill name.
    /// </summary>
    [DataMember(Order = 2)]
    public string Name { get; set; } = string.Empty;
}
