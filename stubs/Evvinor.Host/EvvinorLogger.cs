// Stand-in for the Evvinor host's log, written to System.Diagnostics.Trace.
using System.Diagnostics;
using Evvinor.Interface.Util;

namespace Evvinor.Host
{
    public class EvvinorLogger : IEvvinorLogger
    {
        public void Log(string message)
        {
            Trace.WriteLine(message, "Evvinor");
        }
    }
}
