// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the image toggle button. A click neither toggles it
// nor raises Click by itself: the plug-in does both from its own mouse handlers.
using System.Windows.Controls.Primitives;

namespace Evvinor.UI.Controls
{
    public class ImageToggleButton : ToggleButton
    {
        protected override void OnClick()
        {
        }
    }
}
