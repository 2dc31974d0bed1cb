// Stand-in for a task the Evvinor host shows in its progress area: title, progress, and its end by completion or abort.
using System;

namespace Evvinor.Interface.MainUI
{
    public interface ITaskProvider
    {
        event Action<ITaskProvider> Completed;

        event Action<ITaskProvider> Aborted;

        string Title { get; set; }

        int Current { get; set; }

        bool IsShowAbortButton { get; set; }

        bool IsShowValue { get; set; }

        void Complete();

        void Abort();
    }
}
