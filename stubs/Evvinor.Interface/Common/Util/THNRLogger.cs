// Stand-in for the Evvinor host's trace logger, written to System.Diagnostics.Trace.
using System.Diagnostics;

namespace Evvinor.Common.Util
{
    public static class THNRLogger
    {
        public static void Log(string message)
        {
            Trace.WriteLine(message, "THNR");
        }
    }
}
