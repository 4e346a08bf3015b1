/*
 * The window the program starts with. It holds the color picker, the overlay's URL and the list of
 * monitors, opens one OverlayWindow at a time on the chosen monitor, recolors the open overlay when
 * the picked color changes, and shows the info dialog.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Overlay2Chroma;

public partial class MainWindow : Window
{
    private OverlayWindow? _overlay;

    public MainWindow()
    {
        InitializeComponent();
        CmbMonitor.ItemsSource = System.Windows.Forms.Screen.AllScreens.Select(s => s.DeviceName).ToList();
        CmbMonitor.SelectedIndex = 0;
    }

    private void ShowOverlay_Click(object sender, RoutedEventArgs e)
    {
        _overlay?.Close();
        _overlay = new OverlayWindow(TxtUrl.Text, ColorPicker.SelectedColor, CmbMonitor.SelectedIndex);
        _overlay.Show();
    }

    private void ColorPicker_ColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
    {
        _overlay?.UpdateBackground(e.NewValue);
    }

    private void Info_Click(object sender, RoutedEventArgs e)
    {
        new VU_WPFMessageBox("Overlay2Chroma", "Key color or web page",
            "With an empty URL the overlay covers the chosen monitor with the picked key color. " +
            "With a URL it shows that web page over a transparent background, which needs the WebView2 Runtime:",
            "https://developer.microsoft.com/microsoft-edge/webview2/")
        { Owner = this }.ShowDialog();
    }
}
