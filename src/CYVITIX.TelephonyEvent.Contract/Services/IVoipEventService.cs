using ProtoBuf.Grpc;
using System.ServiceModel;
using System.Threading.Tasks;
using CYVITIX.TelephonyEvent.Contract.Models;

namespace CYVITIX.TelephonyEvent.Contract.Services
{
    /// <summary>
    /// Code-first gRPC contract served through protobuf-net.Grpc. Routes are built from the
    /// interface and method names, so renaming breaks deployed callers. All four operations return
    /// VoipWebhookResponse, so a change to that type affects every VoIP event kind at once. Keep
    /// one request message per operation plus the trailing, defaulted CallContext.
    /// </summary>
    [ServiceContract]
    public interface IVoipEventService
    {
        /// <summary>
        /// Handles VoIP voicemail event requests
        /// </summary>
        /// <param name="request">The VoIP voicemail event request containing voicemail data and API key</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>VoIP webhook response confirming voicemail processing</returns>
        [OperationContract]
        Task<VoipWebhookResponse> HandleVoipVoicemailAsync(VoipVoicemailEventRequest request, CallContext context = default);

        /// <summary>
        /// Handles VoIP recorded call event requests
        /// </summary>
        /// <param name="request">The VoIP recorded call event request containing recorded call data and API key</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>VoIP webhook response confirming recorded call processing</returns>
        [OperationContract]
        Task<VoipWebhookResponse> HandleVoipRecordedCallAsync(VoipRecordedCallEventRequest request, CallContext context = default);

        /// <summary>
        /// Handles VoIP call status event requests
        /// </summary>
        /// <param name="request">The VoIP call status event request containing call status data and API key</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>VoIP webhook response confirming call status processing</returns>
        [OperationContract]
        Task<VoipWebhookResponse> HandleVoipCallStatusAsync(VoipCallStatusEventRequest request, CallContext context = default);

        /// <summary>
        /// Handles VoIP error event requests
        /// </summary>
        /// <param name="request">The VoIP error event request containing error data and API key</param>
        /// <param name="context">gRPC call context</param>
        /// <returns>VoIP webhook response confirming error processing</returns>
        [OperationContract]
        Task<VoipWebhookResponse> HandleVoipErrorAsync(VoipErrorEventRequest request, CallContext context = default);
    }
}
