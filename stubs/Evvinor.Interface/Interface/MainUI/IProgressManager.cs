// Stand-in for the Evvinor host's progress area, where a plug-in registers its running tasks.
namespace Evvinor.Interface.MainUI
{
    public interface IProgressManager
    {
        void RegisterTask(ITaskProvider task);

        void DeRegisterTask(ITaskProvider task);
    }
}
