// Stand-in for the service discovery of the unpublished library CYVITIX.Service.Base. The platform's
// service registry and gRPC channel are not rebuilt: a service is found when this process registered it.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CYVITIX.Service.Base.Services.Discovery;

/// <summary>
/// A service that is found at call time.
/// </summary>
public interface IDiscoverableService<T>
{
    Task<T> GetServiceAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// Listens to updates of the service registry.
/// </summary>
public interface IServiceUpdateListener
{
}

/// <summary>
/// Hands back the T that this process registered, or null when there is none.
/// </summary>
public abstract class DiscoverableService<T> : IDiscoverableService<T> where T : class
{
    private readonly IServiceProvider _services;

    protected DiscoverableService(IServiceProvider services, IConfiguration configuration)
    {
        _services = services;
    }

    public abstract string ServiceName { get; }

    public abstract Task<T> GetServiceAsync(CancellationToken cancellationToken = default);

    protected Task<T> GetServiceAsync(string serviceName, CancellationToken cancellationToken)
    {
        return Task.FromResult(_services.GetService<T>()!);
    }
}
