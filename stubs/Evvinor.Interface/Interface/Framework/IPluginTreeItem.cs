// Stand-in for an entry of the Evvinor host's plug-in tree: the count and busy marks a plug-in shows there.
namespace Evvinor.Interface.Framework
{
    public interface IPluginTreeItem
    {
        int UpdateItemCount { get; set; }

        bool IsUsedUpdateAnimation { get; set; }

        bool IsVisiblityOfCancelButton { get; set; }
    }
}
