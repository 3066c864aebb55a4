/*
 * Code-behind for the line-line intersection menu: once loaded it focuses Line1X1Screen, and its
 * Clear button asks the bound view model to clear all entries.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class IntersectionLineLineMenuView : UserControl
    {
        public IntersectionLineLineMenuView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                Line1X1Screen.Focus();
                Keyboard.Focus(Line1X1Screen);
            };
        }

        /// <summary>
        /// The as-cast yields null when DataContext is unset or another type, so the click then
        /// does nothing.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as IntersectionLineLineMenuViewModel)?.ClearAll();
        }
    }
}
