using System.Windows;

// Themes/Generic.xaml of this assembly holds the default styles of TorrotoAppWindow and TorrotoContentRegion.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
