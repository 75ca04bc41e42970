/*
 * Models a webhook event as a header and a payload, both created empty so that nested access meets
 * no null until a sender replaces them. The header identifies subscription, organization, domain
 * and event. The payload holds attached call, agent, IVR and Omni variables, media and campaign
 * data, plus four optional event sections that stay null when the event carries none. JSON keys
 * come from explicit JsonPropertyName attributes where present and otherwise from the property
 * name under the serializer's naming settings. DataContract Order numbers fix the binary layout.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9WebhookRequest
{
    [DataMember(Order = 1)]
    public Five9WebhookHeader Header { get; set; } = new();

    [DataMember(Order = 2)]
    public Five9WebhookPayload Payload { get; set; } = new();
}

[DataContract]
public class Five9WebhookHeader
{
    [DataMember(Order = 1)]
    public string SubscriptionId { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    public string OrgId { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    public string DomainId { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    public string EventId { get; set; } = string.Empty;

    /// <summary>
    /// Nullable, so an event without a timestamp binds as null rather than DateTime.MinValue.
    /// </summary>
    [DataMember(Order = 5)]
    public DateTime? EventTimestamp { get; set; }

    [DataMember(Order = 6)]
    public string EventGroup { get; set; } = string.Empty;

    [DataMember(Order = 7)]
    public string EventName { get; set; } = string.Empty;
}

[DataContract]
public class Five9WebhookPayload
{
    /// <summary>
    /// Attached variables arrive under the "attached_variables" key. Media and the event sections
    /// have no attribute and bind by property name.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("attached_variables")]
    public Five9AttachedVariables AttachedVariables { get; set; } = new();

    [DataMember(Order = 2)]
    public Five9Media Media { get; set; } = new();

    [DataMember(Order = 3)]
    [JsonPropertyName("campaignInfo")]
    public Five9CampaignInfo CampaignInfo { get; set; } = new();

    [DataMember(Order = 4)]
    [JsonPropertyName("campaign_id")]
    public string CampaignId { get; set; } = string.Empty;

    /// <summary>
    /// A non-nullable int, so an absent sequence number reads as 0 and cannot be told apart from a
    /// real 0.
    /// </summary>
    [DataMember(Order = 5)]
    [JsonPropertyName("sequence_number")]
    public int SequenceNumber { get; set; }

    /// <summary>
    /// These four sections have no initializer and stay null unless the JSON contains them, so
    /// readers must null-check before use.
    /// </summary>
    [DataMember(Order = 6)]
    public Five9CallConnected? CallConnected { get; set; }

    [DataMember(Order = 7)]
    public Five9Accepted? Accepted { get; set; }

    [DataMember(Order = 8)]
    public Five9CallEnded? CallEnded { get; set; }

    [DataMember(Order = 9)]
    public Five9AgentEnded? AgentEnded { get; set; }
}

[DataContract]
public class Five9AttachedVariables
{
    /// <summary>
    /// A key containing a dot is matched literally as one flat property name; System.Text.Json does
    /// not treat the dot as nesting.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("Call.session_id")]
    public string CallSessionId { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    [JsonPropertyName("Call.type_name")]
    public string CallTypeName { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    [JsonPropertyName("Call.call_id")]
    public string CallId { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    [JsonPropertyName("Call.type")]
    public string CallType { get; set; } = string.Empty;

    [DataMember(Order = 5)]
    [JsonPropertyName("Call.handle_time")]
    public string CallHandleTime { get; set; } = string.Empty;

    /// <summary>
    /// The start timestamp stays a nullable string, so its format is never validated here.
    /// </summary>
    [DataMember(Order = 6)]
    [JsonPropertyName("Call.start_timestamp")]
    public string? CallStartTimestamp { get; set; }

    [DataMember(Order = 7)]
    [JsonPropertyName("Call.mediatype")]
    public string CallMediaType { get; set; } = string.Empty;

    [DataMember(Order = 8)]
    [JsonPropertyName("Call.campaign_name")]
    public string CallCampaignName { get; set; } = string.Empty;

    /// <summary>
    /// Wrapup, bill, hold and length times are nullable TimeSpan, so a JSON null leaves them null.
    /// A value must be in a form the serializer reads as a TimeSpan, or binding fails.
    /// </summary>
    [DataMember(Order = 9)]
    [JsonPropertyName("Call.wrapup_time")]
    public TimeSpan? CallWrapupTime { get; set; }

    [DataMember(Order = 10)]
    [JsonPropertyName("Call.bill_time")]
    public TimeSpan? CallBillTime { get; set; }

    [DataMember(Order = 11)]
    [JsonPropertyName("Call.skill_id")]
    public string CallSkillId { get; set; } = string.Empty;

    [DataMember(Order = 12)]
    [JsonPropertyName("Call.DNIS")]
    public string CallDnis { get; set; } = string.Empty;

    [DataMember(Order = 13)]
    [JsonPropertyName("Call.hold_time")]
    public TimeSpan? CallHoldTime { get; set; }

    [DataMember(Order = 14)]
    [JsonPropertyName("Call.length")]
    public TimeSpan? CallLength { get; set; }

    [DataMember(Order = 15)]
    [JsonPropertyName("Call.domain_id")]
    public string CallDomainId { get; set; } = string.Empty;

    [DataMember(Order = 16)]
    [JsonPropertyName("Call.ANI")]
    public string CallAni { get; set; } = string.Empty;

    /// <summary>
    /// Park and queue times are non-nullable TimeSpan: a missing key yields TimeSpan.Zero, and a
    /// JSON null makes System.Text.Json throw instead of binding.
    /// </summary>
    [DataMember(Order = 17)]
    [JsonPropertyName("Call.park_time")]
    public TimeSpan CallParkTime { get; set; }

    [DataMember(Order = 18)]
    [JsonPropertyName("Call.language")]
    public string CallLanguage { get; set; } = string.Empty;

    [DataMember(Order = 19)]
    [JsonPropertyName("Call.queue_time")]
    public TimeSpan CallQueueTime { get; set; }

    [DataMember(Order = 20)]
    [JsonPropertyName("Call.number")]
    public string CallNumber { get; set; } = string.Empty;

    [DataMember(Order = 21)]
    [JsonPropertyName("Call.skill_name")]
    public string CallSkillName { get; set; } = string.Empty;

    [DataMember(Order = 22)]
    [JsonPropertyName("Call.campaign_id")]
    public string CallCampaignId { get; set; } = string.Empty;

    [DataMember(Order = 23)]
    [JsonPropertyName("Call.domain_name")]
    public string CallDomainName { get; set; } = string.Empty;

    [DataMember(Order = 24)]
    [JsonPropertyName("Agent.station_type")]
    public string AgentStationType { get; set; } = string.Empty;

    [DataMember(Order = 25)]
    [JsonPropertyName("Agent.first_agent")]
    public string AgentFirstAgent { get; set; } = string.Empty;

    [DataMember(Order = 26)]
    [JsonPropertyName("Agent.full_name")]
    public string AgentFullName { get; set; } = string.Empty;

    [DataMember(Order = 27)]
    [JsonPropertyName("Agent.id")]
    public string AgentId { get; set; } = string.Empty;

    [DataMember(Order = 28)]
    [JsonPropertyName("Agent.user_name")]
    public string AgentUserName { get; set; } = string.Empty;

    [DataMember(Order = 29)]
    [JsonPropertyName("Agent.station_id")]
    public string AgentStationId { get; set; } = string.Empty;

    [DataMember(Order = 30)]
    [JsonPropertyName("IVR.last_module")]
    public string IvrLastModule { get; set; } = string.Empty;

    [DataMember(Order = 31)]
    [JsonPropertyName("IVR.error_code")]
    public string IvrErrorCode { get; set; } = string.Empty;

    [DataMember(Order = 32)]
    [JsonPropertyName("IVR.error_desc")]
    public string IvrErrorDesc { get; set; } = string.Empty;

    /// <summary>
    /// Omni sizes and priority are plain ints, so absent values read as 0 and a JSON null fails to
    /// bind.
    /// </summary>
    [DataMember(Order = 33)]
    [JsonPropertyName("Omni.total_body_chars_size")]
    public int OmniTotalBodyCharsSize { get; set; }

    [DataMember(Order = 34)]
    [JsonPropertyName("Omni.total_body_bytes_size")]
    public int OmniTotalBodyBytesSize { get; set; }

    [DataMember(Order = 35)]
    [JsonPropertyName("Omni.email_priority")]
    public int OmniEmailPriority { get; set; }
}

[DataContract]
public class Five9Media
{
    /// <summary>
    /// Vendor has no JSON attribute and binds by its property name under the serializer's settings.
    /// </summary>
    [DataMember(Order = 1)]
    public string Vendor { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    [JsonPropertyName("genericType")]
    public string GenericType { get; set; } = string.Empty;

    /// <summary>
    /// Nullable, unlike the other strings here, so a missing type stays null.
    /// </summary>
    [DataMember(Order = 3)]
    public string? Type { get; set; }

    /// <summary>
    /// Starts as an empty Five9MediaType whose VoiceType is null, so MediaType.VoiceType needs a
    /// null check even though MediaType itself does not.
    /// </summary>
    [DataMember(Order = 4)]
    [JsonPropertyName("mediaType")]
    public Five9MediaType MediaType { get; set; } = new();
}

[DataContract]
public class Five9MediaType
{
    [DataMember(Order = 1)]
    [JsonPropertyName("VoiceType")]
    public Five9VoiceType? VoiceType { get; set; }
}

[DataContract]
public class Five9VoiceType
{
    [DataMember(Order = 1)]
    [JsonPropertyName("subType")]
    public string SubType { get; set; } = string.Empty;
}

/// <summary>
/// Id, Name and Type have no JSON attribute and bind by property name.
/// </summary>
[DataContract]
public class Five9CampaignInfo
{
    [DataMember(Order = 1)]
    public string Id { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    public string Name { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    public string Type { get; set; } = string.Empty;
}

/// <summary>
/// Shares its shape with Five9CallEnded: a single Party wrapping a Five9Call, so both events expose
/// caller details the same way.
/// </summary>
[DataContract]
public class Five9CallConnected
{
    [DataMember(Order = 1)]
    public Five9Party Party { get; set; } = new();
}

/// <summary>
/// Has the same four members as Five9AgentEnded; the nested members start as new instances.
/// </summary>
[DataContract]
public class Five9Accepted
{
    [DataMember(Order = 1)]
    public Five9Agent Agent { get; set; } = new();

    [DataMember(Order = 2)]
    public Five9Interaction Interaction { get; set; } = new();

    [DataMember(Order = 3)]
    [JsonPropertyName("skill_id")]
    public string SkillId { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    [JsonPropertyName("skillInfo")]
    public Five9SkillInfo SkillInfo { get; set; } = new();
}

/// <summary>
/// Same Party-to-Call shape as Five9CallConnected; Party starts as a new instance.
/// </summary>
[DataContract]
public class Five9CallEnded
{
    [DataMember(Order = 1)]
    public Five9Party Party { get; set; } = new();
}

/// <summary>
/// Mirrors Five9Accepted member for member, with the same JSON keys skill_id and skillInfo.
/// </summary>
[DataContract]
public class Five9AgentEnded
{
    [DataMember(Order = 1)]
    public Five9Agent Agent { get; set; } = new();

    [DataMember(Order = 2)]
    public Five9Interaction Interaction { get; set; } = new();

    [DataMember(Order = 3)]
    [JsonPropertyName("skill_id")]
    public string SkillId { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    [JsonPropertyName("skillInfo")]
    public Five9SkillInfo SkillInfo { get; set; } = new();
}

[DataContract]
public class Five9Party
{
    [DataMember(Order = 1)]
    public Five9Call Call { get; set; } = new();
}

[DataContract]
public class Five9Call
{
    /// <summary>
    /// Ani and Dnis bind by property name, while the next two use explicit keys in different cases:
    /// snake_case list_id and camelCase segmentId.
    /// </summary>
    [DataMember(Order = 1)]
    public string Ani { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    public string Dnis { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    [JsonPropertyName("list_id")]
    public string ListId { get; set; } = string.Empty;

    [DataMember(Order = 4)]
    [JsonPropertyName("segmentId")]
    public string SegmentId { get; set; } = string.Empty;
}

[DataContract]
public class Five9Agent
{
    /// <summary>
    /// Agent keys also mix styles: agent_id and station_info are snake_case and agentInfo is
    /// camelCase, and each must match the sender as written.
    /// </summary>
    [DataMember(Order = 1)]
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    [JsonPropertyName("agentInfo")]
    public Five9AgentInfo AgentInfo { get; set; } = new();

    [DataMember(Order = 3)]
    [JsonPropertyName("station_info")]
    public Five9StationInfo StationInfo { get; set; } = new();
}
