// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a ListView whose rows are MultiDragListViewItems, so that several selected rows can be dragged at once.
using System.Windows;
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class MultiDragListView : ListView
    {
        public static readonly DependencyProperty PreferItemWidthProperty =
            DependencyProperty.Register("PreferItemWidth", typeof(double), typeof(MultiDragListView),
                new PropertyMetadata(90.0));

        // The preferred width of an item, which the owner's size slider sets.
        public double PreferItemWidth
        {
            get { return (double)GetValue(PreferItemWidthProperty); }
            set { SetValue(PreferItemWidthProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiDragListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiDragListViewItem;
        }
    }
}
