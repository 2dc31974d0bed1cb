// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a row of a TreeListView, raising Click when the user presses it (or releases it, see OnMouseLeftButtonDown).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvinor.Interface.MainUI;

namespace Evvinor.UI.Controls
{
    public class TreeListViewItem : TreeViewItem
    {
        // Direct, so that a click on a child row does not reach the handlers of its parent rows.
        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(TreeListViewItem));

        private bool _clickOnMouseUp;

        static TreeListViewItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewItem), new FrameworkPropertyMetadata(typeof(TreeListViewItem)));
        }

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        // A flag the plug-in sets on a row when it changes the row's selection around an expand or collapse; the row keeps it.
        public bool IsClickedByUser { get; set; }

        internal void RaiseClick()
        {
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            TreeListView tree = FindTree();
            if (tree != null)
            {
                tree.CurrentSelectedItem = this;
            }
        }

        // A press on a row that is already selected, with no modifier key, clicks on release, so that a drag takes every selected row.
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            ITreeViewItemVM item = DataContext as ITreeViewItemVM;
            _clickOnMouseUp = item != null && item.IsSelected && Keyboard.Modifiers == ModifierKeys.None;
            if (!_clickOnMouseUp)
            {
                RaiseClick();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_clickOnMouseUp)
            {
                _clickOnMouseUp = false;
                RaiseClick();
            }
        }

        private TreeListView FindTree()
        {
            ItemsControl parent = ItemsControl.ItemsControlFromItemContainer(this);
            while (parent != null && !(parent is TreeListView))
            {
                parent = ItemsControl.ItemsControlFromItemContainer(parent);
            }
            return parent as TreeListView;
        }
    }
}
