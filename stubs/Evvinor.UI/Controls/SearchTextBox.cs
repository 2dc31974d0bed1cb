// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the search box, a plain TextBox whose TextChanged the plug-in handles.
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class SearchTextBox : TextBox
    {
    }
}
