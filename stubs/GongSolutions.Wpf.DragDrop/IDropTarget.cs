// Stand-in for GongSolutions.Wpf.DragDrop (the host's fork): what a drop handler implements.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        // Sets dropInfo.Effects (and DropTargetAdorner if wanted) for the data dragged over the target.
        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }
}
