/*
 * Lists the .xaml files found in a Pages folder two directories above the application base
 * directory. Their file names are shown in the Pages list, and each name is mapped to its full
 * path in a dictionary.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows;
using System;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for PageBuilder.xaml
    /// </summary>
    public partial class PageBuilder : Window
    {
        /// <summary>
        /// Keyed by bare file name. Keys are unique because all the files come from one directory.
        /// </summary>
        private Dictionary<string, string> files = new Dictionary<string, string>();
        public PageBuilder()
        {
            InitializeComponent();
            GetPages();
        }

        private void GetPages()
        {
            string executablePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\.."));
            List<string> paths = new List<string>(Directory.GetFiles(executablePath + "\\Pages\\", "*.xaml"));
            foreach (string fileName in paths)
            {
                files.Add(Path.GetFileName(fileName), fileName);
            }

            Pages.ItemsSource = files.Keys;
        }
    }
}
