/*
 * Shows a drive's settings read-only. When the control's DataContext becomes a Drive, the change
 * handler rewrites the title, connection, step-rate and fault-delay labels, then clears and
 * refills the per-axis lists and the input and output lists. Any other DataContext leaves the
 * display as it was. ShowHeader separately toggles the header border and raises PropertyChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Resources.Strings;
using Wizard.Plc;
using System.ComponentModel;

namespace Wizard.DriveType.Controls
{
    public partial class DriveViewer : UserControl
    {
        /// <summary>
        /// Inputs and outputs with an IONumber above this are left out of the lists; number 8
        /// itself is still shown.
        /// </summary>
        private const int LastIONumToShow = 8;

        public event PropertyChangedEventHandler PropertyChanged;

        public DriveViewer()
        {
            this.InitializeComponent();
        }

        private bool showHeader = true;
        public bool ShowHeader
        {
            get { return showHeader; }
            set {
                showHeader = value;
                // Collapsed rather than Hidden, so the header gives up its layout space.
                BorderHeader.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("ShowHeader");
            }
        }
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-Drive DataContext fails this test, so the earlier content stays on
            // screen.
            if (DataContext is Drive drive)
            {
                this.UpdateTitleLabel(drive);
                this.UpdateConnectionLabel(drive);
                this.UpdateStepRateLabel(drive);
                this.UpdateDriveFaultDelayLabel(drive);

                // Clearing first keeps items from piling up when the DataContext changes more than
                // once. The input and output lists are cleared again inside
                // UpdateViewCollectionWith.
                ItemsControlAxisStepsPerRev.Items.Clear();
                ItemsControlInputs.Items.Clear();
                ItemsControlOutputs.Items.Clear();
                ItemsControlStepInversion.Items.Clear();
                ItemsControlDirectionInversion.Items.Clear();
                ItemsControlEnableInversion.Items.Clear();

                foreach (Drive.Axis axis in drive.Axes)
                {
                    // "N0" adds group separators and drops decimals, e.g. 12800 shows as "12,800"
                    // under an English culture.
                    ItemsControlAxisStepsPerRev.Items.Add("Axis " + axis.Number + " = " + axis.StepsPerRev.ToString("N0"));
                    // The boolean flags print as "True" or "False".
                    ItemsControlStepInversion.Items.Add("Axis " + axis.Number + " = " + axis.StepSignalInverted);
                    ItemsControlDirectionInversion.Items.Add("Axis " + axis.Number + " = " + axis.DirectionSignalInverted);
                    ItemsControlEnableInversion.Items.Add("Axis " + axis.Number + " = " + axis.EnableSignalInverted);
                }
                UpdateViewCollectionWith(ItemsControlInputs, drive.Inputs);
                UpdateViewCollectionWith(ItemsControlOutputs, drive.Outputs);
            }
        }

        private void UpdateTitleLabel(Drive drive)
        {
            LabelTitle.Content = "\"" + drive.Name + "\" " + PageText.DriveSettings;
        }
        private void UpdateConnectionLabel(Drive drive)
        {
            string connection;
            switch (drive.HeaderType)
            {
                case Header.ScrewTerminal:
                    connection = "Screw Terminal";
                    break;
                case Header.DB25Port:
                    connection = "DB25 Connector";
                    break;
                default:
                    // Any other header value leaves the label empty.
                    connection = string.Empty;
                    break;
            }
            LabelConnection.Content = connection;
        }
        private void UpdateDriveFaultDelayLabel(Drive drive)
        {
            LabelDriveFaultDelay.Content = drive.DriveFaultDelay.ToString("N0");
        }
        private void UpdateStepRateLabel(Drive drive)
        {
            LabelStepRate.Content = drive.StepRate.ToString("N0");
        }
        private void UpdateViewCollectionWith(ItemsControl collection, List<Definition> definitions)
        {
            collection.Items.Clear();
            // This builds a sorted copy, so the drive's own list keeps its order. Sorting comes
            // before the filter, so IONumbers 3, 10 and 1 show as 1 then 3.
            List<Definition> reorderedDefinitions = definitions.OrderBy(x => x.IONumber).ToList();
            foreach (Definition d in reorderedDefinitions)
            {
                if (d.IONumber > LastIONumToShow)
                {
                    continue;
                }
                collection.Items.Add(d.IONumber + " = " + d.Function.DisplayName);
            }
        }
    }
}
