/*
 * Defines the data contracts for a call record and what hangs off it: one transcription summary,
 * and lists of bookmarks, coaching tips and next steps. Each bookmark carries a template, which
 * lists notifiers, and its own transcription segments. The types hold data only, so no field
 * constrains another. Each member's DataMember Order fixes its position in serialized output, so
 * existing numbers should stay as they are and new members should take the next unused number.
 * Nearly every property is nullable, so a missing value stays distinguishable from false, zero or
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models.DTOs;

/// <summary>
/// Data transfer object for agent coaching tips.
/// </summary>
[DataContract]
public class AgentTipsDto
{
    [DataMember(Order = 1)] public string? Id { get; set; }
    [DataMember(Order = 2)] public string? SelectedText { get; set; }
    [DataMember(Order = 3)] public string? TipsNote { get; set; }
    /// <summary>
    /// Refers to a transcript only by an identifier string, so the tip holds no transcript content
    /// itself.
    /// </summary>
    [DataMember(Order = 4)] public string? TranscriptId { get; set; }
    [DataMember(Order = 5)] public string? CreatedBy { get; set; }
    /// <summary>
    /// Nullable, and no DateTime kind is enforced here, so whether the value is UTC depends on
    /// whoever sets it.
    /// </summary>
    [DataMember(Order = 6)] public DateTime? CreatedAt { get; set; }
    [DataMember(Order = 7)] public string? Type { get; set; }
    [DataMember(Order = 8)] public string? Tip { get; set; }
}

/// <summary>
/// Data transfer object for bookmarks.
/// </summary>
[DataContract]
public class BookmarkDto
{
    [DataMember(Order = 1)] public string? Id { get; set; }
    /// <summary>
    /// Nullable, so an unset offset is kept apart from an offset of zero at the very start of the
    /// call.
    /// </summary>
    [DataMember(Order = 2)] public int? DurationIntoCallInSeconds { get; set; }
    [DataMember(Order = 3)] public int? PrePostCaptureTimeInSeconds { get; set; }
    /// <summary>
    /// The template is embedded as a full object, while the next list holds further templates only
    /// as identifier strings.
    /// </summary>
    [DataMember(Order = 4)] public BookmarkTemplateDto? BookmarkTemplate { get; set; }
    [DataMember(Order = 5)] public List<string>? HistoricBookmarkTemplateIds { get; set; }
    [DataMember(Order = 6)] public List<TranscriptionSegmentDto>? TranscriptionSegments { get; set; }
    /// <summary>
    /// Three-state flag: null is distinct from false, so code reading it must decide how to treat
    /// an unset value.
    /// </summary>
    [DataMember(Order = 7)] public bool? IsDeleted { get; set; }
    [DataMember(Order = 8)] public DateTime? CreatedDate { get; set; }
    [DataMember(Order = 9)] public string? RejectReason { get; set; }
    [DataMember(Order = 10)] public string? Status { get; set; }
    [DataMember(Order = 11)] public string? RemoteId { get; set; }
}

/// <summary>
/// Data transfer object for bookmark templates.
/// </summary>
[DataContract]
public class BookmarkTemplateDto
{
    [DataMember(Order = 1)] public string? Id { get; set; }
    [DataMember(Order = 2)] public string? Name { get; set; }
    [DataMember(Order = 3)] public string? Colour { get; set; }
    [DataMember(Order = 4)] public string? Icon { get; set; }
    [DataMember(Order = 5)] public string? BookmarkType { get; set; }
    [DataMember(Order = 6)] public string? TriggeredBy { get; set; }
    [DataMember(Order = 7)] public List<BookmarkNotifierDto>? Notify { get; set; }
    [DataMember(Order = 8)] public string? Description { get; set; }
    [DataMember(Order = 9)] public string? Content { get; set; }
    [DataMember(Order = 10)] public List<string>? Actions { get; set; }
    [DataMember(Order = 11)] public Dictionary<string, string>? ActionReferences { get; set; }
    /// <summary>
    /// Triggers, BookmarkTriggers and AllTriggers are independent lists; nothing in this type keeps
    /// AllTriggers equal to the union of the other two.
    /// </summary>
    [DataMember(Order = 12)] public List<string>? Triggers { get; set; }
    [DataMember(Order = 13)] public List<string>? BookmarkTriggers { get; set; }
    [DataMember(Order = 14)] public List<string>? AllTriggers { get; set; }
    [DataMember(Order = 15)] public string? Visibility { get; set; }
    [DataMember(Order = 16)] public bool? IsArchived { get; set; }
    [DataMember(Order = 17)] public bool? IsSystemDefined { get; set; }
    [DataMember(Order = 18)] public bool? IsFavorite { get; set; }
    [DataMember(Order = 19)] public string? RemoteId { get; set; }
    [DataMember(Order = 20)] public int? CaptureLimit { get; set; }
}

/// <summary>
/// Data transfer object for bookmark notifiers.
/// </summary>
[DataContract]
public class BookmarkNotifierDto
{
    [DataMember(Order = 1)] public string? Id { get; set; }
    [DataMember(Order = 2)] public string? Type { get; set; }
}

/// <summary>
/// Data transfer object for transcription segments.
/// </summary>
[DataContract]
public class TranscriptionSegmentDto
{
    [DataMember(Order = 1)] public string? Id { get; set; }
    /// <summary>
    /// Start and end are independent nullable spans; nothing here requires StartTime to come before
    /// EndTime.
    /// </summary>
    [DataMember(Order = 2)] public TimeSpan? StartTime { get; set; }
    [DataMember(Order = 3)] public TimeSpan? EndTime { get; set; }
    [DataMember(Order = 4)] public string? SpeakerName { get; set; }
    [DataMember(Order = 5)] public string? SpeakerType { get; set; }
    [DataMember(Order = 6)] public string? Content { get; set; }
}

/// <summary>
/// Data transfer object for call records.
/// </summary>
[DataContract]
public class CallRecordDto
{
    [DataMember(Order = 1)] public string? Id { get; set; }
    [DataMember(Order = 2)] public string? RemoteId { get; set; }
    [DataMember(Order = 3)] public string? UserId { get; set; }
    [DataMember(Order = 4)] public string? TeamId { get; set; }
    [DataMember(Order = 5)] public string? CustomerPhone { get; set; }
    [DataMember(Order = 6)] public string? CalledVia { get; set; }
    [DataMember(Order = 7)] public string? CalleeId { get; set; }
    [DataMember(Order = 8)] public string? CalleeType { get; set; }
    [DataMember(Order = 9)] public bool? AllowedToRecord { get; set; }
    [DataMember(Order = 10)] public TranscriptionDto? TranscriptionDetails { get; set; }
    [DataMember(Order = 11)] public string? Status { get; set; }
    [DataMember(Order = 12)] public string? CallDirection { get; set; }
    [DataMember(Order = 13)] public string? CallMedium { get; set; }
    [DataMember(Order = 14)] public string? CallForwardChainReference { get; set; }
    [DataMember(Order = 15)] public string? CallOutcome { get; set; }
    [DataMember(Order = 16)] public string? CallRecordWrapUpStatus { get; set; }
    /// <summary>
    /// Whole number with no unit fixed by the type; compare TranscriptionDto, whose length field
    /// states milliseconds.
    /// </summary>
    [DataMember(Order = 17)] public int? CallDuration { get; set; }
    [DataMember(Order = 18)] public string? ActivityType { get; set; }
    [DataMember(Order = 19)] public List<string>? CallRecordIds { get; set; }
    [DataMember(Order = 20)] public string? UserName { get; set; }
    [DataMember(Order = 21)] public List<BookmarkDto>? Bookmarks { get; set; }
    [DataMember(Order = 22)] public string? OpenAICallSummary { get; set; }
    [DataMember(Order = 23)] public List<AgentTipsDto>? CoachingTips { get; set; }
    [DataMember(Order = 24)] public List<NextStepDto>? NextSteps { get; set; }
}

/// <summary>
/// Describes a follow-up action for a call record, optionally tied to another object through
/// SObjectType and SObjectId, with string field values carried in Fields.
/// </summary>
[DataContract]
public class NextStepDto
{
    [DataMember(Order = 1)] public string? CallRecordId { get; set; }
    [DataMember(Order = 2)] public string? UserId { get; set; }
    [DataMember(Order = 3)] public string? Action { get; set; }
    /// <summary>
    /// Nullable yet initialized to false, so a newly constructed step reads false, but a later
    /// assignment or deserialization can still make it null.
    /// </summary>
    [DataMember(Order = 4)] public bool? IsCompleted { get; set; } = false;
    [DataMember(Order = 5)] public string? SObjectType { get; set; }
    [DataMember(Order = 6)] public string? SObjectId { get; set; }
    [DataMember(Order = 7)] public Dictionary<string, string>? Fields { get; set; }
    /// <summary>
    /// Unlike the other members, this and TranscriptQuote are non-nullable and default to empty
    /// strings, so a new instance yields empty text rather than null.
    /// </summary>
    [DataMember(Order = 8)] public string Rationale { get; set; } = string.Empty;
    [DataMember(Order = 9)] public string TranscriptQuote { get; set; } = string.Empty;
}

/// <summary>
/// Data transfer object for transcription information.
/// </summary>
[DataContract]
public class TranscriptionDto
{
    [DataMember(Order = 1)] public string? RemoteId { get; set; }
    [DataMember(Order = 2)] public string? TranscriptionUrl { get; set; }
    [DataMember(Order = 3)] public string? RemoteTranscriptionUrl { get; set; }
    [DataMember(Order = 4)] public string? ServiceName { get; set; }
    [DataMember(Order = 5)] public string? ServiceEngine { get; set; }
    [DataMember(Order = 6)] public decimal? ServiceConfidence { get; set; }
    /// <summary>
    /// Length in milliseconds as a long; for example, a 2-minute transcription is 120 × 1000 =
    /// 120000, and long leaves room for far larger values.
    /// </summary>
    [DataMember(Order = 7)] public long? TranscriptionLengthInMilliSeconds { get; set; }
    /// <summary>
    /// File size in bytes as a long, so sizes above int.MaxValue (about 2.1 GB) fit without
    /// overflow.
    /// </summary>
    [DataMember(Order = 8)] public long? FileSizeInByte { get; set; }
    [DataMember(Order = 9)] public DateTime? CreatedTime { get; set; }
}
