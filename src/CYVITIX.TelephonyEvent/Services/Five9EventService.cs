/*
 * Takes Five9 CTI, VSE and bot-conversation requests, updates call records in the dictionary
 * passed to the constructor, and reads a record back by its Id. Every handler except token
 * verification first checks the request's API key against the configured key dictionary. A
 * rejected call answers a 401 GrpcError with status "failed" and never touches the store. Records
 * are fetched or created by Id through GetOrAddCallRecord. Fields merged with ValueOrCurrent keep
 * their stored value when the event brings a null or empty one, so a sparse later event does not
 * erase earlier data. Each method finishes at once through Task.FromResult.
 */
using System.Collections.Concurrent;
using CYVITIX.Service.Base.Models;
using CYVITIX.TelephonyEvent.Contract.Configuration;
using CYVITIX.TelephonyEvent.Contract.Enum;
using CYVITIX.TelephonyEvent.Contract.Helpers;
using CYVITIX.TelephonyEvent.Contract.Models;
using CYVITIX.TelephonyEvent.Contract.Models.DTOs;
using CYVITIX.TelephonyEvent.Contract.Services;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc;

namespace CYVITIX.TelephonyEvent.Services;

/// <summary>
/// Keeps the call records that Five9 CTI, VSE and bot conversation events describe.
/// </summary>
public class Five9EventService : IFive9EventService
{
    /// <summary>
    /// Response status texts; the HTTP tests read them back as "success" and "failed" in the JSON
    /// body.
    /// </summary>
    private const string Success = "success";
    private const string Failed = "failed";
    private const string InvalidApiKey = "Invalid API key";

    private readonly Five9Configuration _configuration;
    /// <summary>
    /// Store keyed by call record Id: a Five9 call Id, or a new GUID for a bot conversation without
    /// one.
    /// </summary>
    private readonly ConcurrentDictionary<string, CallRecordDto> _callRecords;

    public Five9EventService(IOptions<Five9Configuration> five9ConfigurationOptions, ConcurrentDictionary<string, CallRecordDto> callRecords)
    {
        _configuration = five9ConfigurationOptions.Value;
        _callRecords = callRecords;
    }

    public Task<Five9TokenVerificationResponse> HandleFive9TokenVerificationAsync(Five9TokenVerificationRequest request, CallContext context = default)
    {
        // Answers the hash of the configured trust token whatever the request holds, and checks no
        // API key; the tests expect lowercase hex SHA-256 of the token.
        return Task.FromResult(new Five9TokenVerificationResponse { TokenHash = Five9Helper.ComputeSha256Hash(_configuration.TrustToken) });
    }

    public Task<Five9Response> HandleFive9CtiEventAsync(Five9CtiEventRequest request, CallContext context = default)
    {
        // The key is checked before any store access, so a rejected event creates no record.
        if (!IsKnownApiKey(request.ApiKey))
        {
            return Task.FromResult(new Five9Response { Error = InvalidApiKeyError(), Status = Failed });
        }

        var variables = request.WebhookRequest.Payload.AttachedVariables;
        // The CTI call Id is both the store key and the RemoteId, which lets a later bot
        // conversation that names this call Id land on the same record.
        var callRecord = _callRecords.GetOrAddCallRecord(variables.CallId);
        callRecord.RemoteId = variables.CallId;
        callRecord.CalledVia = TelephonyEventSource.Five9;
        // For example, a first event with Call.ANI "5551230000" stores it, and a later event
        // without Call.ANI keeps "5551230000".
        callRecord.CustomerPhone = CallRecords.ValueOrCurrent(variables.CallAni, callRecord.CustomerPhone);
        callRecord.CallDirection = CallRecords.ValueOrCurrent(variables.CallTypeName, callRecord.CallDirection);
        // Status is always overwritten with the event name, unlike the merged fields around it.
        callRecord.Status = request.WebhookRequest.Header.EventName;
        callRecord.UserName = CallRecords.ValueOrCurrent(variables.AgentUserName, callRecord.UserName);
        // A CallLength of "00:02:05" gives 125 seconds; the cast to int drops any fractional
        // second, and a null length keeps the stored duration.
        callRecord.CallDuration = (int?)variables.CallLength?.TotalSeconds ?? callRecord.CallDuration;

        return Task.FromResult(new Five9Response { Status = Success });
    }

