// Stand-in for GongSolutions.Wpf.DragDrop (the host's fork): the data dragged over, or dropped on, a drop target.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DropInfo
    {
        public DropInfo(UIElement visualTarget, object data, DragInfo dragInfo)
        {
            VisualTarget = visualTarget;
            Data = data;
            DragInfo = dragInfo;
            Effects = DragDropEffects.None;
        }

        // The element that has DragDrop.IsDropTarget set.
        public UIElement VisualTarget { get; private set; }

        // The drag's data object (a System.Windows.DataObject).
        public object Data { get; private set; }

        // The drag when it started from a drag source of this program, otherwise null.
        public DragInfo DragInfo { get; private set; }

        public DragDropEffects Effects { get; set; }

        // An adorner type from DropTargetAdorners to show on the target while dragging over it, or null.
        public Type DropTargetAdorner { get; set; }

        // True while the data is dragged over the target, false when it is dropped.
        public bool IsDragging { get; set; }
    }
}
