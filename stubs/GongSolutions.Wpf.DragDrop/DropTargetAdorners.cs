// Stand-in for GongSolutions.Wpf.DragDrop (the host's fork): the adorners a drop handler can ask for.
using System;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DropTargetAdorners
    {
        public static Type Highlight
        {
            get { return typeof(DropTargetHighlightAdorner); }
        }
    }
}
