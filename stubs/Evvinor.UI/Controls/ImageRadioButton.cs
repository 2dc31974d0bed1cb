// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the image radio button, used by the plug-in as a plain RadioButton.
using System.Windows.Controls;

namespace Evvinor.UI.Controls
{
    public class ImageRadioButton : RadioButton
    {
    }
}
