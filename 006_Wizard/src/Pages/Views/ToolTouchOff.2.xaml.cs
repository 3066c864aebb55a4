/*
 * Code-behind for the wizard page that edits tool touch-off settings. Load copies the ToolTouchOff
 * data into the controls, then adjusts them. It hides rows by machine type, shows which PLC input
 * is used, and locks the input-type checkbox according to the touch-off type. Save writes the
 * controls back into the same data object. When no dedicated ToolTouchOffTriggered input is
 * assigned but ProbeTripped is, touch-off shares the probe input. In that case Load and Save take
 * the input type from the probing settings, and force the type to index 0 for a KP3 probe.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

using Wizard.Resources.Strings;
using Wizard.Utility;
using static Wizard.Utility.Validation.Number;

namespace Wizard.Pages.Views
{
    public partial class ToolTouchOff : Page, IWizardPage
    {
        /// <summary>
        /// The ToolTouchOff section of the data passed to Load; Save writes into it, so Load must
        /// run first.
        /// </summary>
        private Data.ToolTouchOffData data;

        /// <summary>
        /// Item order matters: the selected index is stored as ToolTouchOffType, and
        /// HandleToolTouchOffType tests for index 0 and index 4 of this array.
        /// </summary>
        private readonly string[] comboBoxToolTouchOffTypeItems = new string[] { "Mechanical", "Conductive", "TT-1", "TT-2", "TT-4" };

        public ToolTouchOff(Data data)
        {
            InitializeComponent();
            // Items are loaded before Load sets SelectedIndex; on an empty list that index could
            // not hold.
            LoadComboBoxItems();
            LoadToolTips();
            Checkiflathe();

            InitializeEvents();
            Load(data);
        }

        // If the machine is not a lathe, hide the lathe stylus illustration
        private void Checkiflathe()
        {
            // Lathe is inferred by excluding mill, router and plasma; Hidden keeps the elements'
            // layout space, unlike Collapsed.
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
            {
                Viewboxlathe.Visibility = Visibility.Hidden;
                LabelXStylusLathe.Visibility = Visibility.Hidden;
                LabelZsize.Visibility = Visibility.Hidden;
                LabelToolName.Visibility = Visibility.Hidden;
                LabelJog.Visibility = Visibility.Hidden;
                LabelGreenDis.Visibility = Visibility.Hidden;
                LabelBlueDis.Visibility = Visibility.Hidden;
                LabelRedDis.Visibility = Visibility.Hidden;
                LabelExample.Visibility = Visibility.Hidden;
            }
        }

        private void InitializeEvents()
        {
            TextBoxLatheXStylusSize.PreviewTextInput += ValidateTextBoxInputAsDouble;
        }

        public void Load(Data data)
        {
            this.data = data.ToolTouchOff;

            // Shared-probe case: no dedicated touch-off trigger input, but a probe-tripped input,
            // so touch-off follows the probe settings.
            if (!MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") &&
                MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped"))
            {
                // A KP3 probe pins the type to index 0 (Mechanical) and locks the combo box so it
                // cannot change.
                if (data.Probing.ProbeType == ProbeType.KP3)
                {
                    ComboBoxToolTouchOffType.SelectedIndex = 0;
                    ComboBoxToolTouchOffType.IsEnabled = false;
                }
                else
                {
                    ComboBoxToolTouchOffType.SelectedIndex = this.data.ToolTouchOffType;
                }

                // Input type here reflects the probe's input type, not the stored touch-off input
                // type.
                ComboBoxInputType.IsChecked = MainWindow.data.Probing.ProbeInputType == InputType.NormallyClosed;
            }
            else
            {
                ComboBoxToolTouchOffType.SelectedIndex = this.data.ToolTouchOffType;
                ComboBoxInputType.IsChecked = this.data.ToolTouchOffInputType == InputType.NormallyClosed;
            }

            ComboBoxSubToolTouchDev.IsChecked = this.data.SubtractTTDeviceHeight;
            ComboBoxToolTouchDevZRef.IsChecked = this.data.UseTTDeviceForZRef;
            TextBoxTTSafetyClearance.Text = this.data.TTSafetyClearance.ToString();
            TextBoxLatheXStylusSize.Text = this.data.XStylusSize.ToString();
            TextBoxLatheZStylusSize.Text = this.data.ZStylusSize.ToString();
            TextBoxTouchOffHeight.Text = this.data.ToolTouchOffHeight.ToString();
            ComboBoxTTInhibit.IsChecked = this.data.TTInhibit;

            // HandleToolTouchOffType runs last, so its enable and check choices for the input-type
            // checkbox override those made from the PLC inputs.
            HandleMachineType();
            HandleToolTouchOffPlcInput(data);
            HandleToolTouchOffType();
        }

        public bool Save()
        {
            if (!MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") &&
                MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped"))
            {
                // Mirrors Load: with a KP3 probe, type 0 is stored whatever the combo box shows.
                if (MainWindow.data.Probing.ProbeType == ProbeType.KP3)
                {
                    data.ToolTouchOffType = 0;
                }
                else
                {
                    data.ToolTouchOffType = ComboBoxToolTouchOffType.SelectedIndex;
                }

                // In the shared-probe case the checkbox is ignored and the probe's input type is
                // copied.
                data.ToolTouchOffInputType = MainWindow.data.Probing.ProbeInputType;
            }
            else
            {
                data.ToolTouchOffInputType = ComboBoxInputType.IsChecked == true ? InputType.NormallyClosed : InputType.NormallyOpen;
                data.ToolTouchOffType = ComboBoxToolTouchOffType.SelectedIndex;
            }

            data.SubtractTTDeviceHeight = (bool)ComboBoxSubToolTouchDev.IsChecked;
            data.UseTTDeviceForZRef = (bool)ComboBoxToolTouchDevZRef.IsChecked;
            // Empty or non-numeric text keeps the stored value.
            if (double.TryParse(TextBoxTTSafetyClearance.Text, out double ttSafetyClearance))
                data.TTSafetyClearance = ttSafetyClearance;
            if (double.TryParse(TextBoxLatheXStylusSize.Text, out double xStylusSize))
                data.XStylusSize = xStylusSize;
            if (double.TryParse(TextBoxLatheZStylusSize.Text, out double zStylusSize))
                data.ZStylusSize = zStylusSize;
            if (double.TryParse(TextBoxTouchOffHeight.Text, out double toolTouchOffHeight))
                data.ToolTouchOffHeight = toolTouchOffHeight;
            // Convert.ToBoolean turns a null IsChecked into false.
            data.TTInhibit = Convert.ToBoolean(ComboBoxTTInhibit.IsChecked);

            // No field is rejected, so this page always reports success.
            return true;
        }

        private void ComboBoxToolTouchOffType_DropDownClosed(object sender, EventArgs e)
        {
            HandleToolTouchOffType();
        }

        private void HandleMachineType()
        {
            // Rows are identified by their label. Non-lathe machines lose the stylus-size and
            // safety-clearance rows; lathes lose the device-height, touch-off-height and
            // Z-reference rows.
            if (!MainWindow.mainWindow.IsLathe)
            {
                GeneralUtils.CollapseGridRow(GridMain, LabelXStylusSize);
                GeneralUtils.CollapseGridRow(GridMain, LabelZStylusSize);
                GeneralUtils.CollapseGridRow(GridMain, LabelTTSafetyClearance);
            }
            else
            {
                GeneralUtils.CollapseGridRow(GridMain, LabelSubtractToolHeight);
                GeneralUtils.CollapseGridRow(GridMain, LabelToolTouchoffHeight);
                GeneralUtils.CollapseGridRow(GridMain, LabelZReference);
            }
        }

        private void HandleToolTouchOffPlcInput(Data data)
        {
            const string toolTouchOffTriggered = "ToolTouchOffTriggered";
            const string probeTripped = "ProbeTripped";

            // The dedicated trigger input wins over the probe input; with neither assigned the box
            // is left empty.
            if (data.Plc.Definitions.IsSelected(toolTouchOffTriggered))
            {
                TextBoxTouchOffInput.Text = $"Input {data.Plc.Definitions.FindIONumber(toolTouchOffTriggered)}";
            }
            else if (data.Plc.Definitions.IsSelected(probeTripped))
            {
                TextBoxTouchOffInput.Text = $"Input {data.Plc.Definitions.FindIONumber(probeTripped)}";
            }
            else
            {
                TextBoxTouchOffInput.Text = string.Empty;
            }

            // TT inhibit can be edited only when a ToolTouchOffDetect input is assigned.
            if (!data.Plc.Definitions.IsSelected("ToolTouchOffDetect"))
            {
                ComboBoxTTInhibit.IsEnabled = false;
            }
            else
            {
                ComboBoxTTInhibit.IsEnabled = true;
            }

            if (!MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") &&
                MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped"))
            {
                ComboBoxInputType.IsEnabled = false;
            }
            else
            {
                ComboBoxInputType.IsEnabled = true;
            }
        }

        private void HandleToolTouchOffType()
        {
            // Any type other than Mechanical, including no selection (-1), locks the input type to
            // normally closed.
            if (ComboBoxToolTouchOffType.SelectedIndex != 0)
            {
                ComboBoxInputType.IsEnabled = false;
                ComboBoxInputType.IsChecked = true;
            }
            else
            {
                ComboBoxInputType.IsEnabled = true;
            }

            // TT-4 is then overridden to normally open: selecting it first checks the box, then
            // clears it.
            if (ComboBoxToolTouchOffType.SelectedIndex == 4)
            {
                ComboBoxInputType.IsEnabled = false;
                ComboBoxInputType.IsChecked = false;
            }
        }

        private void LabelProbeSetupHyper_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops WPF from also navigating the hosting frame to the
            // link.
            e.Handled = true;
        }

        private void LoadComboBoxItems()
        {
            ComboBoxToolTouchOffType.ItemsSource = comboBoxToolTouchOffTypeItems;
        }

        private void LoadToolTips()
        {
            TextBoxTouchOffInput.ToolTip = ToolTips.ToolTouchOff_TouchOffInputTextBoxToolTip;
            ComboBoxInputType.ToolTip = ToolTips.ToolTouchOff_ComboBoxInputTypeToolTip;
            ComboBoxSubToolTouchDev.ToolTip = ToolTips.ToolTouchOff_ComboBoxSubToolTouchDevToolTip;
            TextBoxTouchOffHeight.ToolTip = ToolTips.ToolTouchOff_TextBoxTouchOffHeightToolTip;
            ComboBoxToolTouchDevZRef.ToolTip = ToolTips.ToolTouchOff_ComboBoxToolTouchDevZRefToolTip;
            TextBoxLatheXStylusSize.ToolTip = ToolTips.ToolTouchOff_LatheXStylusSizeTextBoxToolTip;
            TextBoxLatheZStylusSize.ToolTip = ToolTips.ToolTouchOff_LatheZStylusSizeTextBoxToolTip;
            TextBoxTTSafetyClearance.ToolTip = ToolTips.ToolTouchOff_LatheTTSafetyClearanceTextBoxToolTip;
        }
    }
}
