// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the image button, used by the plug-in as a plain Button.
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class ImageButton : Button
    {
    }
}
