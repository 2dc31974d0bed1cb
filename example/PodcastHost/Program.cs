// The start: a short WPF program that does the Evvinor host's part of loading the podcast plug-in, and no more.
using System;
using System.Windows;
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

            Podcast podcast = new Podcast(new PluginHost());
            podcast.LoadPlugin();
            window.Content = podcast.MainView;

            window.Closing += (sender, e) => e.Cancel = !podcast.IsReadyToClose();
            window.Closed += (sender, e) => podcast.UnloadPlugin();

            app.Run(window);
        }
    }
}
