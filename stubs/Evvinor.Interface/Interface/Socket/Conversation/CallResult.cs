// Stand-in for the Evvinor host's result of a call to a device: how it ended.
namespace Evvinor.Interface.Socket.Conversation
{
    public enum CallStatus
    {
        Complete,
        Fail
    }

    public class CallResult
    {
        public CallResult(CallStatus status)
        {
            Status = status;
        }

        public CallStatus Status { get; private set; }
    }
}
