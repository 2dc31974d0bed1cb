// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a TreeView whose rows show the cells of a GridViewColumnCollection, with the click, range and keyboard selection helpers the plug-in calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvinor.UI.Controls
{
    public class TreeListView : TreeView
    {
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(GridViewColumnCollection), typeof(TreeListView));

        public static readonly RoutedEvent SelectedItemRangeChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedItemRangeChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeListView));

        private object _afterSelectedItem;
        private TreeListViewItem _rangeStart;
        private TreeListViewItem _rangeEnd;
        private Point _rangeOrigin;
        private bool _isRangeTracking;
        private bool _hasRangeMoved;

        static TreeListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListView), new FrameworkPropertyMetadata(typeof(TreeListView)));
        }

        public TreeListView()
        {
            Columns = new GridViewColumnCollection();
        }

        public event RoutedEventHandler SelectedItemRangeChanged
        {
            add { AddHandler(SelectedItemRangeChangedEvent, value); }
            remove { RemoveHandler(SelectedItemRangeChangedEvent, value); }
        }

        // Raised while the left button is dragged over the rows: (row pressed, row under the mouse); either may be null.
        public event Action<object, object> ChangedSelectedItemRangeByMouse;

        public GridViewColumnCollection Columns
        {
            get { return (GridViewColumnCollection)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public bool IsCtrlKeyPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; }
        }

        public bool IsShiftKeyPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; }
        }

        // The row a Shift range starts from.
        public object BeforeSelectedItem { get; set; }

        // The row a Shift range ends at; setting it while BeforeSelectedItem is set raises SelectedItemRangeChanged.
        public object AfterSelectedItem
        {
            get { return _afterSelectedItem; }
            set
            {
                _afterSelectedItem = value;
                if (value != null && BeforeSelectedItem != null)
                {
                    RaiseEvent(new RoutedEventArgs(SelectedItemRangeChangedEvent, this));
                }
            }
        }

        // The row (a TreeListViewItem) that was selected last.
        public object CurrentSelectedItem { get; internal set; }

        // While true, dragging the mouse reports no range (a drag and drop runs instead).
        public bool IsMouseSelectDragStop { get; set; }

        public void ClickItem(TreeListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            SelectRow(item);
            item.RaiseClick();
        }

        public object GetLastItem()
        {
            List<TreeListViewItem> rows = GetVisibleRows();
            return rows.Count > 0 ? rows[rows.Count - 1] : null;
        }

        public void SelectUpLine()
        {
            MoveSelection(-1);
        }

        public void SelectDownLine()
        {
            MoveSelection(1);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            DependencyObject source = e.OriginalSource as DependencyObject;
            _isRangeTracking = FindAncestor<ScrollBar>(source) == null && FindAncestor<GridViewColumnHeader>(source) == null;
            _hasRangeMoved = false;
            _rangeStart = FindAncestor<TreeListViewItem>(source);
            _rangeEnd = null;
            _rangeOrigin = e.GetPosition(this);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!_isRangeTracking || e.LeftButton != MouseButtonState.Pressed || IsMouseSelectDragStop)
            {
                return;
            }
            Point position = e.GetPosition(this);
            if (!_hasRangeMoved
                && Math.Abs(position.X - _rangeOrigin.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _rangeOrigin.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            TreeListViewItem current = FindAncestor<TreeListViewItem>(InputHitTest(position) as DependencyObject);
            if (_hasRangeMoved && current == _rangeEnd)
            {
                return;
            }
            _hasRangeMoved = true;
            _rangeEnd = current;
            if (ChangedSelectedItemRangeByMouse != null)
            {
                ChangedSelectedItemRangeByMouse(_rangeStart, current);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            _isRangeTracking = false;
        }

        private void MoveSelection(int step)
        {
            List<TreeListViewItem> rows = GetVisibleRows();
            if (rows.Count == 0)
            {
                return;
            }
            int index = rows.IndexOf(CurrentSelectedItem as TreeListViewItem);
            int next = index < 0 ? 0 : Math.Max(0, Math.Min(rows.Count - 1, index + step));
            if (next != index)
            {
                SelectRow(rows[next]);
            }
        }

        private static void SelectRow(TreeListViewItem item)
        {
            item.IsSelected = true;
            item.Focus();
            item.BringIntoView();
        }

        // The rows as shown from top to bottom: every row whose parents are expanded.
        private List<TreeListViewItem> GetVisibleRows()
        {
            List<TreeListViewItem> rows = new List<TreeListViewItem>();
            AddVisibleRows(this, rows);
            return rows;
        }

        private static void AddVisibleRows(ItemsControl parent, List<TreeListViewItem> rows)
        {
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeListViewItem row = parent.ItemContainerGenerator.ContainerFromIndex(i) as TreeListViewItem;
                if (row == null)
                {
                    continue;
                }
                rows.Add(row);
                if (row.IsExpanded)
                {
                    AddVisibleRows(row, rows);
                }
            }
        }

        private static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = (element is Visual) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element as T;
        }
    }
}
