/*
 * Receives anonymous HTTP POST webhooks under the voip route for four event kinds and forwards
 * each to a VoIP event service found through discovery. Every action runs the same sequence. It
 * resolves the service and returns a service-unavailable response if discovery yields null. It
 * then builds a call context from the per-request data, wraps the body with the X-Voip-Apikey
 * header value, calls the matching service method, and maps the returned Status to 200 or 400. Any
 * exception along the way is logged with request identifiers and the tenant code, and the client
 * gets a 500 with a fixed message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Base.Controllers;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;
using CYVITIX.TelephonyEvent.Contract.Configuration;
using CYVITIX.TelephonyEvent.Contract.Models;
using CYVITIX.TelephonyEvent.Contract.Services;

namespace CYVITIX.TelephonyEvent.Contract.Controllers
{
    /// <summary>
    /// Actions resolve to voip/voicemail, voip/recordedcall, voip/status and voip/error. With
    /// [ApiController], a body that leaves the model state invalid is answered with an automatic
    /// 400 before any action code runs.
    /// </summary>
    [ApiController]
    [Route("voip")]
    public class VoipController : ApiController
    {
        /// <summary>
        /// Queried at the start of each action; a null result is the only signal that no service is
        /// available.
        /// </summary>
        private readonly IDiscoverableService<IVoipEventService> _voipEventServiceDiscovery;
        /// <summary>
        /// Per-request data: its TenantCode goes into every log entry, and it is the source of each
        /// call context.
        /// </summary>
        private readonly IRequestData _requestData;
        private readonly ILogger<VoipController> _logger;

        /// <summary>
        /// The logger is both handed to the base class and kept for this class's own log calls.
        /// </summary>
        public VoipController(
            IDiscoverableService<IVoipEventService> voipEventServiceDiscovery,
            ILogger<VoipController> logger,
            IRequestData requestData,
            IOptions<VoipConfiguration> voipConfigurationOptions) : base(logger)
        {
            _voipEventServiceDiscovery = voipEventServiceDiscovery;
            _requestData = requestData;
            _logger = logger;
        }

        /// <summary>
        /// Handles voicemail event requests from VoIP provider
        /// </summary>
        [HttpPost]
        [Route("voicemail")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleVoicemailAsync([FromBody] VoipVoicemailRequest voicemailRequest, CancellationToken cancellationToken = default)
        {
            // The whole flow sits in one try. If discovery, context building, the service call or
            // the status check throws, the request ends in the 500 branch, including an
            // OperationCanceledException raised from the cancellation token.
            try
            {
                // ConfigureAwait(false) means the continuation need not resume on a captured
                // context.
                var voipEventService = await _voipEventServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);

                // Null means discovery found no service, so the action stops before reading the
                // request header.
                if (voipEventService == null)
                {
                    // voicemailRequest is read through ?. so logging does not throw when the body
                    // bound to null.
                    _logger.LogError("VoIP voicemail failed: Service not available. CallId: {CallId}, TenantCode: {TenantCode}",
                        voicemailRequest?.CallId, _requestData.TenantCode);
                    // The unavailable response names the interface and is shaped by the base
                    // FormatResponse helper; the action attributes document it as 503.
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IVoipEventService)), nameof(HandleVoicemailAsync));
                }

                _logger.LogDebug("VoIP service discovered successfully for voicemail. CallId: {CallId}, TenantCode: {TenantCode}",
                    voicemailRequest?.CallId, _requestData.TenantCode);

                // Built from the per-request data and this action's cancellation token, so the
                // service call can observe cancellation.
                var callContext = ConfigureCallContext(_requestData, cancellationToken);

                // Create the request wrapper with API key from request header
                var request = new VoipVoicemailEventRequest
                {
                    VoicemailRequest = voicemailRequest,
                    ApiKey = Request.Headers["X-Voip-Apikey"].FirstOrDefault() ?? string.Empty
                };

                // The wrapper's ApiKey is the first X-Voip-Apikey header value, with header names
                // matched case-insensitively. For example, values "a" and "b" give "a", and a
                // missing header gives the empty string. Nothing in this action checks the key; it
                // passes to the service with the body unchanged.
                var response = await voipEventService.HandleVoipVoicemailAsync(request, callContext).ConfigureAwait(false);

                // The check is an exact, case-sensitive string match. Status "success" gives 200,
                // while "Success", "error" or null all give 400 with the same response body. A
                // null response object would throw here and end in the 500 branch.
                return response.Status == "success" ? Ok(response) : BadRequest(response);
            }
            catch (Exception ex)
            {
                // The exception is logged with the call id and tenant, but the client only
                // receives a fixed message, not exception details.
                _logger.LogError(ex, "Error processing VoIP voicemail. CallId: {CallId}, TenantCode: {TenantCode}",
                    voicemailRequest?.CallId, _requestData.TenantCode);
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing voicemail");
            }
        }

        /// <summary>
        /// Handles recorded call event requests from VoIP provider
        /// </summary>
        [HttpPost]
        [Route("recordedcall")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleRecordedCallAsync([FromBody] VoipRecordedCallRequest recordedCallRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                // Discovery is repeated per request; the controller caches no service instance
                // between calls.
                var voipEventService = await _voipEventServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);

                if (voipEventService == null)
                {
                    _logger.LogError("VoIP recorded call failed: Service not available. CallId: {CallId}, TenantCode: {TenantCode}",
                        recordedCallRequest?.CallId, _requestData.TenantCode);
                    // The handler name passed here is this action's, so the unavailable response
                    // is tied to the recorded call route.
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IVoipEventService)), nameof(HandleRecordedCallAsync));
                }

                _logger.LogDebug("VoIP service discovered successfully for recorded call. CallId: {CallId}, TenantCode: {TenantCode}",
                    recordedCallRequest?.CallId, _requestData.TenantCode);

                // The call context is built only after discovery succeeds, so an unavailable
                // service never reaches this step.
                var callContext = ConfigureCallContext(_requestData, cancellationToken);

                // Create the request wrapper with API key from request header
                var request = new VoipRecordedCallEventRequest
                {
                    RecordedCallRequest = recordedCallRequest,
                    ApiKey = Request.Headers["X-Voip-Apikey"].FirstOrDefault() ?? string.Empty
                };

                // Each of the four actions calls a different IVoipEventService method; this route
                // pairs with HandleVoipRecordedCallAsync.
                var response = await voipEventService.HandleVoipRecordedCallAsync(request, callContext).ConfigureAwait(false);

                // The same mapping applies: any Status other than exactly "success" becomes a 400.
                return response.Status == "success" ? Ok(response) : BadRequest(response);
            }
            catch (Exception ex)
            {
                // Logs the same fields as the unavailable branch, with the exception attached.
                _logger.LogError(ex, "Error processing VoIP recorded call. CallId: {CallId}, TenantCode: {TenantCode}",
                    recordedCallRequest?.CallId, _requestData.TenantCode);
                // Returns the same 500 shape as the other actions, with a message naming recorded
                // calls.
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing recorded call");
            }
        }

        /// <summary>
        /// Handles call status event requests from VoIP provider
        /// </summary>
        [HttpPost]
        [Route("status")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleCallStatusAsync([FromBody] VoipCallStatusRequest callStatusRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                var voipEventService = await _voipEventServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);

                if (voipEventService == null)
                {
                    // Call status events are logged by CorrelationId and CallStatus rather than by
                    // a call id.
                    _logger.LogError("VoIP call status failed: Service not available. CorrelationId: {CorrelationId}, CallStatus: {CallStatus}, TenantCode: {TenantCode}",
                        callStatusRequest?.CorrelationId, callStatusRequest?.CallStatus, _requestData.TenantCode);
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IVoipEventService)), nameof(HandleCallStatusAsync));
                }

                // The debug entry omits CallStatus, which only the error-level entries include.
                _logger.LogDebug("VoIP service discovered successfully for call status. CorrelationId: {CorrelationId}, TenantCode: {TenantCode}",
                    callStatusRequest?.CorrelationId, _requestData.TenantCode);

                // The same per-request context is built here as in the other actions.
                var callContext = ConfigureCallContext(_requestData, cancellationToken);

                // Create the request wrapper with API key from request header
                var request = new VoipCallStatusEventRequest
                {
                    CallStatusRequest = callStatusRequest,
                    ApiKey = Request.Headers["X-Voip-Apikey"].FirstOrDefault() ?? string.Empty
                };

                // The returned VoipWebhookResponse becomes the HTTP body whether the result is 200
                // or 400.
                var response = await voipEventService.HandleVoipCallStatusAsync(request, callContext).ConfigureAwait(false);

                return response.Status == "success" ? Ok(response) : BadRequest(response);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error processing VoIP call status. CorrelationId: {CorrelationId}, CallStatus: {CallStatus}, TenantCode: {TenantCode}",
                    callStatusRequest?.CorrelationId, callStatusRequest?.CallStatus, _requestData.TenantCode);
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing call status");
            }
        }

        /// <summary>
        /// Handles error event requests from VoIP provider
        /// </summary>
        [HttpPost]
        [Route("error")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(VoipWebhookResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleErrorAsync([FromBody] VoipErrorRequest errorRequest, CancellationToken cancellationToken = default)
        {
            try
            {
                var voipEventService = await _voipEventServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);

                if (voipEventService == null)
                {
                    // Error events are identified in logs only by ErrorCode and tenant.
                    _logger.LogError("VoIP error failed: Service not available. ErrorCode: {ErrorCode}, TenantCode: {TenantCode}",
                        errorRequest?.ErrorCode, _requestData.TenantCode);
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IVoipEventService)), nameof(HandleErrorAsync));
                }

                _logger.LogDebug("VoIP service discovered successfully for error. ErrorCode: {ErrorCode}, TenantCode: {TenantCode}",
                    errorRequest?.ErrorCode, _requestData.TenantCode);

                // The call context comes from the same per-request data used by the other three
                // actions.
                var callContext = ConfigureCallContext(_requestData, cancellationToken);

                // Create the request wrapper with API key from request header
                var request = new VoipErrorEventRequest
                {
                    ErrorRequest = errorRequest,
                    ApiKey = Request.Headers["X-Voip-Apikey"].FirstOrDefault() ?? string.Empty
                };

                // A provider-reported error still gets a 200 when the service returns "success",
                // because the status code reflects the service's result, not the event kind.
                var response = await voipEventService.HandleVoipErrorAsync(request, callContext).ConfigureAwait(false);

                return response.Status == "success" ? Ok(response) : BadRequest(response);
            }
            catch (Exception ex)
            {
                // The log entry carries the incoming ErrorCode alongside the exception raised
                // while handling it.
                _logger.LogError(ex, "Error processing VoIP error. ErrorCode: {ErrorCode}, TenantCode: {TenantCode}",
                    errorRequest?.ErrorCode, _requestData.TenantCode);
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing error event");
            }
        }
    }
}
