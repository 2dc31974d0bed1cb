// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the image button, used by the plug-in as a plain Button.
// It shows no image: a blank placeholder of a clickable size by default.
using System.Windows;
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class ImageButton : Button
    {
        static ImageButton()
        {
            MinWidthProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(16.0));
            MinHeightProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(16.0));
        }
    }
}
