/*
 * A request type with no members, so the message itself carries no data.
 */
using System.Runtime.Serialization;

namespace CYVITIX.TelephonyEvent.Contract.Models;

[DataContract]
public class Five9TokenVerificationRequest
{
}
