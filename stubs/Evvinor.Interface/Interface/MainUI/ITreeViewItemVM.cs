// Stand-in for the Evvinor host's tree-list row contract: depth, expansion, selection and parent row.
namespace Evvinor.Interface.MainUI
{
    public interface ITreeViewItemVM
    {
        int Level { get; }

        bool IsExpanded { get; set; }

        bool IsSelected { get; set; }

        ITreeViewItemVM Parent { get; set; }
    }
}
