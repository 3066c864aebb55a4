/*
 * Lists the .xaml files in a Pages folder two directory levels above the application base folder.
 * The files are keyed by file name and the names are bound to the Pages list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Wizard.Dialogs
{
    public partial class PageBuilder : Window
    {
        private Dictionary<string, string> files = new Dictionary<string, string>();

        public PageBuilder()
        {
            InitializeComponent();
            GetPages();
        }

        private void GetPages()
        {
            // Going up two levels from the base directory locates the Pages folder outside the
            // output folder.
            string absolutePath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\.."));
            string pluginFolder = Path.Combine(absolutePath, "Pages");

            // Get a list of files found in the Pages folder for *.xaml
            var fileList = new List<string>(Directory.GetFiles(pluginFolder, "*.xaml"));

            // The key check skips any file name already stored, so a name appears only once in the
            // list.
            foreach (var file in fileList)
            {
                var filename = Path.GetFileName(file);

                // add to directory if not already added
                if (!files.ContainsKey(filename))
                    files.Add(filename, file);
            }

            // Only the bare file names are shown; the dictionary keeps the full path for each
            // name.
            Pages.ItemsSource = files.Keys;
        }
    }
}
