/*
 * Drives the Five9 routes over HTTP against the real program, posting JSON events and reading the
 * resulting record back through GET bot-agent/conversation. The tests cover the mapping of CTI,
 * VSE and bot-conversation fields into the record. They also cover merging across event sequences,
 * such as a CTI event followed by a bot conversation or a sparse CTI event, and the 401 and 404
 * answers. Most tests make a fresh GUID call Id so records written by other tests on the same
 * fixture cannot collide. They use the shared client's valid keys, except the wrong-key test,
 * which builds its own client.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace CYVITIX.TelephonyEvent.Tests;

public class Five9Tests : IClassFixture<WebApplicationFactory<Program>>
{
    private readonly WebApplicationFactory<Program> _factory;
    private readonly HttpClient _client;

    public Five9Tests(WebApplicationFactory<Program> factory)
    {
        _factory = factory;
        // This client carries valid Five9 and VoIP keys and a known sign-in token.
        _client = TelephonyEventClient.Create(factory);
    }

    /// <summary>
    /// Attached variables use dotted Five9 names; "00:02:05" as Call.length is expected back as 125
    /// seconds.
    /// </summary>
    private static object CtiEvent(string callId) => new
    {
        header = new { eventName = "CALL_ENDED" },
        payload = new
        {
            attached_variables = new Dictionary<string, string>
            {
                ["Call.call_id"] = callId,
                ["Call.ANI"] = "5551230000",
                ["Call.type_name"] = "Inbound",
                ["Agent.user_name"] = "agent1",
                ["Call.length"] = "00:02:05"
            }
        }
    };

    [Fact]
    public async Task TokenVerificationAnswersTheTrustTokenHash()
    {
        // Computed independently of the service as lowercase hex SHA-256 of the trust token's
        // UTF-8 bytes; the token must match the one in appsettings.json.
        var expected = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes("sample-five9-trust-token")));

        // GET five9/cti is the verification route and answers the hash as a bare JSON string.
        var tokenHash = await _client.GetFromJsonAsync<string>("five9/cti");

        Assert.Equal(expected, tokenHash);
    }

    [Fact]
    public async Task CtiEventWritesTheCallRecord()
    {
        var callId = Guid.NewGuid().ToString();

        var response = await _client.PostAsync("five9/cti", CtiEvent(callId));

        Assert.Equal("success", response.GetProperty("status").GetString());
        var details = await _client.GetCallDetailsAsync(callId);
        Assert.Equal(callId, details.GetProperty("remoteId").GetString());
        Assert.Equal("Five9", details.GetProperty("calledVia").GetString());
        Assert.Equal("5551230000", details.GetProperty("customerPhone").GetString());
        Assert.Equal("Inbound", details.GetProperty("callDirection").GetString());
        Assert.Equal("CALL_ENDED", details.GetProperty("status").GetString());
        Assert.Equal("agent1", details.GetProperty("userName").GetString());
        // 2 × 60 + 5 = 125 seconds.
        Assert.Equal(125, details.GetProperty("callDuration").GetInt32());
    }

    [Fact]
    public async Task VseEventSetsTheCallStatus()
    {
        var callId = Guid.NewGuid().ToString();

        // The subscription segment is part of the route, while the call Id and status travel in
        // the body.
        var response = await _client.PostAsync("five9/vse/subscriptions/subscription-1", new { callId, status = "STREAMING_STARTED" });

        Assert.Equal("success", response.GetProperty("status").GetString());
        Assert.Equal("STREAMING_STARTED", (await _client.GetCallDetailsAsync(callId)).GetProperty("status").GetString());
    }

    [Fact]
    public async Task BotConversationWithoutFive9CallIdWritesANewRecord()
    {
        // No five9_call_id_initial is sent, so the service must key a new record by a fresh GUID.
        var response = await _client.PostAsync("bot-agent/conversation", new
        {
            bot_conversation_id = "conversation-1",
            from = "5559990000",
            interaction_start_time = "2026-12-10T10:00:00Z",
            interaction_end_time = "2026-12-10T10:01:30Z",
            transcript_segments = new[] { new { endTime = 1.5 }, new { endTime = 88.25 } },
            metadata = new Dictionary<string, string> { ["next_step"] = "Call back tomorrow" }
        });

        Assert.Equal("success", response.GetProperty("status").GetString());
        var callRecordId = response.GetProperty("rocketphone_transcript_id").GetString()!;
        // A GUID shows the new-record path was taken rather than a reused call Id.
        Assert.True(Guid.TryParse(callRecordId, out _));
        var details = await _client.GetCallDetailsAsync(callRecordId);
        Assert.Equal("conversation-1", details.GetProperty("remoteId").GetString());
        Assert.Equal("Five9", details.GetProperty("calledVia").GetString());
        Assert.Equal("5559990000", details.GetProperty("customerPhone").GetString());
        // 10:01:30 minus 10:00:00 is 90 seconds.
        Assert.Equal(90, details.GetProperty("callDuration").GetInt32());
        var transcription = details.GetProperty("transcriptionDetails");
        Assert.Equal("conversation-1", transcription.GetProperty("remoteId").GetString());
        Assert.Equal("Five9", transcription.GetProperty("serviceName").GetString());
        // Only the last segment counts: 88.25 × 1000 = 88250.
        Assert.Equal(88250, transcription.GetProperty("transcriptionLengthInMilliSeconds").GetInt64());
        var nextStep = Assert.Single(details.GetProperty("nextSteps").EnumerateArray());
        // The next step points back at the record it was written into.
        Assert.Equal(callRecordId, nextStep.GetProperty("callRecordId").GetString());
        Assert.Equal("Call back tomorrow", nextStep.GetProperty("action").GetString());
    }

    [Fact]
    public async Task DeprecatedBotConversationRoutesWriteAndReadTheRecord()
    {
        // The older route takes the same body; this minimal body has no times, segments or
        // metadata.
        var response = await _client.PostAsync("five9/bot_conversation", new { bot_conversation_id = "conversation-2", from = "5558880000" });

        var callRecordId = response.GetProperty("rocketphone_transcript_id").GetString()!;
        var details = await _client.GetCallDetailsAsync(callRecordId, "five9/bot_conversation");
        // The record read through the older route is the one whose Id the post returned.
        Assert.Equal(callRecordId, details.GetProperty("id").GetString());
        Assert.Equal("5558880000", details.GetProperty("customerPhone").GetString());
    }

    [Fact]
    public async Task UnknownCallRecordAnswers404()
    {
        // An Id never written answers 404 rather than an empty record.
        Assert.Equal(HttpStatusCode.NotFound, await _client.GetCallDetailsStatusAsync("unknown-call-record"));
    }

    [Fact]
    public async Task WrongApiKeyAnswers401AndWritesNothingAndReadsNothing()
    {
        var callId = Guid.NewGuid().ToString();
        // A separate client keeps the shared one's valid key; the header is removed first so the
        // wrong key is the only value sent.
        var client = TelephonyEventClient.Create(_factory);
        client.DefaultRequestHeaders.Remove("X-F9-Apikey");
        client.DefaultRequestHeaders.Add("X-F9-Apikey", "wrong-key");

        var cti = await client.PostAsJsonAsync("five9/cti", CtiEvent(callId));
        var vse = await client.PostAsJsonAsync("five9/vse/subscriptions/subscription-1", new { callId, status = "STREAMING_STARTED" });
        // This body names the same call Id, which on success would create or reuse that record.
        var conversation = await client.PostAsJsonAsync("bot-agent/conversation", new { bot_conversation_id = "conversation-3", five9_call_id_initial = callId });

        foreach (var response in new[] { cti, vse, conversation })
        {
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            // Raw JSON text is checked because these responses are not read through PostAsync,
            // which would throw on 401.
            Assert.Contains("\"status\":\"failed\"", await response.Content.ReadAsStringAsync());
        }
        // Only the bot-conversation failure carries a message field.
        Assert.Contains("\"message\":\"Invalid API key\"", await conversation.Content.ReadAsStringAsync());
        // A 404 for a valid reader shows that none of the three rejected events wrote a record.
        Assert.Equal(HttpStatusCode.NotFound, await _client.GetCallDetailsStatusAsync(callId));
        await _client.PostAsync("five9/cti", CtiEvent(callId));
        // Once the record exists, the wrong-key client still gets 401 on reading it, so reads
        // check the key too.
        Assert.Equal(HttpStatusCode.Unauthorized, await client.GetCallDetailsStatusAsync(callId));
    }

    [Fact]
    public async Task Five9CallIdIsCarriedFromCtiEventThroughBotConversationToDetails()
    {
        var callId = Guid.NewGuid().ToString();
        await _client.PostAsync("five9/cti", CtiEvent(callId));

        // five9_call_id_initial links the conversation to the record the CTI event wrote.
        var response = await _client.PostAsync("bot-agent/conversation", new { bot_conversation_id = "conversation-4", five9_call_id_initial = callId });

        // The answered Id is the Five9 call Id itself, not a new GUID.
        Assert.Equal(callId, response.GetProperty("rocketphone_transcript_id").GetString());
        var details = await _client.GetCallDetailsAsync(callId);
        Assert.Equal(callId, details.GetProperty("remoteId").GetString());
        Assert.Equal("agent1", details.GetProperty("userName").GetString());
        Assert.Equal("conversation-4", details.GetProperty("transcriptionDetails").GetProperty("remoteId").GetString());
        // No next_step metadata was sent, so nextSteps keeps the null of the CTI-created record.
        Assert.Equal(JsonValueKind.Null, details.GetProperty("nextSteps").ValueKind);
        Assert.Equal("5551230000", details.GetProperty("customerPhone").GetString());
        // The conversation had no from or times, so the CTI phone and its 125 seconds survive.
        Assert.Equal(125, details.GetProperty("callDuration").GetInt32());
    }

    [Fact]
    public async Task CtiEventWithoutAttachedValuesKeepsTheRecordedOnes()
    {
        var callId = Guid.NewGuid().ToString();
        await _client.PostAsync("five9/cti", CtiEvent(callId));

        // A second event with only the call Id and a new event name.
        await _client.PostAsync("five9/cti", new { header = new { eventName = "AGENT_ENDED" }, payload = new { attached_variables = new Dictionary<string, string> { ["Call.call_id"] = callId } } });

        var details = await _client.GetCallDetailsAsync(callId);
        // Status is replaced, while phone, direction, agent and duration keep the first event's
        // values.
        Assert.Equal("AGENT_ENDED", details.GetProperty("status").GetString());
        Assert.Equal("5551230000", details.GetProperty("customerPhone").GetString());
        Assert.Equal("Inbound", details.GetProperty("callDirection").GetString());
        Assert.Equal("agent1", details.GetProperty("userName").GetString());
        Assert.Equal(125, details.GetProperty("callDuration").GetInt32());
    }
}
