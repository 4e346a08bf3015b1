/*
 * Shows a dialog with a heading, a message and a clickable link, all bound to this window's own
 * properties through DataContext; the link opens through the shell, and OK closes the dialog.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
namespace Overlay2Chroma;

public partial class VU_WPFMessageBox : Window
{
    public string Message { get; }
    public string Url { get; }
    public string Heading { get; }
    public VU_WPFMessageBox(string title, string heading, string message, string url)
    {
        InitializeComponent();
        Title = title;
        Heading = heading;
        Message = message;
        Url = url;
        DataContext = this;
    }
    private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // UseShellExecute hands the URL to the system's default handler instead of starting it as
        // a program; Handled stops further navigation handling.
        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
        e.Handled = true;
    }
    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
