using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CNC12ColorPicker
{
    /// <summary>
    /// Picks a colour with red, green and blue sliders or a typed hex code. OK and Cancel close the
    /// ColorDialog that hosts it.
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        private Color selectedColor = Colors.Black;
        private bool updating;

        public ColorPicker()
        {
            InitializeComponent();
            Show();
        }

        public Color SelectedColor
        {
            get => selectedColor;
            set
            {
                selectedColor = value;
                Show();
            }
        }

        private void Show()
        {
            updating = true;
            red.Value = selectedColor.R;
            green.Value = selectedColor.G;
            blue.Value = selectedColor.B;
            hexTextBox.Text = selectedColor.ToString().Substring(3);
            preview.Background = new SolidColorBrush(selectedColor);
            updating = false;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!updating && hexTextBox != null)
                SelectedColor = Color.FromArgb(selectedColor.A, (byte)red.Value, (byte)green.Value, (byte)blue.Value);
        }

        private void HexTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectedColor = (Color)ColorConverter.ConvertFromString("#" + hexTextBox.Text);
            }
            catch (FormatException)
            {
                Show();
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            HexTextBox_LostFocus(sender, e);
            global::ColorPicker.ColorDialog.colorDialog.btnOk_Click(sender, e);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            global::ColorPicker.ColorDialog.colorDialog.btnCancel_Click(sender, e);
        }
    }
}
