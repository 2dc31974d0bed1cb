// Stand-in for the Evvinor host's progress area: the example host shows none, so a task plug-ins register or
// deregister changes nothing.
using Evvinor.Interface.MainUI;

namespace Evvinor.Host
{
    public class ProgressManager : IProgressManager
    {
        public void RegisterTask(ITaskProvider task)
        {
        }

        public void DeRegisterTask(ITaskProvider task)
        {
        }
    }
}
