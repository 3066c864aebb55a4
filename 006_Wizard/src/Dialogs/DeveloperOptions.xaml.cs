/*
 * Shows developer pages in FrameMain: each list box selection is passed as a ListBoxItem to a
 * Developer.Navigator bound to that frame.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Dialogs
{
    public partial class DeveloperOptions : Window
    {
        private Developer.Navigator navigator;

        public DeveloperOptions()
        {
            InitializeComponent();
            // Created after InitializeComponent because FrameMain exists only once the XAML has
            // loaded.
            navigator = new Developer.Navigator(FrameMain);
        }

        /// <summary>
        /// When the listbox selection changes
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get the selected item
            object item = (sender as ListBox).SelectedItem;
            navigator.Navigate(item as ListBoxItem);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
