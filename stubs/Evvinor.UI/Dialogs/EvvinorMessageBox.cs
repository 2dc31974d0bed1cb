// Stand-in for the Evvinor host's dialog library (Evvinor.UI.Dialogs): the host's message box, handed on to the WPF MessageBox.
using System.Windows;

namespace Evvinor.UI.Dialogs
{
    public static class EvvinorMessageBox
    {
        public static MessageBoxResult Show(string message, string title, MessageBoxButton button)
        {
            return MessageBox.Show(message, title, button);
        }

        public static MessageBoxResult Show(Window owner, string message, string title, MessageBoxButton button, MessageBoxImage image)
        {
            if (owner == null)
            {
                return MessageBox.Show(message, title, button, image);
            }
            return MessageBox.Show(owner, message, title, button, image);
        }
    }
}
