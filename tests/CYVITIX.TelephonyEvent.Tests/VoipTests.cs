/*
 * Tests the VoIP event endpoints end to end against an in-memory host by posting an event and then
 * reading the call record back by its call ID. Each test makes a fresh GUID call ID, so it works
 * on its own record even though the factory is shared. PostAndReadBackAsync is the common path: it
 * checks the success envelope, fetches the details and confirms the record is attributed to Voip.
 * The test then checks specific fields.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace CYVITIX.TelephonyEvent.Tests;

public class VoipTests : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// Kept so the API-key test can build a second client without changing the headers of the
    /// shared one.
    /// </summary>
    private readonly WebApplicationFactory<Program> _factory;
    private readonly HttpClient _client;

    public VoipTests(WebApplicationFactory<Program> factory)
    {
        _factory = factory;
        _client = TelephonyEventClient.Create(factory);
    }

    /// <summary>
    /// The phone number and the duration of 42 come back unchanged in the stored record, which is
    /// why the tests compare against these literals.
    /// </summary>
    private static object CallEvent(string callId) => new
    {
        CallId = callId,
        CallDirection = "inbound",
        From = "+15550001111",
        Duration = 42,
        CallStatus = "completed"
    };

    /// <summary>
    /// Requiring the call ID in the success message ties the response to this particular event, not
    /// just to any successful post.
    /// </summary>
    private async Task<JsonElement> PostAndReadBackAsync(string route, string callId, object body)
    {
        var response = await _client.PostAsync(route, body);
        Assert.Equal("success", response.GetProperty("status").GetString());
        Assert.Contains(callId, response.GetProperty("message").GetString());
        var details = await _client.GetCallDetailsAsync(callId);
        Assert.Equal("Voip", details.GetProperty("calledVia").GetString());
        return details;
    }

    [Fact]
    public async Task VoicemailWritesTheCallRecord()
    {
        var callId = Guid.NewGuid().ToString();

        var details = await PostAndReadBackAsync("voip/voicemail", callId, CallEvent(callId));

        Assert.Equal("+15550001111", details.GetProperty("customerPhone").GetString());
        Assert.Equal("inbound", details.GetProperty("callDirection").GetString());
        Assert.Equal(42, details.GetProperty("callDuration").GetInt32());
        Assert.Equal("completed", details.GetProperty("status").GetString());
        Assert.Equal("Voicemail", details.GetProperty("callOutcome").GetString());
    }

    [Fact]
    public async Task RecordedCallWritesTheCallRecord()
    {
        var callId = Guid.NewGuid().ToString();

        var details = await PostAndReadBackAsync("voip/recordedcall", callId, CallEvent(callId));

        Assert.Equal(42, details.GetProperty("callDuration").GetInt32());
        Assert.True(details.GetProperty("allowedToRecord").GetBoolean());
        // A recorded call leaves callOutcome as JSON null, while the voicemail route sets it to
        // "Voicemail".
        Assert.Equal(JsonValueKind.Null, details.GetProperty("callOutcome").ValueKind);
    }

    [Fact]
    public async Task CallStatusWritesTheCallRecord()
    {
        var callId = Guid.NewGuid().ToString();

        var details = await PostAndReadBackAsync("voip/status", callId,
            new { CallId = callId, CallDirection = "outbound", From = "+15550003333", CallStatus = "ringing" });

        Assert.Equal("+15550003333", details.GetProperty("customerPhone").GetString());
        Assert.Equal("outbound", details.GetProperty("callDirection").GetString());
        Assert.Equal("ringing", details.GetProperty("status").GetString());

        // This second event sends only CallId and CallStatus. The assertions show that the phone
        // and direction from the first post are kept while the status is replaced.
        details = await PostAndReadBackAsync("voip/status", callId, new { CallId = callId, CallStatus = "completed" });

        Assert.Equal("+15550003333", details.GetProperty("customerPhone").GetString());
        Assert.Equal("outbound", details.GetProperty("callDirection").GetString());
        Assert.Equal("completed", details.GetProperty("status").GetString());
    }

    [Fact]
    public async Task ErrorMarksTheCallRecordFailed()
    {
        var callId = Guid.NewGuid().ToString();
        // Seeds a record first, without checking the response, so that the error event has an
        // existing call to update.
        await _client.PostAsync("voip/status", new { CallId = callId, CallStatus = "in-progress" });

        // The error payload carries the call ID inside Context, not at the top level.
        var details = await PostAndReadBackAsync("voip/error", callId,
            new { ErrorCode = "E42", ErrorMessage = "Media server unreachable", Context = new { CallId = callId } });

        Assert.Equal("Failed", details.GetProperty("status").GetString());
        Assert.Equal("Media server unreachable", details.GetProperty("callOutcome").GetString());
    }

    [Fact]
    public async Task WrongApiKeyAnswers400AndWritesNothing()
    {
        var callId = Guid.NewGuid().ToString();
        var client = TelephonyEventClient.Create(_factory);
        // Remove comes before Add because DefaultRequestHeaders.Add appends a value instead of
        // replacing the existing one.
        client.DefaultRequestHeaders.Remove("X-Voip-Apikey");
        client.DefaultRequestHeaders.Add("X-Voip-Apikey", "wrong-key");

        var response = await client.PostAsJsonAsync("voip/voicemail", CallEvent(callId));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("failed", body.GetProperty("status").GetString());
        Assert.Equal("Invalid API key", body.GetProperty("message").GetString());
        // A 404 from the details lookup shows that the rejected event created no record.
        Assert.Equal(HttpStatusCode.NotFound, await _client.GetCallDetailsStatusAsync(callId));
    }
}
