// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a ListViewItem that keeps the selection when a selected row is pressed, so that a drag takes every selected row.
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvinor.UI.Controls
{
    public class MultiDragListViewItem : ListViewItem
    {
        private bool _selectOnMouseUp;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            ListBox owner = ItemsControl.ItemsControlFromItemContainer(this) as ListBox;
            _selectOnMouseUp = owner != null && IsSelected && owner.SelectedItems.Count > 1
                && Keyboard.Modifiers == ModifierKeys.None;
            if (_selectOnMouseUp)
            {
                Focus();
                e.Handled = true;
                return;
            }
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_selectOnMouseUp)
            {
                _selectOnMouseUp = false;
                ListBox owner = ItemsControl.ItemsControlFromItemContainer(this) as ListBox;
                if (owner != null)
                {
                    owner.UnselectAll();
                }
                IsSelected = true;
            }
            base.OnMouseLeftButtonUp(e);
        }
    }
}
