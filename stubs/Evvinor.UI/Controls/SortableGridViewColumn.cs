// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a GridViewColumn that keeps the name it is known by and its sort direction.
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class SortableGridViewColumn : GridViewColumn
    {
        public string HeaderInfo { get; set; }

        public SortedType MySortedType { get; set; }
    }
}
