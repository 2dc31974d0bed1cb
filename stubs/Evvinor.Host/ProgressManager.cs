// Stand-in for the Evvinor host's progress area: keeps the tasks that plug-ins register until they are deregistered.
using System.Collections.Generic;
using Evvinor.Interface.MainUI;

namespace Evvinor.Host
{
    public class ProgressManager : IProgressManager
    {
        private readonly List<ITaskProvider> tasks = new List<ITaskProvider>();

        public void RegisterTask(ITaskProvider task)
        {
            lock (tasks)
            {
                if (task != null && !tasks.Contains(task))
                {
                    tasks.Add(task);
                }
            }
        }

        public void DeRegisterTask(ITaskProvider task)
        {
            lock (tasks)
            {
                tasks.Remove(task);
            }
        }
    }
}
