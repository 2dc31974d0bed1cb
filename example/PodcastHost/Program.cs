// The start: a short WPF program that does the Evvinor host's part of loading the podcast plug-in, and no more.
using System;
using System.Windows;
using System.Windows.Controls;
using Evvinor.Host;
using Evvinor.Plugin.Podcast;

namespace PodcastHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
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
            Menu menu = ((MainMenu)host.MainMenu).Menu;
            DockPanel.SetDock(menu, Dock.Top);
            panel.Children.Add(menu);
            panel.Children.Add((UIElement)podcast.MainView);
            window.Content = panel;

            window.Closing += (sender, e) => e.Cancel = !podcast.IsReadyToClose();
            window.Closed += (sender, e) => podcast.UnloadPlugin();

            app.Run(window);
        }
    }
}
