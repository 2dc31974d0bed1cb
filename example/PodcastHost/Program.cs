// The start: a short WPF program that does the Evvinor host's part of loading the podcast plug-in, and no more.
// Started with the path of a podcast-service message (an XML file), it hands that message to the plug-in once shown.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Evvinor.Host;
using Evvinor.Locale.Resources;
using Evvinor.Plugin.Podcast;

namespace PodcastHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application app = new Application();
            app.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Evvinor.Theme;component/Themes/Styles.xaml")
            });

            Window window = new Window { Title = "Evvinor - Podcast", Width = 1100, Height = 700 };
            app.MainWindow = window;

            PluginHost host = new PluginHost();
            Podcast podcast = new Podcast(host);
            podcast.LoadPlugin();

            DockPanel panel = new DockPanel();
            MainMenu mainMenu = (MainMenu)host.MainMenu;
            Menu menu = mainMenu.Menu;
            // The host's sidebar cancel button.
            mainMenu.GetCategorySubMenu(Res.MNU_File, Res.MNU_CnacelGetAll).Command = podcast.CancelClickCommand;
            DockPanel.SetDock(menu, Dock.Top);
            panel.Children.Add(menu);
            panel.Children.Add((UIElement)podcast.MainView);
            window.Content = panel;

            window.Closing += (sender, e) => e.Cancel = !podcast.IsReadyToClose();
            window.Closed += (sender, e) => podcast.UnloadPlugin();
            if (args.Length > 0)
            {
                // The host's podcast service.
                XmlDocument message = new XmlDocument();
                message.Load(args[0]);
                window.ContentRendered += (sender, e) => podcast.OnReceivePluginMessage(message);
            }

            app.Run(window);
        }
    }
}
