/*
 * Exposes two HTTP endpoints on bot-agent/conversation that pass bot conversation traffic to an
 * IFive9EventService, which is located at request time through service discovery. Both actions run
 * the same steps in order. They resolve the service and return a service-unavailable result if
 * none is found. They then build a call context from the per-request data and wrap the input,
 * together with the X-F9-Apikey header, into a service request. Finally they await the service and
 * hand its result to FormatResponse. The POST accepts anonymous callers, while the GET requires an
 * authorized caller. Any exception inside either action is logged with identifying fields and
 * returned as a plain 500 message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc;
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
    /// Five9 Bot Agent Controller
    /// Handles Five9 bot agent conversation events
    /// </summary>
    [ApiController]
    [Route("bot-agent")]
    public class BotAgentController : ApiController
    {
        /// <summary>
        /// Resolves the event service on each request instead of holding one instance, so a request
        /// can find no service and take the unavailable branch.
        /// </summary>
        private readonly IDiscoverableService<IFive9EventService> _telephonyEventServiceDiscovery;
        /// <summary>
        /// Per-request data shared by both actions: its TenantCode appears in every log entry, and
        /// the whole object is passed to ConfigureCallContext.
        /// </summary>
        private readonly IRequestData _requestData;
        private readonly ILogger<BotAgentController> _logger;

        /// <summary>
        /// Controller Constructor
        /// </summary>
        /// <param name="telephonyEventServiceDiscovery">Telephony Event Service Discovery Service</param>
        /// <param name="logger">Logger Service</param>
        /// <param name="requestData">Request Data Service</param>
        /// <param name="five9ConfigurationOptions">Five9 Configuration Options</param>
        public BotAgentController
        (
            IDiscoverableService<IFive9EventService> telephonyEventServiceDiscovery,
            ILogger<BotAgentController> logger,
            IRequestData requestData,
            IOptions<Five9Configuration> five9ConfigurationOptions
        ) : base(logger)
        {
            _telephonyEventServiceDiscovery = telephonyEventServiceDiscovery;
            _requestData = requestData;
            _logger = logger;
        }

        /// <summary>
        /// Handle Five9 bot conversation event
        /// </summary>
        /// <param name="botConversationRequest">Bot conversation request</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Action Result</returns>
        [HttpPost]
        [Route("conversation")]
        [AllowAnonymous]
        [ProducesResponseType(typeof(Five9BotConversationResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(Five9BotConversationResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> HandleBotConversationAsync
        (
            [FromBody] Five9BotConversationRequest botConversationRequest,
            CancellationToken cancellationToken = default
        )
        {
            // Everything from discovery through the service call sits in this try, so a failure at
            // any step, including a cancelled token, ends in the catch below.
            try
            {
                var telephonyEventService = await _telephonyEventServiceDiscovery.GetServiceAsync(cancellationToken)
                    .ConfigureAwait(false);

                // When discovery yields no service, the action stops here and the service is never
                // called.
                if (telephonyEventService == null)
                {
                    // The ?. operators keep this log call from throwing when the request body or
                    // its fields are null.
                    _logger.LogError
                    (
                        "Five9 bot conversation failed: Service not available. " +
                        "BotConversationId: {BotConversationId}, BotId: {BotId}, TenantCode: {TenantCode}",
                        botConversationRequest?.BotConversationId,
                        botConversationRequest?.BotId,
                        _requestData.TenantCode
                    );
                    // The response names the missing contract and the action, so the caller can
                    // tell which dependency was unavailable.
                    return FormatResponse(new ServiceNotAvaliableResponse(nameof(IFive9EventService)), nameof(HandleBotConversationAsync));
                }

                _logger.LogDebug
                (
                    "Five9 service discovered successfully for bot conversation. " +
                    "BotConversationId: {BotConversationId}, TenantCode: {TenantCode}",
                    botConversationRequest?.BotConversationId,
                    _requestData.TenantCode
                );

                // The call context is built from the same request data and token that discovery
                // used, so the service call carries this request's tenant and cancellation.
                var callContext = ConfigureCallContext(_requestData, cancellationToken);
                // A missing X-F9-Apikey header becomes an empty string rather than null. If the
                // header repeats, only its first value is forwarded.
                var botConversationEventRequest = new Five9BotConversationEventRequest
                {
                    BotConversationRequest = botConversationRequest,
                    ApiKey = Request.Headers["X-F9-Apikey"].FirstOrDefault() ?? string.Empty,
                };
                // The body is forwarded without being checked or changed here. Any validation is
                // left to the service and to FormatResponse.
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
                // The exception and the conversation identifiers are logged together, because the
                // 500 body below carries no detail.
                _logger.LogError(
                    ex,
                    "Error processing Five9 bot conversation. " +
                    "BotConversationId: {BotConversationId}, BotId: {BotId}, TenantCode: {TenantCode}",
                    botConversationRequest?.BotConversationId,
                    botConversationRequest?.BotId,
                    _requestData.TenantCode
                );
                // Returns a fixed text body with status 500 instead of the typed response,
                // whatever the failure was.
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
        [Route("conversation")]
        [Authorize]
        [ProducesResponseType(typeof(Five9BotDetailsResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(Five9BotDetailsResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> GetBotDetailsAsync
        (
            [FromQuery] string callRecordId,
            CancellationToken cancellationToken = default
        )
        {
            // Same flow as the POST action, but this GET carries the call record id from the query
            // string instead of a body.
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
                // An absent callRecordId query parameter reaches the service as null. This action
                // does not check it.
                var botDetailsRequest = new Five9BotDetailsRequest
                {
                    CallRecordId = callRecordId,
                    ApiKey = Request.Headers["X-F9-Apikey"].FirstOrDefault() ?? string.Empty,
                };
                // Asks the service for bot details tied to the call record. The result goes to
                // FormatResponse unchanged.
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
                _logger.LogError(
                    ex,
                    "Error retrieving Five9 bot details. " +
                    "CallRecordId: {CallRecordId}, TenantCode: {TenantCode}",
                    callRecordId,
                    _requestData.TenantCode
                );
                // Any failure here, including discovery errors, yields this fixed 500 message.
                return StatusCode(StatusCodes.Status500InternalServerError, "Internal server error retrieving bot details");
            }
        }
    }
}
