/*
 * Checks two start-up behaviours of the program. When no event service is registered, the routes
 * answer 503 and name the missing contract. Reading call details needs a bearer token that
 * configuration knows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using CYVITIX.TelephonyEvent.Contract.Services;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace CYVITIX.TelephonyEvent.Tests;

public class StartTests : IClassFixture<WebApplicationFactory<Program>>
{
    private readonly WebApplicationFactory<Program> _factory;

    public StartTests(WebApplicationFactory<Program> factory)
    {
        _factory = factory;
    }

    [Fact]
    public async Task RoutesAnswer503WhenNoEventServiceIsRegistered()
    {
        // WithWebHostBuilder builds a separate host, so removing the services here leaves the
        // shared fixture untouched. ConfigureTestServices runs after the program's own
        // registrations, so RemoveAll takes those out.
        var factory = _factory.WithWebHostBuilder(builder => builder.ConfigureTestServices(services =>
        {
            services.RemoveAll<IFive9EventService>();
            services.RemoveAll<IVoipEventService>();
        }));
        var client = TelephonyEventClient.Create(factory);

        var five9Response = await client.GetAsync("five9/cti");
        // A VoIP route is called too, so that both contracts are shown missing.
        var voipResponse = await client.PostAsJsonAsync("voip/status", new { CallId = "call-1" });

        Assert.Equal(HttpStatusCode.ServiceUnavailable, five9Response.StatusCode);
        // The 503 body names the unavailable contract.
        Assert.Contains(nameof(IFive9EventService), await five9Response.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.ServiceUnavailable, voipResponse.StatusCode);
        Assert.Contains(nameof(IVoipEventService), await voipResponse.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Bearer unknown-token")]
    public async Task CallDetailsNeedAKnownSignInToken(string? authorization)
    {
        var client = _factory.CreateClient();
        // A valid Five9 key is sent, so the 401 can only come from sign-in.
        client.DefaultRequestHeaders.Add("X-F9-Apikey", TelephonyEventClient.Five9ApiKey);
        if (authorization != null)
        {
            client.DefaultRequestHeaders.Add("Authorization", authorization);
        }

        Assert.Equal(HttpStatusCode.Unauthorized, await client.GetCallDetailsStatusAsync("call-1"));
    }
}
