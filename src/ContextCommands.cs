/*
 * Declares the routed commands raised from the views' context menus as shared static instances, so
 * menu items and the views' command bindings refer to the same objects. A RoutedCommand does no
 * work itself: it routes up the element tree, so a command acts only where a view has a
 * CommandBinding for it, and without one CanExecute is false.
 */
using System.Windows.Input;

namespace Evvinor.Plugin.Podcast
{
    /// <summary>
    /// The routed commands of the views' context menus.
    /// </summary>
    public static class ContextCommands
    {
        public static readonly RoutedCommand AddPodcast = new RoutedCommand("AddPodcast", typeof(ContextCommands));
        public static readonly RoutedCommand SelectAll = new RoutedCommand("SelectAll", typeof(ContextCommands));
        public static readonly RoutedCommand UnSelect = new RoutedCommand("UnSelect", typeof(ContextCommands));
        public static readonly RoutedCommand CopyPodcast = new RoutedCommand("CopyPodcast", typeof(ContextCommands));
        public static readonly RoutedCommand PastePodcast = new RoutedCommand("PastePodcast", typeof(ContextCommands));
        public static readonly RoutedCommand DeletePodcast = new RoutedCommand("DeletePodcast", typeof(ContextCommands));
        public static readonly RoutedCommand OpenProperty = new RoutedCommand("OpenProperty", typeof(ContextCommands));
    }
}
