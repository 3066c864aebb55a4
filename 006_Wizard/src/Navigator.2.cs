/*
 * Switches the main frame's page when one of the main window's navigation labels is chosen. The
 * chosen label is highlighted and the previous one is set back to plain. The label's Name is
 * looked up in a fixed map. A PageType value is turned into a new page by the factory, and any
 * other value is navigated to as is. The outgoing wizard page is saved before it is replaced.
 * LoadDataForPageFactory must run before any label mapped to a PageType is chosen.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace Wizard
{
    internal class Navigator
    {
        //Dictionary to map labels to PageTypes and Custom Pages
        private readonly Dictionary<string, object> navigationDictionary;
        private readonly Frame mainFrame;

        /// <summary>
        /// This stays null until LoadDataForPageFactory runs.
        /// </summary>
        WizardPageFactory factory;

        public Navigator(MainWindow mainWindow)
        {
            mainFrame = mainWindow.FrameMain;

            // This is a detached placeholder, so the first Navigate has a label to unselect.
            PreviousSelection = new Label();

            UpdatePage = new Pages.Views.Update();

            // The keys are label Name values, so each label needs a distinct name, because a
            // repeated key makes this initializer throw ArgumentException.
            navigationDictionary = new Dictionary<string, object>
            {
                { mainWindow.LabelInputDefinitions.Name, PageType.InputDefinitions },
                { mainWindow.LabelOutputDefinitions.Name, PageType.OutputDefinitions },
                { mainWindow.LabelAxisConfig.Name, PageType.AxisConfig },
                { mainWindow.LabelAxisHoming.Name, PageType.AxisHoming },
                { mainWindow.LabelAuxKeys.Name, PageType.AuxKeys },
                { mainWindow.LabelMPG.Name, PageType.WirelessMPG },
                { mainWindow.LabelAdvAxisConfig.Name, PageType.AdvAxisConfig },
                { mainWindow.LabelSpindleSetup.Name, PageType.SpindleSetup },
                { mainWindow.LabelProbeSetup.Name, PageType.Probing },
                { mainWindow.LabelToolTouchOff.Name, PageType.ToolTouchOff },
                { mainWindow.LabelTorchTouchOff.Name, PageType.TorchTouchOff },
                { mainWindow.LabelTorchPreferences.Name, PageType.TorchPreferences },
                { mainWindow.LabelControlPeriph.Name, PageType.InputDevices },
                { mainWindow.LabelDB25SigMap.Name, PageType.DB25Signal },
                { mainWindow.LabelATCConfig.Name, PageType.AtcConfig },
                { mainWindow.LabelAxesPairing.Name, PageType.AxesPairing },
                { mainWindow.LabelCNCControlPreferences.Name, PageType.CncControlPreferences },
                { mainWindow.LabelVCPConfig.Name, PageType.VCPConfig },
                { mainWindow.LabelLubePump.Name, PageType.LubePump },
                { mainWindow.LabelWizardPreferences.Name, PageType.WizardSettings },
                { mainWindow.LabelDriveType.Name, PageType.DriveType },
                { mainWindow.LabelRigidTapping.Name, PageType.RigidTapping },
                { mainWindow.LabelPWMSetup.Name, PageType.PWMSetup }
            };
        }

        public Label PreviousSelection { get; set; }
        public Pages.Views.Update UpdatePage { get; set; }

        public void LoadDataForPageFactory(Data data)
        {
            factory = new WizardPageFactory(data);
        }

        public void Navigate(Label selection)
        {
            SelectLabel(selection);

            if (PreviousSelection == null)
            {
                PreviousSelection = selection;
            }

            if (selection != PreviousSelection)
            {
                UnselectLabel(PreviousSelection);
            }

            PreviousSelection = selection;

            // A label missing from the map still gets highlighted, but the page stays the same.
            if (navigationDictionary.TryGetValue(selection.Name, out object value))
            {
                // The outgoing page is saved first, because the factory builds a new page on every
                // visit and the old instance is dropped.
                SaveCurrentPage();

                if (value is PageType dictionaryPageType)
                {
                    IWizardPage page = factory.CreatePage(dictionaryPageType);
                    mainFrame.Navigate(page);
                }
                else
                {
                    mainFrame.Navigate(value);
                }

                // Removes the newest back-stack entry so the frame's journal does not build up old
                // pages.
                mainFrame.RemoveBackEntry();
            }
        }

        public void SaveCurrentPage()
        {
            // Only IWizardPage content has a Save, so any other content is left alone.
            if (mainFrame.Content is IWizardPage wizardPage)
            {
                wizardPage.Save();
            }
        }

        private void SelectLabel(Label label)
        {
            label.Background = Brushes.Black;
            label.Foreground = Brushes.White;
        }

        private void UnselectLabel(Label label)
        {
            label.Background = Brushes.White;
            label.Foreground = Brushes.Black;
        }
    }
}
