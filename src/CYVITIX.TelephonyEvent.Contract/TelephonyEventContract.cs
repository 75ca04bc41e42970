/*
 * Describes the telephony event service for discovery: a fixed name, a version read once from this
 * assembly, and a settable security key and URLs that default to localhost ports.
 */
namespace CYVITIX.TelephonyEvent.Contract;

public class TelephonyEventContract : Service.Base.Models.Discovery.IServiceContract
{
    public string ServiceName => "CYVITIX.TelephonyEvent";

    public string ServiceVersion { get; } = $"{typeof(TelephonyEventContract).Assembly.GetName().Version}";

    public string SecurityKey { get; set; } = string.Empty;

    public string ServiceUrl { get; set; } = "https://localhost:5080";

    public string GatewayUrl { get; set; } = "https://localhost:8080";
}
