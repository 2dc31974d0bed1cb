// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the image toggle button, used by the plug-in as a plain ToggleButton.
using System.Windows.Controls.Primitives;

namespace Evvinor.UI.Controls
{
    public class ImageToggleButton : ToggleButton
    {
    }
}
