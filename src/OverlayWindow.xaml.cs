/*
 * Covers one monitor with a window that shows either a solid key color or a web page drawn over a
 * transparent background. The constructor picks the mode once: a blank url builds a Border painted
 * by _bgBrush, and any other url builds a WebView2 and leaves _bgBrush null. Window_Loaded starts
 * the browser engine only in web mode, and UpdateBackground can recolor only the solid mode.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using WpfColor = System.Windows.Media.Color;
using WinFormsColor = System.Drawing.Color;

namespace Overlay2Chroma;

public partial class OverlayWindow : Window
{
    private readonly string overlayUrl;
    private WpfColor overlayColor;
    private readonly SolidColorBrush _bgBrush;

    public Microsoft.Web.WebView2.Wpf.WebView2? Browser { get; private set; }
    private readonly Border? ColorLayer;

    public OverlayWindow(string url, WpfColor bgColor, int monitorIndex = 0)
    {
        // Global transparency
        if (!string.IsNullOrWhiteSpace(url))
            Environment.SetEnvironmentVariable("WEBVIEW2_DEFAULT_BACKGROUND_COLOR", "0");

        InitializeComponent();
        overlayUrl = url;
        overlayColor = bgColor;

        var screens = System.Windows.Forms.Screen.AllScreens;
        // An index outside the screen list falls back to the first entry, so index 2 with two
        // monitors gives screens[0].
        if (monitorIndex < 0 || monitorIndex >= screens.Length) monitorIndex = 0;
        var targetScreen = screens[monitorIndex];

        // Bounds, not WorkingArea, is used, so the window also covers the taskbar area of that
        // screen.
        Left = targetScreen.Bounds.Left;
        Top = targetScreen.Bounds.Top;
        Width = targetScreen.Bounds.Width;
        Height = targetScreen.Bounds.Height;

        if (string.IsNullOrWhiteSpace(overlayUrl))
        {
            // Solid color only
            _bgBrush = new SolidColorBrush(overlayColor);
            ColorLayer = new Border
            {
                Background = _bgBrush
            };
            RootGrid.Children.Add(ColorLayer);
            return;
        }

        // WebView2 as background
        var webView = new Microsoft.Web.WebView2.Wpf.WebView2
        {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch
        };

        Browser = webView;
        RootGrid.Children.Add(webView);

        var transparentLayer = new Border
        {
            Background = new SolidColorBrush(WpfColor.FromArgb(1, 0, 0, 0)),  // α=1, almost transparent
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch
        };
        // Index 0 makes this layer the Grid's first child, so it is drawn beneath the WebView2
        // added before it; an alpha of 1 out of 255 is barely visible.
        RootGrid.Children.Insert(0, transparentLayer);
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        if (Browser == null)
        {
            this.Visibility = Visibility.Visible;
            return;
        }

        // The window stays collapsed while the engine starts and is shown again afterwards, even
        // when startup throws, after a message box has shown the exception's message.
        this.Visibility = Visibility.Collapsed;

        try
        {
            // The settings and Source below are applied only after this await, because
            // CoreWebView2 is null until the engine is ready.
            await Browser.EnsureCoreWebView2Async();

            if (Browser.CoreWebView2 != null)
            {
                Browser.CoreWebView2.Settings.IsStatusBarEnabled = false;
                Browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                Browser.CoreWebView2.Settings.AreDevToolsEnabled = false;
                Browser.DefaultBackgroundColor = WinFormsColor.FromArgb(0, 0, 0, 0);


                if (!string.IsNullOrWhiteSpace(overlayUrl))
                    Browser.Source = new Uri(overlayUrl);
            }
        }
        catch (Exception ex)
        { System.Windows.MessageBox.Show(ex.Message, "Overlay2Chroma"); }

        this.Visibility = Visibility.Visible;
    }

    public void UpdateBackground(WpfColor newColor)
    {
        overlayColor = newColor;
        // In solid mode this changes the color of the brush ColorLayer already uses, so the layer
        // repaints without being replaced; in web mode the color is only stored.
        if (_bgBrush != null)
            _bgBrush.Color = overlayColor; // Only update if solid color is used
    }

}
