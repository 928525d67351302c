using System.Windows;

// The skin's theme dictionary (Themes/Generic.xaml) is in this assembly: WPF finds the styles keyed by
// the ComponentResourceKeys anchored on PeltaLin.UIKit.Controls.Template there.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
