// Stand-in for the Evvinor host's sync record of one episode sent to a device.
namespace Evvinor.Interface.Sync
{
    public enum MergeFlag
    {
        MergeFlagNone
    }

    public class PostItemInfo
    {
        public MergeFlag Flag { get; set; }

        public string PostGuid { get; set; }
    }
}
