/*
 * Receives webhook traffic under the five9 route and forwards each call to an IFive9EventService
 * that is found through service discovery for that request. Each action first resolves the service
 * and returns a service-unavailable result when discovery yields null. It then builds a call
 * context from the shared per-request data, packs the body, the X-F9-Apikey header and any route
 * value into a service request, and awaits the service. The CTI, VSE and bot conversation posts
 * pass the service result to FormatResponse, while the token check writes the returned hash
 * directly as a JSON string. The two bot_conversation actions do the same work as the
 * bot-agent/conversation endpoints. Exceptions in any action become a logged 500 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc;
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
    /// Five9 Controller
    /// Handles Five9 CTI Includes events via webhooks
    /// </summary>
    [ApiController]
    [Route("five9")]
    public class Five9Controller : ApiController
    {
        /// <summary>
        /// Discovery is run again in every action, so any single request may find no service. That
        /// case is handled separately from exceptions.
        /// </summary>
        private readonly IDiscoverableService<IFive9EventService> _telephonyEventServiceDiscovery;
        /// <summary>
        /// Supplies the tenant code for logging and the input for ConfigureCallContext in every
        /// action.
        /// </summary>
        private readonly IRequestData _requestData;
        private readonly ILogger<Five9Controller> _logger;

        /// <summary>
        /// Controller Constructor
        /// </summary>
        /// <param name="telephonyEventServiceDiscovery">Telephony Event Service Discovery Service</param>
        /// <param name="logger">Logger Service</param>
        /// <param name="requestData">Request Data Service</param>
        /// <param name="five9ConfigurationOptions">Five9 Configuration Options</param>
        public Five9Controller
        (
            IDiscoverableService<IFive9EventService> telephonyEventServiceDiscovery,
            ILogger<Five9Controller> logger,
            IRequestData requestData,
            IOptions<Five9Configuration> five9ConfigurationOptions
        ) : base(logger)
        {
            _telephonyEventServiceDiscovery = telephonyEventServiceDiscovery;
            _requestData = requestData;
            _logger = logger;
        }

        /// <summary>
        /// Get Five9 Token Verification
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Action Result</returns>
        [HttpGet]
        [Route("cti")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [Produces("application/json")]
        public async Task<IActionResult> GetTokenVerificationAsync
        (
            CancellationToken cancellationToken = default
        )
        {

            // Unlike the other actions, this GET takes no input and reads no API key header; it
            // only asks the service for a token hash.
            try
            {
                // A discovery failure that throws goes to the catch and gives 500, while a null
                // result gives the service-unavailable response instead.
                var telephonyEventService = await _telephonyEventServiceDiscovery.GetServiceAsync(cancellationToken)
                    .ConfigureAwait(false);

                if (telephonyEventService == null)
                {
                    _logger.LogError
                    (
                        "Five9 token verification failed: Service not available. " +
                        "TenantCode: {TenantCode}",
                        _requestData.TenantCode
                    );
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IFive9EventService)), nameof(GetTokenVerificationAsync));
                }

                _logger.LogDebug
                (
                    "Five9 service discovered successfully. " +
                    "TenantCode: {TenantCode}",
                    _requestData.TenantCode
                );

                // The call context carries the per-request data and the cancellation token into
                // the service call.
                var callContext = ConfigureCallContext(_requestData, cancellationToken);
                // The request object is created empty because this action has no body, query or
                // header values to pass on.
                var verificationRequest = new Five9TokenVerificationRequest();
                var response = await telephonyEventService.HandleFive9TokenVerificationAsync
                (
                    verificationRequest,
                    callContext
                )
                .ConfigureAwait(false);

                // Logs the hash the service returned, together with the tenant, once the call has
                // completed.
                _logger.LogInformation(
                    "Five9 token verification successful. " +
                    "Token hash: {TokenHash}, TenantCode: {TenantCode}",
                    response.TokenHash,
                    _requestData.TenantCode
                );

                // The hash is wrapped in literal double quotes and sent as application/json, so
                // the body is a JSON string value. For example, a hash abc is sent as the six
                // characters "abc" including the quotes. This skips FormatResponse, so the service
                // result's status does not affect the HTTP status here.
                return Content($"\"{response.TokenHash}\"", "application/json");
            }
            catch (System.Exception ex)
            {
                _logger.LogError(
                    ex,
                    "Error during Five9 token verification. " +
                    "TenantCode: {TenantCode}",
                    _requestData.TenantCode
                );
                // Any exception in this action, including one raised while reading the response,
                // is returned as a plain 500 message.
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error during token verification");
            }
        }

        /// <summary>
        /// Handle Five9 CTI event
        /// </summary>
        /// <param name="webhookRequest">Five9 webhook request</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Action Result</returns>
        [HttpPost]
        [Route("cti")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(Five9Response), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(Five9Response), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleCtiEventAsync
        (
            [FromBody] Five9WebhookRequest webhookRequest,
            CancellationToken cancellationToken = default
        )
        {
            // The whole CTI flow runs inside this try, so a failure in discovery, context building
            // or the service call ends in the catch below.
            try
            {
                var telephonyEventService = await _telephonyEventServiceDiscovery.GetServiceAsync(cancellationToken)
                    .ConfigureAwait(false);

                // A null service is logged with the event name and id taken from the webhook
                // header, where present, before returning the unavailable response.
                if (telephonyEventService == null)
                {
                    _logger.LogError
                    (
                        "Five9 CTI event failed: Service not available. " +
                        "EventName: {EventName}, EventId: {EventId}, TenantCode: {TenantCode}",
                        webhookRequest?.Header?.EventName,
                        webhookRequest?.Header?.EventId,
                        _requestData.TenantCode
                    );
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IFive9EventService)), nameof(HandleCtiEventAsync));
                }

                // The ?. chains let logging continue when the webhook body, its Header or its
                // Payload is missing.
                _logger.LogDebug
                (
                    "Five9 service discovered successfully for CTI event. " +
                    "EventName: {EventName}, TenantCode: {TenantCode}",
                    webhookRequest?.Header?.EventName,
                    _requestData.TenantCode
                );

                var callContext = ConfigureCallContext(_requestData, cancellationToken);
                // The webhook body is forwarded as received. The first X-F9-Apikey header value is
                // attached, or an empty string when the header is absent.
                var ctiEventRequest = new Five9CtiEventRequest
                {
                    WebhookRequest = webhookRequest,
                    ApiKey = Request.Headers["X-F9-Apikey"].FirstOrDefault() ?? string.Empty
                };
                var response = await telephonyEventService.HandleFive9CtiEventAsync
                (
                    ctiEventRequest,
                    callContext
                )
                .ConfigureAwait(false);

                // Logs the CallId from the payload's attached variables together with the status
                // the service reported, so a delivery can be traced back to a call.
                _logger.LogInformation
                (
                    "Five9 CTI event processed successfully. " +
                    "EventName: {EventName}, EventId: {EventId}, CallId: {CallId}, Status: {Status}, TenantCode: {TenantCode}",
                    webhookRequest?.Header?.EventName,
                    webhookRequest?.Header?.EventId,
                    webhookRequest?.Payload?.AttachedVariables?.CallId,
                    response.Status,
                    _requestData.TenantCode
                );

                // Hands the service result to FormatResponse, which builds the HTTP result for
                // this action.
                return FormatResponse(response, nameof(HandleCtiEventAsync));
            }
            catch (System.Exception ex)
            {
                _logger.LogError(
                    ex,
                    "Error processing Five9 CTI event. " +
                    "EventName: {EventName}, EventId: {EventId}, CallId: {CallId}, TenantCode: {TenantCode}",
                    webhookRequest?.Header?.EventName,
                    webhookRequest?.Header?.EventId,
                    webhookRequest?.Payload?.AttachedVariables?.CallId,
                    _requestData.TenantCode
                );
                // Failures return this fixed text with status 500. The typed Five9Response is not
                // used in this case.
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing CTI event");
            }
        }

        /// <summary>
        /// Handle Five9 VSE event
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <param name="vseRequest">VSE request</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Action Result</returns>
        [HttpPost]
        [Route("vse/subscriptions/{subscriptionId}")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(Five9Response), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(Five9Response), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleVseEventAsync
        (
            string subscriptionId,
            [FromBody] Five9VseRequest vseRequest,
            CancellationToken cancellationToken = default
        )
        {
            try
            {
                // Every VSE post is tagged with this one event type, whatever the body holds. The
                // constant is scoped to this try block, so the catch below repeats the same
                // literal and the two must be changed together.
                const string eventType = "StreamStatusNotification";

                // Resolved anew for each VSE call, like the other actions.
                var telephonyEventService = await _telephonyEventServiceDiscovery.GetServiceAsync(cancellationToken)
                    .ConfigureAwait(false);

                if (telephonyEventService == null)
                {
                    _logger.LogError
                    (
                        "Five9 VSE event failed: Service not available. " +
                        "SubscriptionId: {SubscriptionId}, EventType: {EventType}, TenantCode: {TenantCode}",
                        subscriptionId,
                        eventType,
                        _requestData.TenantCode
                    );
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IFive9EventService)), nameof(HandleVseEventAsync));
                }

                _logger.LogDebug
                (
                    "Five9 service discovered successfully for VSE event. " +
                    "SubscriptionId: {SubscriptionId}, TenantCode: {TenantCode}",
                    subscriptionId,
                    _requestData.TenantCode
                );

                var callContext = ConfigureCallContext(_requestData, cancellationToken);
                // subscriptionId comes from the {subscriptionId} route segment. It is forwarded as
                // given next to the body, the fixed event type and the API key header value.
                var vseEventRequest = new Five9VseEventRequest
                {
                    VseRequest = vseRequest,
                    EventType = eventType,
                    SubscriptionId = subscriptionId,
                    ApiKey = Request.Headers["X-F9-Apikey"].FirstOrDefault() ?? string.Empty
                };
                // The service receives the full VSE event request, and its result goes to
                // FormatResponse.
                var response = await telephonyEventService.HandleFive9VseEventAsync
                (
                    vseEventRequest,
                    callContext
                )
                .ConfigureAwait(false);

                return FormatResponse(response, nameof(HandleVseEventAsync));
            }
            catch (System.Exception ex)
            {
                // The literal here matches the eventType constant, which cannot be referenced from
                // the catch because it lives only inside the try block.
                _logger.LogError(
                    ex,
                    "Error processing Five9 VSE event. " +
                    "SubscriptionId: {SubscriptionId}, EventType: {EventType}, TenantCode: {TenantCode}",
                    subscriptionId,
                    "StreamStatusNotification",
                    _requestData.TenantCode
                );
                // Any VSE failure returns this fixed 500 message.
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing VSE event");
            }
        }

        /// <summary>
        /// Handle Five9 bot conversation event
        /// </summary>
        /// <param name="botConversationRequest">Bot conversation request</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Action Result</returns>
        [HttpPost]
        [Route("bot_conversation")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(Five9BotConversationResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(Five9BotConversationResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        [Obsolete("This endpoint is deprecated. Please use /bot-agent/conversation instead.")]
        public async Task<IActionResult> HandleBotConversationAsync
        (
            [FromBody] Five9BotConversationRequest botConversationRequest,
            CancellationToken cancellationToken = default
        )
        {
            // Same steps and same request shape as BotAgentController.HandleBotConversationAsync,
            // reached through the five9/bot_conversation route.
            try
            {
                var telephonyEventService = await _telephonyEventServiceDiscovery.GetServiceAsync(cancellationToken)
                    .ConfigureAwait(false);

                if (telephonyEventService == null)
                {
                    _logger.LogError
                    (
                        "Five9 bot conversation failed: Service not available. " +
                        "BotConversationId: {BotConversationId}, BotId: {BotId}, TenantCode: {TenantCode}",
                        botConversationRequest?.BotConversationId,
                        botConversationRequest?.BotId,
                        _requestData.TenantCode
                    );
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IFive9EventService)), nameof(HandleBotConversationAsync));
                }

                _logger.LogDebug
                (
                    "Five9 service discovered successfully for bot conversation. " +
                    "BotConversationId: {BotConversationId}, TenantCode: {TenantCode}",
                    botConversationRequest?.BotConversationId,
                    _requestData.TenantCode
                );

                var callContext = ConfigureCallContext(_requestData, cancellationToken);
                // Builds the same request type as the bot-agent action, so the service cannot tell
                // which route the call arrived on.
                var botConversationEventRequest = new Five9BotConversationEventRequest
                {
                    BotConversationRequest = botConversationRequest,
                    ApiKey = Request.Headers["X-F9-Apikey"].FirstOrDefault() ?? string.Empty,
                };
                // The service call and its result handling are the same as on the bot-agent route.
                var response = await telephonyEventService.HandleFive9BotConversationAsync
                (
                    botConversationEventRequest,
                    callContext
                )
                .ConfigureAwait(false);

                return FormatResponse(response, nameof(HandleBotConversationAsync));
            }
            catch (System.Exception ex)
            {
                // The log template and the 500 text below are the same as on the bot-agent route,
                // so log entries from the two routes cannot be told apart by message.
                _logger.LogError(
                    ex,
                    "Error processing Five9 bot conversation. " +
                    "BotConversationId: {BotConversationId}, BotId: {BotId}, TenantCode: {TenantCode}",
                    botConversationRequest?.BotConversationId,
                    botConversationRequest?.BotId,
                    _requestData.TenantCode
                );
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error processing bot conversation");
            }
        }

        /// <summary>
        /// Get Five9 bot details
        /// </summary>
        /// <param name="callRecordId">Call Record ID for the Bot Voice Call</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Action Result</returns>
        [HttpGet]
        [Route("bot_conversation")]
        [Authorize]
        [ProducesResponseType(typeof(Five9BotDetailsResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(Five9BotDetailsResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        [Obsolete("This endpoint is deprecated. Please use /bot-agent/conversation instead.")]
        public async Task<IActionResult> GetBotDetailsAsync
        (
            [FromQuery] string callRecordId,
            CancellationToken cancellationToken = default
        )
        {
            // Requires an authorized caller, unlike the anonymous POST on the same route, and
            // reads callRecordId from the query string.
            try
            {
                var telephonyEventService = await _telephonyEventServiceDiscovery.GetServiceAsync(cancellationToken)
                    .ConfigureAwait(false);

                if (telephonyEventService == null)
                {
                    _logger.LogError
                    (
                        "Five9 bot details failed: Service not available. " +
                        "CallRecordId: {CallRecordId}, TenantCode: {TenantCode}",
                        callRecordId,
                        _requestData.TenantCode
                    );
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IFive9EventService)), nameof(GetBotDetailsAsync));
                }

                _logger.LogDebug
                (
                    "Five9 service discovered successfully for bot details. " +
                    "CallRecordId: {CallRecordId}, TenantCode: {TenantCode}",
                    callRecordId,
                    _requestData.TenantCode
                );

                var callContext = ConfigureCallContext(_requestData, cancellationToken);
                // A null callRecordId is passed through to the service unchanged, and the API key
                // falls back to an empty string when the header is absent.
                var botDetailsRequest = new Five9BotDetailsRequest
                {
                    CallRecordId = callRecordId,
                    ApiKey = Request.Headers["X-F9-Apikey"].FirstOrDefault() ?? string.Empty,
                };
                // Requests the bot details for the given call record from the service.
                var response = await telephonyEventService.GetFive9BotDetailsAsync
                (
                    botDetailsRequest,
                    callContext
                )
                .ConfigureAwait(false);

                return FormatResponse(response, nameof(GetBotDetailsAsync));
            }
            catch (System.Exception ex)
            {
                // Logs the call record id and tenant with the exception before the fixed 500
                // reply.
                _logger.LogError(
                    ex,
                    "Error retrieving Five9 bot details. " +
                    "CallRecordId: {CallRecordId}, TenantCode: {TenantCode}",
                    callRecordId,
                    _requestData.TenantCode
                );
                // Returns status 500 with a fixed message for any failure in this action.
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error retrieving bot details");
            }
        }
    }
}
