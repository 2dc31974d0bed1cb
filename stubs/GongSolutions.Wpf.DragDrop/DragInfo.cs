// Stand-in for GongSolutions.Wpf.DragDrop (the host's fork): the drag being started from a drag source.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DragInfo
    {
        public DragInfo(UIElement visualSource)
        {
            VisualSource = visualSource;
            Effects = DragDropEffects.None;
        }

        // The element that has DragDrop.IsDragSource set.
        public UIElement VisualSource { get; private set; }

        // A DataObject or any object; DoDragDrop wraps a plain object.
        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
