// Stand-in for the Evvinor host's UI control library (Evvinor.UI): tells WPF that the default control templates are in Themes/Generic.xaml.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
