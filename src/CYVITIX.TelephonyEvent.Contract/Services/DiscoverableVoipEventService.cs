/*
 * Gives callers an IVoipEventService by passing the lookup to the DiscoverableService base, and it
 * is registered through the SingletonService attribute. It resolves by the same contract name as
 * the Five9 variant and differs only in the interface type returned. The cancellation token passes
 * straight through.
 */
using CYVITIX.Service.Base.Services.Discovery;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;
using System;
using ServiceRegister;

namespace CYVITIX.TelephonyEvent.Contract.Services;

[SingletonService(false)]
public class DiscoverableVoipEventService : DiscoverableService<IVoipEventService>, IServiceUpdateListener
{
    private readonly TelephonyEventContract _contract = new TelephonyEventContract();

    public DiscoverableVoipEventService(IServiceProvider services, IConfiguration configuration)
        : base(services, configuration)
    {
    }

    public override string ServiceName => _contract.ServiceName;

    public override Task<IVoipEventService> GetServiceAsync(System.Threading.CancellationToken cancellationToken = default)
    {
        return base.GetServiceAsync(_contract.ServiceName, cancellationToken);
    }
}
