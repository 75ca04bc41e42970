/*
 * Holds the names of telephony event sources as static, settable string properties.
 */
namespace CYVITIX.TelephonyEvent.Contract.Enum;

public class TelephonyEventSource
{
    public static string Five9 { get; set; } = "Five9";
    public static string Voip { get; set; } = "Voip";
    public static string Custom { get; set; } = "Custom";
}
