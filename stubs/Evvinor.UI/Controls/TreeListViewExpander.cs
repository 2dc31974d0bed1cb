// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the expand/collapse toggle shown in a TreeListView row.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Evvinor.UI.Controls
{
    public class TreeListViewExpander : ToggleButton
    {
        static TreeListViewExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewExpander), new FrameworkPropertyMetadata(typeof(TreeListViewExpander)));
        }
    }
}
