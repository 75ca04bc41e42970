// Stand-in for the unpublished library CYVITIX.Service.Base: only the members that the
// TelephonyEvent contract calls, plus what its start needs. Written from those callers.
using System.Security.Claims;
using System.Text.Encodings.Web;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using Grpc.Core;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ProtoBuf.Grpc;

namespace CYVITIX.Service.Base.Models
{
    /// <summary>
    /// Error carried by a gRPC response: an HTTP status code and a message.
    /// </summary>
    public class GrpcError
    {
        public GrpcError(int statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }

        public int StatusCode { get; set; }

        public string Message { get; set; }
    }
}

namespace CYVITIX.Service.Base.Models.Responses
{
    /// <summary>
    /// Base of every gRPC response; Error is set when the call failed.
    /// </summary>
    public class GrpcResponse
    {
        public virtual GrpcError Error { get; set; } = null!;
    }

    /// <summary>
    /// Answer given when a discovered service is not available.
    /// </summary>
    public class ServiceNotAvaliableResponse : GrpcResponse
    {
        public ServiceNotAvaliableResponse(string serviceName)
        {
            Error = new GrpcError(StatusCodes.Status503ServiceUnavailable, $"{serviceName} is not available");
        }
    }
}

namespace CYVITIX.Service.Base.Models.Discovery
{
    /// <summary>
    /// Description of a service as the platform's registry knows it.
    /// </summary>
    public interface IServiceContract
    {
    }
}

namespace CYVITIX.Service.Base.Services.Context
{
    /// <summary>
    /// Data of the current request.
    /// </summary>
    public interface IRequestData
    {
        string TenantCode { get; }
    }

    /// <summary>
    /// Request data read from the signed-in caller's claims; the tenant code is empty when anonymous.
    /// </summary>
    public class RequestData : IRequestData
    {
        public const string TenantCodeClaimType = "tenant_code";

        public RequestData(IHttpContextAccessor httpContextAccessor)
        {
            TenantCode = httpContextAccessor.HttpContext?.User.FindFirst(TenantCodeClaimType)?.Value ?? string.Empty;
        }

        public string TenantCode { get; }
    }
}

namespace CYVITIX.Service.Base.Controllers
{
    /// <summary>
    /// Base of the API controllers.
    /// </summary>
    public abstract class ApiController : ControllerBase
    {
        private readonly ILogger _logger;

        protected ApiController(ILogger logger)
        {
            _logger = logger;
        }

        protected IActionResult FormatResponse(GrpcResponse response, string actionName)
        {
            if (response.Error == null)
            {
                return Ok(response);
            }

            _logger.LogWarning("{ActionName} answered {StatusCode}: {Message}", actionName, response.Error.StatusCode, response.Error.Message);
            return StatusCode(response.Error.StatusCode, response);
        }

        protected CallContext ConfigureCallContext(IRequestData requestData, CancellationToken cancellationToken)
        {
            var headers = new Metadata { { "tenant-code", requestData.TenantCode } };
            return new CallContext(new CallOptions(headers, cancellationToken: cancellationToken));
        }
    }
}

namespace CYVITIX.Service.Base.Authentication
{
    /// <summary>
    /// Sign-in stand-in: a bearer token is known when configuration section Authentication:Tokens
    /// maps it to a tenant code.
    /// </summary>
    public class TokenAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "Bearer";

        private readonly IConfiguration _configuration;

        public TokenAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
            : base(options, logger, encoder)
        {
            _configuration = configuration;
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var authorization = Request.Headers.Authorization.ToString();
            if (!authorization.StartsWith($"{SchemeName} "))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            var tenantCode = _configuration[$"Authentication:Tokens:{authorization[(SchemeName.Length + 1)..]}"];
            if (tenantCode == null)
            {
                return Task.FromResult(AuthenticateResult.Fail("Unknown token"));
            }

            var identity = new ClaimsIdentity([new Claim(RequestData.TenantCodeClaimType, tenantCode)], SchemeName);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
        }
    }

    public static class TokenAuthenticationExtensions
    {
        /// <summary>
        /// Adds the token sign-in as the default scheme, and authorization.
        /// </summary>
        public static IServiceCollection AddTokenAuthentication(this IServiceCollection services)
        {
            services.AddAuthentication(TokenAuthenticationHandler.SchemeName)
                .AddScheme<AuthenticationSchemeOptions, TokenAuthenticationHandler>(TokenAuthenticationHandler.SchemeName, null);
            return services.AddAuthorization();
        }
    }
}
