/*
 * Provides a small swatch that toggles a popup with RGB sliders, a hex text box and preset
 * swatches for picking a color. Every input path ends in UpdateUI, which paints the swatch, sets
 * SelectedColor and copies the color into the inputs that did not cause the change. A change of
 * SelectedColor raises the bubbling ColorChanged event. The hex text is also stored in
 * App.ColorPickerHex and written to the settings file once 300 ms pass without further edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Globalization;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Overlay2Chroma;

public partial class VU_ColorPickerControl : UserControl
{
    /// <summary>
    /// The default is Transparent, and WPF calls OnSelectedColorChanged only when the new value
    /// differs from the old one.
    /// </summary>
    public static readonly DependencyProperty SelectedColorProperty =
        DependencyProperty.Register("SelectedColor", typeof(Color), typeof(VU_ColorPickerControl),
        new PropertyMetadata(Colors.Transparent, OnSelectedColorChanged));

    public static readonly RoutedEvent ColorChangedEvent =
        EventManager.RegisterRoutedEvent("ColorChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<Color>), typeof(VU_ColorPickerControl));

    public event RoutedPropertyChangedEventHandler<Color> ColorChanged
    {
        add { AddHandler(ColorChangedEvent, value); }
        remove { RemoveHandler(ColorChangedEvent, value); }
    }

    private readonly DispatcherTimer _saveDebounceTimer;
    private bool _applyingHex;

    public Color SelectedColor
    {
        get => (Color)GetValue(SelectedColorProperty);
        set => SetValue(SelectedColorProperty, value);
    }

    public VU_ColorPickerControl()
    {
        InitializeComponent();

        // Each hex edit restarts this timer, so a burst of typing ends in a single settings write
        // 300 ms after the last keystroke.
        _saveDebounceTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(300)
        };

        _saveDebounceTimer.Tick += (_, _) =>
        {
            _saveDebounceTimer.Stop();
            if (!string.IsNullOrEmpty(App.ColorPickerHex))
                App.Settings?.Set("Color", "ColorPicker", App.ColorPickerHex, autoSave: true);
        };
        // Assigning TxtHex.Text raises OnHexChanged, which already applies the color and starts
        // the save timer before UpdateUI runs here.
        if (!string.IsNullOrEmpty(App.ColorPickerHex))
        {
            TxtHex.Text = App.ColorPickerHex;
            try
            {
                if (ColorConverter.ConvertFromString(App.ColorPickerHex) is Color col)
                    UpdateUI(col, false, false);
            }
            catch { }
        }
        else
            UpdateUI(SelectedColor); // Header-Farbe beim Start setzen
    }

    private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is VU_ColorPickerControl control && e.NewValue is Color newColor && e.OldValue is Color oldColor)
        {
            // The nested UpdateUI uses the default flags, so a change from the sliders or a preset
            // rewrites the sliders and the hex box too; while a hex edit is applied it does nothing.
            control.UpdateUI(newColor);
            control.RaiseColorChanged(oldColor, newColor);
        }
    }

    private void RaiseColorChanged(Color oldColor, Color newColor)
    {
        var args = new RoutedPropertyChangedEventArgs<Color>(oldColor, newColor, ColorChangedEvent);
        RaiseEvent(args);
    }


    private void OnSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // The cast truncates the slider values, so 127.8 becomes 127; the 0 to 255 range keeps
        // every value inside a byte.
        var color = Color.FromRgb((byte)SliderR.Value, (byte)SliderG.Value, (byte)SliderB.Value);
        UpdateUI(color, fromSliders: true);
    }


    private void OnHexChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Partial or invalid text, such as "#00FF0", makes ConvertFromString throw; the catch
            // keeps the last valid color while the user types.
            if (ColorConverter.ConvertFromString(TxtHex.Text) is Color color)
                UpdateUI(color, fromHex: true);
        }
        catch { }

        // The raw text is stored even when it does not parse, and that text is what the timer
        // saves.
        App.ColorPickerHex = TxtHex.Text;
        _saveDebounceTimer.Stop();
        _saveDebounceTimer.Start();
    }


    // Preset Click
    private void PresetColorClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is Border border && border.Background is SolidColorBrush brush)
            UpdateUI(brush.Color);
    }

    // Zentrale UI-Aktualisierung
    private void UpdateUI(Color color, bool fromSliders = false, bool fromHex = false)
    {
        // While a hex edit is applied, the nested calls raised by the assignments below would
        // rewrite the text being typed, so they return at once.
        if (_applyingHex) return;
        _applyingHex = fromHex;
        Preview.Background = new SolidColorBrush(color);
        SelectedColor = color;
        if (!fromSliders)
        {           
            // Each assignment raises ValueChanged and so re-enters through OnSliderChanged.
            SliderR.Value = color.R;
            SliderG.Value = color.G;
            SliderB.Value = color.B;
        }
        if (!fromHex)
        {
            // Only R, G and B are written, so any alpha is dropped: Transparent (#00FFFFFF)
            // appears as "#FFFFFF".
            TxtHex.Text = $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
        LblR.Text = color.R.ToString(CultureInfo.InvariantCulture);
        LblG.Text = color.G.ToString(CultureInfo.InvariantCulture);
        LblB.Text = color.B.ToString(CultureInfo.InvariantCulture);
        _applyingHex = false;
    }

    private void Preview_MouseDown(object sender, MouseButtonEventArgs e)
    {
        PickerPopup.IsOpen = !PickerPopup.IsOpen;
    }
    private void PickerPopup_Opened(object sender, EventArgs e)
    {
        if (PickerPopup.Child is FrameworkElement popupContent)
        {
            // The shared storyboard is pointed at the popup's child each time, fading its Opacity
            // from 0 to 1 over 0.15 s.
            var storyboard = (Storyboard)FindResource("PopupOpenAnimation");
            Storyboard.SetTarget(storyboard, popupContent);
            storyboard.Begin();
        }
    }
    private void PickerPopup_Closed(object sender, EventArgs e)
    {
        if (PickerPopup.Child is FrameworkElement popupContent)
        {
            var storyboard = (Storyboard)FindResource("PopupCloseAnimation");
            Storyboard.SetTarget(storyboard, popupContent);
            storyboard.Begin();
        }
    }
    private void Preview_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // StaysOpen is false, so a click outside the popup also closes it.
        PickerPopup.IsOpen = !PickerPopup.IsOpen;
    }
}
