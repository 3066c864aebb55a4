/*
 * Window whose content is entirely defined in XAML; the constructor only loads it.
 */
using System.Windows;

namespace Wizard.Dialogs
{
    public partial class SaveATCConfig : Window
    {
        

        public SaveATCConfig()
        {
            InitializeComponent();

        }

    }
}