    public Task<Five9Response> HandleFive9VseEventAsync(Five9VseEventRequest request, CallContext context = default)
    {
        if (!IsKnownApiKey(request.ApiKey))
        {
            return Task.FromResult(new Five9Response { Error = InvalidApiKeyError(), Status = Failed });
        }

        // A VSE event writes only Status; an unknown call Id creates a record holding nothing but
        // its Id and that status.
        _callRecords.GetOrAddCallRecord(request.VseRequest.CallId).Status = request.VseRequest.Status;

        return Task.FromResult(new Five9Response { Status = Success });
    }

    public Task<Five9BotConversationResponse> HandleFive9BotConversationAsync(Five9BotConversationEventRequest request, CallContext context = default)
    {
        if (!IsKnownApiKey(request.ApiKey))
        {
            return Task.FromResult(new Five9BotConversationResponse { Error = InvalidApiKeyError(), Status = Failed, Message = InvalidApiKey });
        }

        var conversation = request.BotConversationRequest;
        CallRecordDto callRecord;
        // With no initial Five9 call Id, a fresh GUID keys a new record and the conversation Id
        // becomes its RemoteId. With one, the record written by CTI events is reused and its
        // RemoteId is kept.
        if (string.IsNullOrEmpty(conversation.Five9CallIdInitial))
        {
            callRecord = _callRecords.GetOrAddCallRecord(Guid.NewGuid().ToString());
            callRecord.RemoteId = conversation.BotConversationId;
        }
        else
        {
            callRecord = _callRecords.GetOrAddCallRecord(conversation.Five9CallIdInitial);
        }

        callRecord.CalledVia = TelephonyEventSource.Five9;
        callRecord.CustomerPhone = CallRecords.ValueOrCurrent(conversation.From, callRecord.CustomerPhone);
        // If either time is null the difference is null and the stored duration stays; 10:00:00 to
        // 10:01:30 gives 90.
        callRecord.CallDuration = (int?)(conversation.InteractionEndTime - conversation.InteractionStartTime)?.TotalSeconds ?? callRecord.CallDuration;
        // Transcription details are replaced whole on each conversation event, not merged.
        callRecord.TranscriptionDetails = new TranscriptionDto
        {
            RemoteId = conversation.BotConversationId,
            ServiceName = TelephonyEventSource.Five9,
            TranscriptionLengthInMilliSeconds = (long?)(conversation.TranscriptSegments.LastOrDefault()?.EndTime * 1000)
        };
        // Only a "next_step" metadata entry sets NextSteps, replacing any earlier list with one
        // step tied to this record; without it, NextSteps stays as it was.
        if (conversation.Metadata.TryGetValue("next_step", out var nextStep))
        {
            callRecord.NextSteps = [new NextStepDto { CallRecordId = callRecord.Id, Action = nextStep }];
        }

        // The returned Id is the record key, either the Five9 call Id or the new GUID, and is what
        // callers pass to GetFive9BotDetailsAsync.
        return Task.FromResult(new Five9BotConversationResponse
        {
            Status = Success,
            Message = $"Bot conversation {conversation.BotConversationId} processed",
            RocketphoneTranscriptId = callRecord.Id!
        });
    }

    public Task<Five9BotDetailsResponse> GetFive9BotDetailsAsync(Five9BotDetailsRequest request, CallContext context = default)
    {
        if (!IsKnownApiKey(request.ApiKey))
        {
            return Task.FromResult(new Five9BotDetailsResponse { Error = InvalidApiKeyError() });
        }

        // TryGetValue does not create an entry, so an unknown Id answers 404 and leaves the store
        // unchanged.
        return Task.FromResult(_callRecords.TryGetValue(request.CallRecordId, out var callRecord)
            ? new Five9BotDetailsResponse { CallDetails = callRecord }
            : new Five9BotDetailsResponse { Error = new GrpcError(StatusCodes.Status404NotFound, "Call record not found") });
    }

    /// <summary>
    /// Only the presence of the key in the dictionary counts; its mapped value is not read.
    /// </summary>
    private bool IsKnownApiKey(string apiKey) => _configuration.ApiKeyDictionary.ContainsKey(apiKey);

    private static GrpcError InvalidApiKeyError() => new(StatusCodes.Status401Unauthorized, InvalidApiKey);
}
