/*
 * A WPF window around a color picker: callers may seed it with a hex code and a screen position,
 * then read DialogResult, which OK or Return sets true and Cancel false before closing.
 */
using System;
using System.Windows;

namespace ColorPicker
{
    public partial class ColorDialog : Window
    {
        /// <summary>
        /// Refers to the most recently constructed dialog; each constructor run overwrites it.
        /// </summary>
        internal static ColorDialog colorDialog;

        public ColorDialog()
        {
            InitializeComponent();
            colorDialog = this;
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent creates colorPicker
        /// before the hex code is applied.
        /// </summary>
        public ColorDialog(string hexcode) : this()
        {
            SetStartingHexcode(hexcode);
        }

        /// <summary>
        /// Six digits (RRGGBB) or eight (AARRGGBB), without '#'.
        /// </summary>
        public void SetStartingHexcode(string hexcode)
        {
            // Prefixing '#' lets ColorConverter parse, say, "FF0000" as opaque red; an unparsable
            // code is not caught here.
            colorPicker.SelectedColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#" + hexcode);
        }

        public void SetStartingPosition(double left, double top)
        {
            // Without Manual, the startup location setting would override Left and Top.
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = left;
            Top = top;
        }

        void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                btnOk_Click(sender, e);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        public void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        public void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Window_MouseCapture(object sender, RoutedEventArgs e)
        {
            // Selects the whole text of the text box the event came from, so typing replaces it.
            if (e.OriginalSource is System.Windows.Controls.TextBox textBox)
                textBox.SelectAll();
        }
    }
}
