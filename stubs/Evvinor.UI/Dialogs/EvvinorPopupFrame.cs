// Stand-in for the Evvinor host's dialog library (Evvinor.UI.Dialogs): shows a dialog UserControl in a modal window and hands back its DialogResult.
using System.Windows;
using System.Windows.Controls;

namespace Evvinor.UI.Dialogs
{
    public static class EvvinorPopupFrame
    {
        public static bool Show(Window owner, UserControl content, string title)
        {
            return Show(owner, content, title, true);
        }

        // Always modal: every caller reads the dialog's result after Show returns.
        public static bool Show(Window owner, UserControl content, string title, bool modal)
        {
            return ShowWindow(CreateWindow(owner, content, title), content);
        }

        // With waitForResult false the window is shown and Show returns at once: the plug-in's service path
        // shows the add-channel dialog hidden, drives it itself and reads no result. The last two flags set
        // whether the window shows in the taskbar and stays on top.
        public static bool Show(Window owner, UserControl content, string title, bool modal, bool waitForResult, bool showInTaskbar, bool topmost)
        {
            Window window = CreateWindow(owner, content, title);
            window.ShowInTaskbar = showInTaskbar;
            window.Topmost = topmost;
            if (waitForResult)
            {
                return ShowWindow(window, content);
            }
            System.Action detach = Attach(window, content);
            window.Closed += delegate { detach(); };
            window.Show();
            return false;
        }

        // Hides every open popup window that shows the given content.
        public static void HidePopups(UserControl content)
        {
            if (Application.Current == null)
            {
                return;
            }
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Content == content)
                {
                    window.Hide();
                }
            }
        }

        private static Window CreateWindow(Window owner, UserControl content, string title)
        {
            Window window = new Window();
            window.Title = title;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowInTaskbar = false;
            if (owner != null && owner.IsLoaded)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            return window;
        }

        private static bool ShowWindow(Window window, UserControl content)
        {
            System.Action detach = Attach(window, content);
            try
            {
                bool? windowResult = window.ShowDialog();
                IPopupFrame frame = content as IPopupFrame;
                return frame != null ? frame.DialogResult : windowResult == true;
            }
            finally
            {
                detach();
            }
        }

        // Puts the dialog in the window, follows its title and closes the window when it closes; returns the undo.
        private static System.Action Attach(Window window, UserControl content)
        {
            IPopupFrame frame = content as IPopupFrame;
            Close onClosed = delegate { window.Close(); };
            SetTitle onTitleChange = delegate(string newTitle) { window.Title = newTitle; };
            if (frame != null)
            {
                frame.Closed += onClosed;
                frame.TitleChange += onTitleChange;
            }
            window.Content = content;
            return delegate
            {
                window.Content = null;
                if (frame != null)
                {
                    frame.Closed -= onClosed;
                    frame.TitleChange -= onTitleChange;
                }
            };
        }
    }
}
