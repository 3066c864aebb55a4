/*
 * Builds a modal box with one button for each label, in the given order. Every button's click
 * records its result and closes the window. If the window is closed any other way, Result keeps
 * its starting value of None.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CentroidMessageBox
{
    /// <summary>
    /// A modal box with the caller's own button labels. After ShowDialog, Result tells which
    /// button closed it.
    /// </summary>
    public partial class MessageBox : Window
    {
        public Enums.MessageBoxResult Result { get; private set; } = Enums.MessageBoxResult.None;

        public MessageBox(string text, string caption, string[] buttons, Enums.MessageBoxImage image)
        {
            InitializeComponent();
            Title = caption;
            MessageText.Text = text;
            ImageText.Text = image == Enums.MessageBoxImage.Warning ? "\u26A0" : "?";
            for (int i = 0; i < buttons.Length; i++)
            {
                // Only the first four labels get distinct results, Button1 to Button4. With six
                // labels, the fifth and sixth both give Other and cannot be told apart.
                var result = i < 4 ? Enums.MessageBoxResult.Button1 + i : Enums.MessageBoxResult.Other;
                var button = new Button { Content = buttons[i], Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(10, 3, 10, 3) };
                button.Click += (sender, e) => { Result = result; Close(); };
                ButtonPanel.Children.Add(button);
            }
        }

        public void SetBackgroundColor(string color)
        {
            // The colour is given as hex digits without the '#', for example "FF2020". Text that
            // the converter cannot read as a colour makes it throw.
            Background = (Brush)new BrushConverter().ConvertFromString("#" + color);
        }

        public void SetForegroundColor(string color)
        {
            Foreground = (Brush)new BrushConverter().ConvertFromString("#" + color);
        }
    }
}
