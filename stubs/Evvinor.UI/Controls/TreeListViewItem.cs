// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a row of a TreeListView, raising Click when the user presses it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvinor.UI.Controls
{
    public class TreeListViewItem : TreeViewItem
    {
        // Direct, so that a click on a child row does not reach the handlers of its parent rows.
        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(TreeListViewItem));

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

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            RaiseClick();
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
