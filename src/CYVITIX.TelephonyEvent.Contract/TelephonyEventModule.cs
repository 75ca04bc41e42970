/*
 * An empty IModule implementation whose constructor takes no arguments and does nothing.
 */
using ServiceRegister;

namespace CYVITIX.TelephonyEvent.Contract;

public class TelephonyEventModule : IModule
{
    public TelephonyEventModule()
    {
    }
}
