using ProtoBuf.Grpc;
using System.ServiceModel;
using System.Threading.Tasks;
using CYVITIX.TelephonyEvent.Contract.Models;

namespace CYVITIX.TelephonyEvent.Contract.Services
{
    /// <summary>
    /// protobuf-net.Grpc serves this interface as a code-first gRPC service. The service and method
    /// routes come from the interface and method names, so renaming either breaks existing clients.
    /// Each operation must keep exactly one request message plus the trailing CallContext, which
    /// defaults so callers may omit it. CTI and VSE events share Five9Response, so changing that
    /// type affects both event kinds.
    /// </summary>
    [ServiceContract]
    public interface IFive9EventService
    {
        /// <summary>
        /// Handles Five9 CTI event requests (inbound/outbound call events)
        /// </summary>
        /// <param name="request">The Five9 CTI event request containing event data and API key</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>Five9 response confirming CTI event processing</returns>
        [OperationContract]
        Task<Five9Response> HandleFive9CtiEventAsync(Five9CtiEventRequest request, CallContext context = default);

        /// <summary>
        /// Handles Five9 VSE event requests (call state changes and metrics)
        /// </summary>
        /// <param name="request">The Five9 VSE event request containing event data and API key</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>Five9 response confirming VSE event processing</returns>
        [OperationContract]
        Task<Five9Response> HandleFive9VseEventAsync(Five9VseEventRequest request, CallContext context = default);

        /// <summary>
        /// Handles Five9 token verification requests
        /// </summary>
        /// <param name="request">The Five9 token verification request</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>Five9 response with token data</returns>
        [OperationContract]
        Task<Five9TokenVerificationResponse> HandleFive9TokenVerificationAsync(Five9TokenVerificationRequest request, CallContext context = default);

        /// <summary>
        /// Handles Five9 bot conversation event requests
        /// </summary>
        /// <param name="request">The Five9 bot conversation request</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>Five9 response confirming conversation processing</returns>
        [OperationContract]
        Task<Five9BotConversationResponse> HandleFive9BotConversationAsync(Five9BotConversationEventRequest request, CallContext context = default);

        /// <summary>
        /// Gets Five9 bot details based on bot key
        /// </summary>
        /// <param name="request">The Five9 bot details request</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>Five9 bot details response with token and virtual agent data</returns>
        [OperationContract]
        Task<Five9BotDetailsResponse> GetFive9BotDetailsAsync(Five9BotDetailsRequest request, CallContext context = default);
    }
}
