// Stand-in for the Evvinor host's plain task: keeps its title and progress, raises Aborted on abort and Completed once.
using System;

namespace Evvinor.Interface.MainUI
{
    public class TaskProvider : ITaskProvider
    {
        private bool isEnded;

        public TaskProvider()
        {
            IsShowValue = true;
        }

        public event Action<ITaskProvider> Completed;

        public event Action<ITaskProvider> Aborted;

        public string Title { get; set; }

        public int Current { get; set; }

        public bool IsShowAbortButton { get; set; }

        public bool IsShowValue { get; set; }

        public void Complete()
        {
            if (isEnded)
            {
                return;
            }
            isEnded = true;
            Completed?.Invoke(this);
        }

        public void Abort()
        {
            if (isEnded)
            {
                return;
            }
            Aborted?.Invoke(this);
        }
    }
}
