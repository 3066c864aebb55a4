/*
 * Drives page switching in the main frame from the menu labels of the main window. A dictionary
 * built once in the constructor maps each label's Name to the page type to create and a title
 * group. Navigate(Label) highlights the chosen label, clears the previous one, saves the page
 * being left, builds the new page through WizardPageFactory and shows it in the frame.
 * Navigate(PageType) finds a label for a page type and reuses that path. LoadDataForPageFactory
 * must run before any navigation to a mapped label, since the factory is created only there.
 */
using Wizard.Pages.Views;
using System.Collections.Generic;
using Wizard.Utility;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Svg2Xaml;
using System;
using System.Windows.Controls.Primitives;

namespace Wizard
{
    class Navigator
    {
        /// <summary>
        /// The map is keyed by label Name, so two labels with the same Name would make the
        /// initializer throw ArgumentException. Both the visible menu labels and the hidden group
        /// below are included.
        /// </summary>
        public readonly Dictionary<string, (PageType page, TitleLabels title)> navigationDictionary;
        readonly Frame mainFrame;
        WizardPageFactory factory;

        /// <summary>
        /// Starts as a detached Label, so the first Navigate unselects it harmlessly; a null value
        /// is also handled in Navigate.
        /// </summary>
        public Label PreviousSelection { get; set; }
        public Update UpdatePage { get; set; }

        public Navigator(MainWindow mainWindow)
        {
            this.mainFrame = mainWindow.FrameMain;
            PreviousSelection = new Label();
            UpdatePage = new Update();

            this.navigationDictionary = new Dictionary<string, (PageType page, TitleLabels title)>
            {
                // Primary System Setup
                { mainWindow.LabelInputDefinitions.Name, (PageType.InputDefinitions, TitleLabels.PrimarySystem) },
                { mainWindow.LabelOutputDefinitions.Name, (PageType.OutputDefinitions, TitleLabels.PrimarySystem) },
                // Axis
                { mainWindow.LabelAxisConfig.Name, (PageType.AxisConfig, TitleLabels.Axis) },
                { mainWindow.LabelAxisHoming.Name, (PageType.AxisHoming, TitleLabels.Axis) },
                // Preferences
                { mainWindow.LabelAuxKeys.Name, (PageType.AuxKeys, TitleLabels.Preferences) },
                { mainWindow.LabelMPG.Name, (PageType.WirelessMPG, TitleLabels.ControlPeripheral) },
                { mainWindow.LabelAdvAxisConfig.Name, (PageType.AdvAxisConfig, TitleLabels.Axis) },
                { mainWindow.LabelSpindleSetup.Name, (PageType.SpindleSetup, TitleLabels.Spindle) },
                // Touch Devices
                { mainWindow.LabelProbeSetup.Name, (PageType.Probing, TitleLabels.TouchDevices) },
                { mainWindow.LabelToolTouchOff.Name, (PageType.ToolTouchOff, TitleLabels.TouchDevices) },
                { mainWindow.LabelTorchTouchOff.Name, (PageType.TorchTouchOff, TitleLabels.TouchDevices) },
                { mainWindow.LabelTorchPreferences.Name, (PageType.TorchPreferences, TitleLabels.TouchDevices) },
                // Control Peripheral
                { mainWindow.LabelControlPeriph.Name, (PageType.InputDevices, TitleLabels.ControlPeripheral) },
                // DB25
                { mainWindow.LabelDB25SigMap.Name, (PageType.DB25Signal, TitleLabels.DB25) },
                // Preferences
                { mainWindow.LabelCNCControlPreferences.Name, (PageType.CncControlPreferences, TitleLabels.Preferences) },
                // VCP
                { mainWindow.LabelVCPConfig.Name, (PageType.VCPConfig, TitleLabels.Preferences) },
                // Lube Pump
                { mainWindow.LabelLubePump.Name, (PageType.LubePump, TitleLabels.Preferences) },
                // Wizard Settings
                { mainWindow.LabelWizardPreferences.Name, (PageType.WizardSettings, TitleLabels.Preferences) },

            // Hidden
                // Drive Type
                { mainWindow.LabelDriveType.Name, (PageType.DriveType, TitleLabels.PrimarySystem) },
                { mainWindow.LabelRigidTapping.Name, (PageType.RigidTapping, TitleLabels.Spindle) },
                { mainWindow.LabelPWMSetup.Name, (PageType.PWMSetup, TitleLabels.Spindle) },
                { mainWindow.LabelCAxis.Name, (PageType.CAxisConfig, TitleLabels.Spindle) },
                { mainWindow.LabelHardwiredMPG.Name, (PageType.HardwiredMPG, TitleLabels.ControlPeripheral) },
                { mainWindow.LabelSecondSpindleSetup.Name, (PageType.SecondSpindleSetup, TitleLabels.Spindle) },
                { mainWindow.LabelATCSetup.Name, (PageType.ATCSetup, TitleLabels.ATC) },
                { mainWindow.LabelScaleInput.Name, (PageType.ScaleInput, TitleLabels.ControlPeripheral) },
                { mainWindow.LabelScribeSetup.Name, (PageType.Scribe, TitleLabels.TouchDevices) },
                { mainWindow.LabelIOPresets.Name, (PageType.IOPresets, TitleLabels.HiddenAndSecret) },
                { mainWindow.LabelRotary.Name, (PageType.Rotary, TitleLabels.Axis) },
                { mainWindow.LabelTouchPlate.Name, (PageType.TouchPlate, TitleLabels.TouchDevices) },
                { mainWindow.LabelOperatorControlPanel.Name, (PageType.OperatorControlPanel, TitleLabels.ControlPeripheral) },
                { mainWindow.LabelLaserHeightControl.Name, (PageType.LaserHeightControl, TitleLabels.Spindle) },
                { mainWindow.LabelOutputPreferences.Name, (PageType.OutputPreferences, TitleLabels.Preferences) },
                { mainWindow.LabelToolOffsetMeasurement.Name, (PageType.ToolOffsetMeasurement, TitleLabels.Spindle) },
                { mainWindow.LabelLaserSetup.Name, (PageType.LaserSetup, TitleLabels.Spindle) },
            };
        }

