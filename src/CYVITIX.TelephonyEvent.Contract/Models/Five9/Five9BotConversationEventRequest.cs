/*
 * Bundles a bot conversation payload with an API key into one contract message; the payload starts
 * as an empty instance.
 */
using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9BotConversationEventRequest
{
    [DataMember(Order = 1)]
    public Five9BotConversationRequest BotConversationRequest { get; set; } = new();

    [DataMember(Order = 2)]
    public string ApiKey { get; set; } = string.Empty;
}
