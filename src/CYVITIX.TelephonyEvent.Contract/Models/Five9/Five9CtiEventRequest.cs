/*
 * Pairs a webhook request, which defaults to an empty instance, with the API key that accompanies
 * it.
 */
using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9CtiEventRequest
{
    [DataMember(Order = 1)]
    public Five9WebhookRequest WebhookRequest { get; set; } = new();

    [DataMember(Order = 2)]
    public string ApiKey { get; set; } = string.Empty;
}
