/*
 * Shows a page that only loads its XAML layout and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Wizard;
using System.Windows.Threading;

namespace Wizard.Pages.Views
{
    public partial class Saving : Page
    {
        public Saving()
        {
            InitializeComponent();
        }
    }
}
