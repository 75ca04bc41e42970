/*
 * Describes a bot conversation report: ids, optional start and end times, caller and callee,
 * transcript segments and a string metadata map. Each property has a DataContract order for binary
 * peers and a snake_case JSON key, so renaming a C# property changes neither wire, but renumbering
 * an Order breaks DataContract peers. MetadataExpanded holds typed customer and outcome fields,
 * and TranscriptSegment holds one speaker turn.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9BotConversationRequest
{
    [DataMember(Order = 1)]
    [JsonPropertyName("subscription_id")]
    public string SubscriptionId { get; set; } = string.Empty;

    [DataMember(Order = 2)]
    [JsonPropertyName("bot_conversation_id")]
    public string BotConversationId { get; set; } = string.Empty;

    [DataMember(Order = 3)]
    [JsonPropertyName("five9_call_id_initial")]
    public string? Five9CallIdInitial { get; set; }

    [DataMember(Order = 4)]
    [JsonPropertyName("bot_id")]
    public string BotId { get; set; } = string.Empty;

    /// <summary>
    /// Both times are nullable, so a missing value stays null rather than becoming
    /// DateTime.MinValue.
    /// </summary>
    [DataMember(Order = 5)]
    [JsonPropertyName("interaction_start_time")]
    public DateTime? InteractionStartTime { get; set; }

    [DataMember(Order = 6)]
    [JsonPropertyName("interaction_end_time")]
    public DateTime? InteractionEndTime { get; set; }

    [DataMember(Order = 7)]
    [JsonPropertyName("from")]
    public string From { get; set; } = string.Empty;

    [DataMember(Order = 8)]
    [JsonPropertyName("to")]
    public string To { get; set; } = string.Empty;

    /// <summary>
    /// Starts as an empty list, so enumeration needs no null check unless a sender sends an
    /// explicit null.
    /// </summary>
    [DataMember(Order = 9)]
    [JsonPropertyName("transcript_segments")]
    public List<TranscriptSegment> TranscriptSegments { get; set; } = [];

    /// <summary>
    /// A flat string map: a nested object or a number as a value will not deserialize into it.
    /// </summary>
    [DataMember(Order = 10)]
    [JsonPropertyName("metadata")]
    public Dictionary<string, string> Metadata { get; set; } = [];
}

/// <summary>
/// Unlike the other classes here, these properties have no initializer, so any missing field stays
/// null.
/// </summary>
[DataContract]
public class MetadataExpanded
{
    [DataMember(Order = 1)]
    [JsonPropertyName("customer_id")]
    public string CustomerId { get; set; }

    [DataMember(Order = 2)]
    [JsonPropertyName("customer_email")]
    public string Email { get; set; }

    [DataMember(Order = 3)]
    [JsonPropertyName("customer_name")]
    public string Name { get; set; }

    [DataMember(Order = 4)]
    [JsonPropertyName("customer_address")]
    public string Address { get; set; }
        
    [DataMember(Order = 5)]
    [JsonPropertyName("customer_phone_number")]
    public string PhoneNumber { get; set; }

    [DataMember(Order = 6)]
    [JsonPropertyName("customer_type")]
    public string CustomerType { get; set; }
        
    [DataMember(Order = 7)]
    [JsonPropertyName("customer_boiler_model")]
    public string BoilerModel { get; set; }

    [DataMember(Order = 8)]
    [JsonPropertyName("customer_post_code")]
    public string Postcode { get; set; }
        
    [DataMember(Order = 9)]
    [JsonPropertyName("customer_authenticated")]
    public bool? IsAuthenticated { get; set; }
        
    [DataMember(Order = 10)]
    [JsonPropertyName("call_reason")]
    public string CallReason { get; set; }
        
    [DataMember(Order = 11)]
    [JsonPropertyName("issue_resolved")]
    public bool? IssueResolved { get; set; }
    
    /// <summary>
    /// The property name is lowercase, but its JSON key next_step matches the snake_case of its
    /// siblings.
    /// </summary>
    [DataMember(Order = 12)]
    [JsonPropertyName("next_step")]
    public string? next_step { get; set; }
}



[DataContract]
public class TranscriptSegment
{
    [DataMember(Order = 1)]
    [JsonPropertyName("speaker")]
    public string Speaker { get; set; } = string.Empty;

    /// <summary>
    /// Segment keys are camelCase (startTime, endTime), unlike the snake_case keys of the request
    /// above.
    /// </summary>
    [DataMember(Order = 2)]
    [JsonPropertyName("startTime")]
    public double StartTime { get; set; }

    [DataMember(Order = 3)]
    [JsonPropertyName("endTime")]
    public double EndTime { get; set; }

    [DataMember(Order = 4)]
    [JsonPropertyName("content")]
    public string Content { get; set; } = string.Empty;
}