        /// <summary>
        /// Replaces the factory, so pages created afterwards use the given data; until this is
        /// called the factory field is null.
        /// </summary>
        public void LoadDataForPageFactory(Data data)
        {
            this.factory = new WizardPageFactory(data);
        }

        /// <summary>
        /// Labels without a dictionary entry are still highlighted and tracked as the selection,
        /// but the frame keeps its current page.
        /// </summary>
        public void Navigate(Label selection)
        {
            SelectLabel(selection);
            if (PreviousSelection == null) { PreviousSelection = selection; }
            // The comparison is by reference, so choosing the already selected label leaves it
            // highlighted.
            if (selection != PreviousSelection) { UnselectLabel(PreviousSelection); }
            PreviousSelection = selection;

            if (this.navigationDictionary.TryGetValue(selection.Name, out var labelData))
            {
                // The page is saved first, while the frame still holds the outgoing page, so its
                // edits are kept before the new page is shown.
                this.SaveCurrentPage();
                // Only the page type is used here; the title group is discarded.
                var (page, _) = labelData;
                IWizardPage pageInstance = this.factory.CreatePage(page);
                this.mainFrame.Navigate(pageInstance);

                // Removes the most recent entry from the frame's back navigation history after
                // each switch.
                mainFrame.RemoveBackEntry();
            }
        }

        /// <summary>
        /// Searches the dictionary for the first entry whose page matches and takes that entry's
        /// label name. The label is then looked up on the main window and, if found, goes through
        /// Navigate(Label) so that highlighting and saving behave the same.
        /// </summary>
        public void Navigate(PageType selection)
        {
            string key = "";
            foreach (var pair in this.navigationDictionary)
            {
                key = pair.Key;
                if (pair.Value.page == selection) { break; }
            }

            var label = MainWindow.mainWindow.GetLabelByName(key);
            if (label != null)
            {
                Navigate(label);
            }
        }

        /// <summary>
        /// Does nothing when the frame holds something other than an IWizardPage, such as before
        /// the first navigation.
        /// </summary>
        public void SaveCurrentPage()
        {
            if (this.mainFrame.Content is IWizardPage)
            {
                (this.mainFrame.Content as IWizardPage).Save();
            }
        }

        /// <summary>
        /// Uses the same guard as SaveCurrentPage and asks the page on display to refresh itself
        /// without leaving it.
        /// </summary>
        public void RefreshCurrentPage()
        {
            if (this.mainFrame.Content is IWizardPage)
            {
                (this.mainFrame.Content as IWizardPage).Refresh();
            }
        }
        /// <summary>
        /// A selected label is drawn black with white text; UnselectLabel restores white with black
        /// text.
        /// </summary>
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
