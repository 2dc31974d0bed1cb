// Stand-in for the Evvinor host's UI control library (Evvinor.UI): a TextBox that takes digits only.
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvinor.UI.Controls
{
    public class NumericTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }
    }
}
