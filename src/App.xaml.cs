/*
 * The application and the program's entry. App_Startup runs before the StartupUri window is
 * created, so it opens the settings file (i-lastdata.xml beside the program) and restores the last
 * picked color into ColorPickerHex, which VU_ColorPickerControl's constructor reads. App_Exit
 * disposes the settings manager, which writes the file.
 */
using System.Windows;

namespace Overlay2Chroma;

public partial class App : Application
{
    public static VU_XmlSettingsManager? Settings { get; private set; }
    public static string ColorPickerHex { get; set; } = "";

    private void App_Startup(object sender, StartupEventArgs e)
    {
        Settings = new VU_XmlSettingsManager();
        ColorPickerHex = Settings.Get("Color", "ColorPicker");
    }

    private void App_Exit(object sender, ExitEventArgs e)
    {
        Settings?.Dispose();
    }
}
