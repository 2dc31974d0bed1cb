// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the image toggle button. A click neither toggles it
// nor raises Click by itself: the plug-in does both from its own mouse handlers. It shows no image: a blank placeholder
// of a clickable size by default.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Evvinor.UI.Controls
{
    public class ImageToggleButton : ToggleButton
    {
        static ImageToggleButton()
        {
            MinWidthProperty.OverrideMetadata(typeof(ImageToggleButton), new FrameworkPropertyMetadata(16.0));
            MinHeightProperty.OverrideMetadata(typeof(ImageToggleButton), new FrameworkPropertyMetadata(16.0));
        }

        protected override void OnClick()
        {
        }
    }
}
