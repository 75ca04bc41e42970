/*
 * Takes a VoIP provider's voicemail, recorded-call, call-status and error events and writes them
 * into call records kept in a dictionary keyed by call Id. Each handler passes HandleAsync a
 * delegate that HandleAsync runs only after the API key is found in configuration, so a rejected
 * event changes nothing. The three call events share UpdateCallRecord, which fetches or creates
 * the record, marks it as VoIP and merges phone, direction and status. Each of those events then
 * adds its own fields on top. Error events instead mark the record failed and store the error
 * text.
 */
using System.Collections.Concurrent;
using CYVITIX.TelephonyEvent.Contract.Configuration;
using CYVITIX.TelephonyEvent.Contract.Enum;
using CYVITIX.TelephonyEvent.Contract.Models;
using CYVITIX.TelephonyEvent.Contract.Models.DTOs;
using CYVITIX.TelephonyEvent.Contract.Services;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc;

namespace CYVITIX.TelephonyEvent.Services;

/// <summary>
/// Keeps the call records that a VoIP provider's voicemail, recorded call, call status and error events describe.
/// </summary>
public class VoipEventService : IVoipEventService
{
    private readonly VoipConfiguration _configuration;
    private readonly ConcurrentDictionary<string, CallRecordDto> _callRecords;

    public VoipEventService(IOptions<VoipConfiguration> voipConfigurationOptions, ConcurrentDictionary<string, CallRecordDto> callRecords)
    {
        _configuration = voipConfigurationOptions.Value;
        _callRecords = callRecords;
    }

    public Task<VoipWebhookResponse> HandleVoipVoicemailAsync(VoipVoicemailEventRequest request, CallContext context = default)
    {
        var voicemail = request.VoicemailRequest;
        // The lambda reads the captured voicemail payload and runs only once the key check has
        // passed.
        return HandleAsync(request.ApiKey, "Voicemail", voicemail.CallId, () =>
        {
            var callRecord = UpdateCallRecord(voicemail.CallId, voicemail.From, voicemail.CallDirection, voicemail.CallStatus);
            // Duration is set directly rather than merged, so this event's value replaces any
            // stored one.
            callRecord.CallDuration = voicemail.Duration;
            // Voicemail events always set this fixed outcome, overwriting any outcome from an
            // earlier error event.
            callRecord.CallOutcome = "Voicemail";
        });
    }

    public Task<VoipWebhookResponse> HandleVoipRecordedCallAsync(VoipRecordedCallEventRequest request, CallContext context = default)
    {
        var recordedCall = request.RecordedCallRequest;
        return HandleAsync(request.ApiKey, "Recorded call", recordedCall.CallId, () =>
        {
            var callRecord = UpdateCallRecord(recordedCall.CallId, recordedCall.From, recordedCall.CallDirection, recordedCall.CallStatus);
            callRecord.CallDuration = recordedCall.Duration;
            // A recorded-call event sets AllowedToRecord to true; no handler here sets it back.
            callRecord.AllowedToRecord = true;
        });
    }

    public Task<VoipWebhookResponse> HandleVoipCallStatusAsync(VoipCallStatusEventRequest request, CallContext context = default)
    {
        var callStatus = request.CallStatusRequest;
        return HandleAsync(request.ApiKey, "Call status", callStatus.CallId,
            () => UpdateCallRecord(callStatus.CallId, callStatus.From, callStatus.CallDirection, callStatus.CallStatus));
    }

    public Task<VoipWebhookResponse> HandleVoipErrorAsync(VoipErrorEventRequest request, CallContext context = default)
    {
        var error = request.ErrorRequest;
        return HandleAsync(request.ApiKey, "Error", error.Context.CallId, () =>
        {
            // An error without a call Id writes nothing. HandleAsync still answers success, with
            // an empty call Id in its message.
            if (string.IsNullOrEmpty(error.Context.CallId))
            {
                return;
            }

            var callRecord = _callRecords.GetOrAddCallRecord(error.Context.CallId);
            // The status becomes the enum name of CallStatus.Failed, and the provider's error
            // message becomes the outcome.
            callRecord.Status = CallStatus.Failed.ToString();
            callRecord.CallOutcome = error.ErrorMessage;
        });
    }

    /// <summary>
    /// eventName and callId serve only the response message; the delegate carries all store work.
    /// </summary>
    private Task<VoipWebhookResponse> HandleAsync(string apiKey, string eventName, string callId, Action updateCallRecord)
    {
        if (!_configuration.ApiKeyDictionary.ContainsKey(apiKey))
        {
            // The update delegate is skipped, so nothing is created for an unknown key.
            return Task.FromResult(new VoipWebhookResponse { Status = "failed", Message = "Invalid API key" });
        }

        updateCallRecord();
        return Task.FromResult(new VoipWebhookResponse { Status = "success", Message = $"{eventName} event processed for call {callId}" });
    }

    private CallRecordDto UpdateCallRecord(string callId, string from, string callDirection, string callStatus)
    {
        var callRecord = _callRecords.GetOrAddCallRecord(callId);
        callRecord.CalledVia = TelephonyEventSource.Voip;
        callRecord.CustomerPhone = CallRecords.ValueOrCurrent(from, callRecord.CustomerPhone);
        callRecord.CallDirection = CallRecords.ValueOrCurrent(callDirection, callRecord.CallDirection);
        // Status is merged here, so an event with an empty status keeps the stored one.
        callRecord.Status = CallRecords.ValueOrCurrent(callStatus, callRecord.Status);
        return callRecord;
    }
}
