/*
 * Builds HTTP clients for the program that carry the sample API keys and sign-in token from its
 * appsettings.json. It also wraps the post and call-details reads that the tests share. Changing
 * those settings needs matching changes here.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace CYVITIX.TelephonyEvent.Tests;

/// <summary>
/// HTTP client of the program, with the sample keys and sign-in token of its appsettings.json.
/// </summary>
public static class TelephonyEventClient
{
    public const string Five9ApiKey = "sample-five9-api-key";
    public const string VoipApiKey = "sample-voip-api-key";

    public static HttpClient Create(WebApplicationFactory<Program> factory)
    {
        var client = factory.CreateClient();
        // Both key headers go on every client, so one client can reach both Five9 and VoIP routes.
        client.DefaultRequestHeaders.Add("X-F9-Apikey", Five9ApiKey);
        client.DefaultRequestHeaders.Add("X-Voip-Apikey", VoipApiKey);
        // Reading call details also needs this known bearer token.
        client.DefaultRequestHeaders.Add("Authorization", "Bearer sample-signin-token");
        return client;
    }

    public static async Task<JsonElement> PostAsync(this HttpClient client, string route, object body)
    {
        var response = await client.PostAsJsonAsync(route, body);
        // Any non-success answer throws, failing the test. Tests that expect 401 call
        // PostAsJsonAsync directly instead.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    /// <summary>
    /// The call record that GET /bot-agent/conversation answers.
    /// </summary>
    public static async Task<JsonElement> GetCallDetailsAsync(this HttpClient client, string callRecordId, string route = "bot-agent/conversation")
    {
        var body = await client.GetFromJsonAsync<JsonElement>(CallDetailsRoute(callRecordId, route));
        // The record sits under callDetails. A missing property throws, and GetFromJsonAsync
        // already threw on a non-success status.
        return body.GetProperty("callDetails");
    }

    /// <summary>
    /// The status code that GET /bot-agent/conversation answers.
    /// </summary>
    public static async Task<HttpStatusCode> GetCallDetailsStatusAsync(this HttpClient client, string callRecordId)
    {
        // The status is returned without throwing, for tests that expect 401 or 404.
        return (await client.GetAsync(CallDetailsRoute(callRecordId))).StatusCode;
    }

    /// <summary>
    /// For example "call-1" gives "bot-agent/conversation?callRecordId=call-1".
    /// </summary>
    private static string CallDetailsRoute(string callRecordId, string route = "bot-agent/conversation") => $"{route}?callRecordId={callRecordId}";
}
