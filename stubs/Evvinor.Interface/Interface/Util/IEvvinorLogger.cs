// Stand-in for the Evvinor host's log.
namespace Evvinor.Interface.Util
{
    public interface IEvvinorLogger
    {
        void Log(string message);
    }
}
