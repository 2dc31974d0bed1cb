/*
 * Thin wrappers over the application's message box. One maps a MessageBoxOption to a button set;
 * the others show an error box with a localized title and error icon, owned by the main window
 * unless another owner is given.
 */
using System.Windows;

using System.Windows.Controls;
using Evvinor.Locale.Resources;

using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.Common 
{
    internal class PopupHelper
    {
        /// <summary>
        /// ALLYESNO and YESNO both show Yes/No buttons; any other option shows nothing and returns
        /// OK, as if confirmed.
        /// </summary>
        internal static MessageBoxResult MessageBoxPopup(string message, string title, MessageBoxOption option)
        {
            if (option == MessageBoxOption.ALLYESNO)
            {
                return EvvinorMessageBox.Show(message, title, MessageBoxButton.YesNo);
            }
            else if (option == MessageBoxOption.OK)
            {
                return EvvinorMessageBox.Show(message, title, MessageBoxButton.OK);
            }
            else if (option == MessageBoxOption.OKCANCEL)
            {
                return EvvinorMessageBox.Show(message, title, MessageBoxButton.OKCancel);
            }
            else if (option == MessageBoxOption.YESNO)
            {
                return EvvinorMessageBox.Show(message, title, MessageBoxButton.YesNo);
            }
            else if (option == MessageBoxOption.YESNOCANCEL)
            {
                return EvvinorMessageBox.Show(message, title, MessageBoxButton.YesNoCancel);
            }
            else
            {
                return MessageBoxResult.OK;
            }
        }

        internal static void Close(DependencyObject target)
        {

        }

        internal static MessageBoxResult Error(string message)
        {
            // Uses Application.Current.MainWindow as owner, so it needs a running WPF application
            // with a main window.
            return Error(Application.Current.MainWindow, message);
        }

        internal static MessageBoxResult Error(Window owner, string message)
        {
            return EvvinorMessageBox.Show(owner, message, Res.MNU_Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
    public class DeviceItemMgr
    {
    }
}
