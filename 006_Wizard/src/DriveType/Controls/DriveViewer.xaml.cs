/*
 * Read-only summary panel that redraws itself whenever its DataContext changes. A Drive shows
 * connection, step rate, fault delay and per-axis settings, while an IOPreset shows only input and
 * output assignments. Either one can add a list of schematic hyperlinks. Board flags on
 * MainWindow.mainWindow change what is shown. Hickory hides step-rate and signal details and
 * relabels steps per rev. Acorn lists only axes 1–4. The I/O lists are cut off at a board-specific
 * highest number.
 */
using Wizard.Plc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

namespace Wizard.DriveType.Controls
{
    /// <summary>
    /// Interaction logic for DriveViewer.xaml
    /// </summary>
    public partial class DriveViewer : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Highest I/O number listed: 8 by default, 16 on Acorn Six and 32 on Hickory (see
        /// UpdateViewCollectionWith).
        /// </summary>
        private const int LastIONumToShow = 8;
        private const int ACORNSIXLastIONumToShow = 16;
        private const int HICKORYLastIONumToShow = 32;


        public DriveViewer()
        {
            InitializeComponent();
            if (MainWindow.mainWindow.IsHickory)
            {
                // On Hickory the per-axis values are shown as encoder counts rather than steps.
                stepsPerRevLabel.Content = "Encoder Counts per Rev:";
            }
        }

        private bool showHeader = true;
        public bool ShowHeader
        {
            get { return showHeader; }
            // Collapsed, not Hidden, so the header gives up its layout space when turned off.
            set
            {
                showHeader = value;
                BorderHeader.Visibility = value
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                OnPropertyChanged("ShowHeader");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Exactly one branch runs, depending on whether the context is a Drive or an IOPreset. If
        /// it is neither, no visibility is changed and schematics stays empty, so only the
        /// schematic area is hidden.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Drive _drive = DataContext as Drive;
            IOPreset _ioPreset = DataContext as IOPreset;
            List<Drive.Schematic> schematics = new List<Drive.Schematic>();

            if (_drive != null)
            {
                connectionLabel.Visibility = Visibility.Visible;
                stepRateLabel.Visibility = Visibility.Visible;
                stepsPerRevLabel.Visibility = Visibility.Visible;
                LabelConnection.Visibility = Visibility.Visible;
                stepRateStackPanel.Visibility = Visibility.Visible;
                ItemsControlAxisStepsPerRev.Visibility = Visibility.Visible;
                signalGrid.Visibility = Visibility.Visible;
                inputsLabel.Visibility = Visibility.Hidden;
                outputsLabel.Visibility = Visibility.Hidden;
                ItemsControlInputs.Visibility = Visibility.Hidden;
                ItemsControlOutputs.Visibility = Visibility.Hidden;

                // Overrides the Visible settings just above, so the order of these two blocks
                // matters.
                if (MainWindow.mainWindow.IsHickory)
                {
                    stepRateLabel.Visibility = Visibility.Hidden;
                    stepRateStackPanel.Visibility = Visibility.Hidden;
                    signalGrid.Visibility = Visibility.Hidden;
                }

                UpdateTitleLabel(_drive);
                UpdateConnectionLabel(_drive);
                UpdateStepRateLabel(_drive);
                UpdateDriveFaultDelayLabel(_drive);
                // Every list is cleared before refilling, so switching DataContext never leaves
                // entries from the previous item.
                ItemsControlAxisStepsPerRev.Items.Clear();
                ItemsControlInputs.Items.Clear();
                ItemsControlOutputs.Items.Clear();
                ItemsControlStepInversion.Items.Clear();
                ItemsControlDirectionInversion.Items.Clear();
                ItemsControlEnableInversion.Items.Clear();

                foreach (var axis in _drive.Axes)
                {
                    // only display the first four axes on Acorn
                    if (!(MainWindow.mainWindow.IsAcorn && axis.Number > 4))
                    {
                        // N0 formats with group separators and no decimals in the current culture,
                        // e.g. 51200 becomes "51,200" in en-US.
                        ItemsControlAxisStepsPerRev.Items.Add("Axis " + axis.Number + " = " + axis.StepsPerRev.ToString("N0"));
                        ItemsControlStepInversion.Items.Add("Axis " + axis.Number + " = " + axis.StepSignalInverted.ToString());
                        ItemsControlDirectionInversion.Items.Add("Axis " + axis.Number + " = " + axis.DirectionSignalInverted.ToString());
                        ItemsControlEnableInversion.Items.Add("Axis " + axis.Number + " = " + axis.EnableSignalInverted.ToString());
                    }
                }

                schematics = _drive.Schematics;
            }
            else if (_ioPreset != null)
            {
                connectionLabel.Visibility = Visibility.Hidden;
                stepRateLabel.Visibility = Visibility.Hidden;
                stepsPerRevLabel.Visibility = Visibility.Hidden;
                LabelConnection.Visibility = Visibility.Hidden;
                stepRateStackPanel.Visibility = Visibility.Hidden;
                ItemsControlAxisStepsPerRev.Visibility = Visibility.Hidden;
                signalGrid.Visibility = Visibility.Hidden;
                inputsLabel.Visibility = Visibility.Visible;
                outputsLabel.Visibility = Visibility.Visible;
                ItemsControlInputs.Visibility = Visibility.Visible;
                ItemsControlOutputs.Visibility = Visibility.Visible;
                UpdateViewCollectionWith(ItemsControlInputs, _ioPreset.Inputs);
                UpdateViewCollectionWith(ItemsControlOutputs, _ioPreset.Outputs);

                schematics = _ioPreset.Schematics;
            }

            UpdateSchematics(schematics);
        }

        /// <summary>
        /// A null or empty list hides the label and the panel. Otherwise the panel is cleared and
        /// rebuilt with one 16 pt TextBlock per schematic, each holding a hyperlink to that
        /// schematic's Link.
        /// </summary>
        private void UpdateSchematics(List<Drive.Schematic> schematics)
        {
            if (schematics == null || schematics.Count == 0)
            {
                SchematicsSP.Visibility = Visibility.Hidden;
                schematicLabel.Visibility = Visibility.Hidden;
            }
            else
            {
                SchematicsSP.Visibility = Visibility.Visible;
                schematicLabel.Visibility = Visibility.Visible;
                SchematicsSP.Children.Clear();
                for (int i = 0; i < schematics.Count; ++i)
                {
                    Hyperlink link = new Hyperlink();
                    // The Uri(string) constructor needs an absolute URI string, so Link must be a
                    // full address.
                    link.NavigateUri = new Uri(schematics[i].Link);
                    link.Inlines.Add(schematics[i].Text);
                    link.RequestNavigate += HyperlinkRequestsNavigation;
                    TextBlock block = new TextBlock();
                    block.FontSize = 16;
                    block.Inlines.Add(link);
                    SchematicsSP.Children.Add(block);
                }
            }
        }

        private void HyperlinkRequestsNavigation(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link with the OS default handler and marks the event handled so WPF does
            // not navigate itself.
            Process.Start(e.Uri.ToString());
            e.Handled = true;
        }

        private void UpdateTitleLabel(Drive drive)
        {
            LabelTitle.Content = "\"" + drive.Name + "\" "
                                        + Wizard.Resources.Strings.PageText.DriveSettings;
        }

        private void UpdateConnectionLabel(Drive drive)
        {
            var txt = "";
            // Any header type without a case here leaves the label empty.
            switch (drive.HeaderType)
            {
                case Header.ScrewTerminal:
                    txt = "Screw Terminal";
                    break;
                case Header.DB25Port:
                    txt = "DB25 Connector";
                    break;
                case Header.EtherCAT:
                    txt = "EtherCAT";
                    break;
            }
            LabelConnection.Content = txt;
        }

        private void UpdateDriveFaultDelayLabel(Drive drive)
        {
            LabelDriveFaultDelay.Content = drive.DriveFaultDelay.ToString("N0");
        }

        private void UpdateStepRateLabel(Drive drive)
        {
            LabelStepRate.Content = drive.StepRate.ToString("N0");
        }

        /// <summary>
        /// Lists definitions by ascending IONumber as "number = function name". Hickory is tested
        /// before Acorn Six, so each board gets one cutoff. For example, IONumber 12 is listed on
        /// Acorn Six (≤ 16) and Hickory (≤ 32) but dropped on other boards (&gt; 8).
        /// </summary>
        private void UpdateViewCollectionWith(ItemsControl collection, List<Definition> definitions)
        {
            collection.Items.Clear();

            foreach (Definition definition in definitions.OrderBy(x => x.IONumber).ToList())
            {
                if (MainWindow.mainWindow.IsHickory)
                {
                    if (definition.IONumber <= HICKORYLastIONumToShow)
                    {
                        collection.Items.Add(definition.IONumber.ToString() + " = " + definition.Function.DisplayName);
                    }
                }
                else if (MainWindow.mainWindow.IsAcornSix)
                {
                    if (definition.IONumber <= ACORNSIXLastIONumToShow)
                    {
                        collection.Items.Add(definition.IONumber.ToString() + " = " + definition.Function.DisplayName);
                    }
                }
                else if (definition.IONumber <= LastIONumToShow)
                {
                    collection.Items.Add(definition.IONumber.ToString() + " = " + definition.Function.DisplayName);
                }
            }
        }
    }
}
