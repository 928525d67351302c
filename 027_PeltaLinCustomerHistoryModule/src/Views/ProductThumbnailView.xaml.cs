/*
 * Displays an image file in a window, reading the whole file into memory at construction so the
 * file isn't held open, and closes on Escape.
 */
using PeltaLin.UIKit.ShortcutKey;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PeltaLin.CustomerHistoryModule.Views;

public partial class ProductThumbnailView : Window, IDisposable
{
    public ProductThumbnailView(string thumbnailPath)
    {
        InitializeComponent();

        var image = new BitmapImage();
        image.BeginInit();
        // OnLoad decodes the entire stream during EndInit, which lets the using-scoped stream be
        // disposed when the constructor ends.
        image.CacheOption = BitmapCacheOption.OnLoad;
        using var stream = new MemoryStream(File.ReadAllBytes(thumbnailPath));
        image.StreamSource = stream;
        image.EndInit();
        image.Freeze();
        imgThumbnail.Source = image;

        // Registers a preview shortcut, so Escape is seen before child controls handle it.
        this.AddShortcutKeyPreview(new ShortcutKeyInfo(new KeyGesture(Key.Escape), () => Window.GetWindow(this)?.Close()));
    }

    public void Dispose()
    {

    }
}
