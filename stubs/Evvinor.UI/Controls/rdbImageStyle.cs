// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the toolbar image button that the plug-in's XAML uses as the tag rdbImageStyle.
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class rdbImageStyle : Button
    {
    }
}
