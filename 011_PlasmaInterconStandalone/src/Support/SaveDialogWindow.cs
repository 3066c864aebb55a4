/*
 * Builds the save prompt in code from the main view model's file name and colours, with one button
 * for each of the three choices. A click stores that choice's enum name in Selection and closes
 * the window, so the caller reads Selection after the window has closed. The three buttons sit in
 * one right-aligned row.
 */
using System.Windows;
using System.Windows.Controls;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.SaveDialog
{
    // Asks whether to save the changed program: Selection is "Save", "DontSave" or "Cancel"
    // (closing the window counts as Cancel).
    public class SaveDialogWindow : Window
    {
        /// <summary>
        /// Set before any click; only a button overwrites it, just before it closes the window.
        /// </summary>
        public string Selection { get; private set; } = Constants.SaveDiaButtonSelection.Cancel.ToString();

        public SaveDialogWindow(ref MainViewModel context, int buttons)
        {
            Title = "Save";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            Background = context.centroidBlueColor;
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = "Save changes to " + context.FileName + "?", Foreground = context.centroidWhiteColor, Margin = new Thickness(0, 0, 0, 12) });
            var row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (Constants.SaveDiaButtonSelection choice in new[] { Constants.SaveDiaButtonSelection.Save, Constants.SaveDiaButtonSelection.DontSave, Constants.SaveDiaButtonSelection.Cancel })
            {
                // Only DontSave gets a separate label; Selection still receives the enum name, not
                // the label text.
                var b = new Button { Content = choice == Constants.SaveDiaButtonSelection.DontSave ? "Don't Save" : choice.ToString(), Width = 90, Margin = new Thickness(4, 0, 0, 0) };
                // Each handler captures its own loop's choice, because a foreach variable is a
                // fresh one on each pass.
                b.Click += (s, e) => { Selection = choice.ToString(); Close(); };
                row.Children.Add(b);
            }
            panel.Children.Add(row);
            Content = panel;
        }
    }
}
