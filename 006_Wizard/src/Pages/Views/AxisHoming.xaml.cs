/*
 * Drives a WPF wizard page that edits homing settings: per-axis homing direction and sequence, the
 * homing method, software pairing of axis 4 or 5 to a master axis, hardware pairing, and auto
 * squaring. The constructor fills combo box sources, attaches handlers and hides controls by
 * machine type. Load then copies the Data object and the static MainWindow.wizardSettings into the
 * controls, and Save later writes the controls back into both. While the page is open, click and
 * drop-down handlers keep a paired slave's controls mirroring its master, keep hardware and
 * software pairing mutually exclusive, and grey or reveal the paired-axes section.
 * UpdatePairingSlaveAndMasterInputLocations looks up the selected PLC definitions for the master
 * and slave home switches, shows their input numbers and records them in
 * MainWindow.data.AxisHoming.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using Wizard.Utility;
using Wizard.Plc;
using Wizard.Resources.Strings;

namespace Wizard.Pages.Views
{
    public partial class AxisHoming : Page, IWizardPage
    {
        /// <summary>
        /// Relative path, resolved against the process's current directory when LaunchEditParkMacro
        /// passes it to Process.Start.
        /// </summary>
        const string parkMacroLocation = ".\\system\\park.mac";
        /// <summary>
        /// Shared ItemsSource of all six direction combo boxes, where an entry's index is the
        /// numeric Direction value. SetupHomingDirections indexes this array with
        /// (int)HomingDirection, and Save casts SelectedIndex back to Direction, so reordering
        /// these entries changes what gets saved.
        /// </summary>
        private readonly string[] homingDirectionComboBoxItems = new string[] { "-(M91)", "+(M92)", "In Place" };
        /// <summary>
        /// The Data instance last passed to Load. Save and the mirroring helpers write into it, so
        /// Load must have run before any of them.
        /// </summary>
        Data data;
        /// <summary>
        /// Binding source for parameter-hint labels shown on every machine type. SetBindings wires
        /// it and Refresh updates it from MainWindow.mainWindow.ParametersVisible.
        /// </summary>
        private ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// Binding source for the axis 5 and auto-square parameter labels. LoadAcorn6 sets its
        /// MillVisibility to Collapsed on IsAcorn machines and to Visible otherwise.
        /// </summary>
        private ParmVisibility acornSixParmVisibility = new ParmVisibility();
        /// <summary>
        /// Binding source used only by hardwarePairedParmValue. The constructor collapses its
        /// MillVisibility on IsHickory machines, where the hardware pairing controls are hidden.
        /// </summary>
        private ParmVisibility hickoryParmVisibility = new ParmVisibility();
        /// <summary>
        /// Shown in infoTextBlock by UpdateAxesHoming when a software pairing through the axis 4 or
        /// axis 5 slave box is active.
        /// </summary>
        private string softwareNote = "Note: " +
            "When Auto Squaring is selected, the Auto Square Homing Sequence " +
            "defaults to:\n1: Z axis, 2: non paired Axis, 3: Paired Axes.";
        /// <summary>
        /// Shown in infoTextBlock by UpdateAxesHoming when a hardware pairing is chosen.
        /// </summary>
        private string hardwareNote = "Note: " +
            "When Auto Squaring is selected, the Auto Square Homing Sequence " +
            "follows the sequence selected in the Homing and Travel Menu.";
        /// <summary>
        /// Shown by UpdateAxesHoming when the paired-axes section is greyed. That happens when
        /// there is no pairing of any kind, or when Simple or Clearpath homing is selected.
        /// </summary>
        private string greyedOutNote = "Note: Select \"Automatic Homing\"" +
            " in the Homing and Travel menu to enable Auto Homing";
        /// <summary>
        /// Items for axis4SlaveBox. The selected index equals the master axis number and 0 means
        /// unpaired; Save and MirrorFourthAxisWithAxis rely on this.
        /// </summary>
        private readonly string[] axis4SlaveComboBoxItems = {
            "No Software Pairing",
            "Axis 4 paired to Axis 1",
            "Axis 4 paired to Axis 2",
            "Axis 4 paired to Axis 3"};
        /// <summary>
        /// Plasma variant without axis 3, so on plasma machines axis4SlaveBox only offers indices 0
        /// to 2.
        /// </summary>
        private readonly string[] axis4SlaveComboBoxPlasmaItems = {
            "No Software Pairing",
            "Axis 4 paired to Axis 1",
            "Axis 4 paired to Axis 2"};
        /// <summary>
        /// Items for axis5SlaveBox, indexed like the axis 4 list but reaching axis 4. Index 4 makes
        /// axis 5 follow axis 4, and Axis5SlaveBox_DropDownClosed answers that by unpairing axis 4.
        /// </summary>
        private readonly string[] axis5SlaveComboBoxItems = {
            "No Software Pairing",
            "Axis 5 paired to Axis 1",
            "Axis 5 paired to Axis 2",
            "Axis 5 paired to Axis 3",
            "Axis 5 paired to Axis 4"};
        /// <summary>
        /// Items for hardwarePairedComboBox. Save flags the axis whose AxisNumber equals the
        /// selected index, so index 2 marks the axis numbered 2 as hardware paired.
        /// </summary>
        private readonly string[] hardwarePairedComboBoxItems = {
            "No Hardware Pairing",
            "Axis 1",
            "Axis 2",
            "Axis 3",
            "Axis 4"};

        /// <summary>
        /// Builds the page in a fixed order. Controls, bindings, combo sources and handlers must
        /// exist before Load assigns selections, and the pairing adjustments after Load read the
        /// selections Load made.
        /// </summary>
        public AxisHoming(Data data)
        {
            // Creates the named XAML controls; every later call touches them.
            InitializeComponent();
            SetBindings();
            // Combo sources must be in place before Load assigns SelectedIndex and SelectedValue,
            // since those pick among the items supplied here.
            SetupComboBoxes();
            // Attached before Load, so from this point any text change in a sequence box runs
            // integer validation and slave mirroring.
            SetEventHandlers();
            // Hides the axis 5 and 6 controls and other machine-specific controls before Load
            // decides which of the remaining ones to show.
            LoadAcorn6();
            Load(data);
            data.UpdateHomeLimitTable();
            // If any selected PLC definition has a HomeLimit function, the ignore-limit-switch
            // option is forced off and its grid is locked; otherwise the normal footnote is shown.
            // The check reads the PLC definitions, not the stored setting, so a stored true is
            // overwritten here and Save then writes false.
            if (MainWindow.plc.Definitions.Selected.Where(defintion => defintion.Function is Plc.Function.HomeLimit).Count() > 0)
            {
                ComboBoxIgnoreLimitSwitch.IsChecked = false;
                ComboBoxIgnoreLimitSwitch.IsEnabled = false;
                limitSwitchGrid.IsEnabled = false;
                limitSwitchFootnote.Text = PageText.IgnoreLimitSwitchDisabled;
            }
            else
            {
                limitSwitchFootnote.Text = PageText.IgnoreLimitSwitchNormal;
            }

            // Lathes never show the paired-axes section.
            if (MainWindow.mainWindow.IsLathe)
            {
                pairedAxesHomingGrid.Visibility = Visibility.Collapsed;
            }
            // IsHickory machines hide the hardware pairing selector, and hide its parameter hint
            // through hickoryParmVisibility.
            if (MainWindow.mainWindow.IsHickory)
            {
                hickoryParmVisibility.MillVisibility = Visibility.Collapsed;
                hardwarePairedTextBlock.Visibility = Visibility.Collapsed;
                hardwarePairedComboBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                hickoryParmVisibility.MillVisibility = Visibility.Visible;
            }
            // With ClearPathHardStop homing the paired-axes section starts greyed. Greying also
            // checks NoAutoSquaringRB.
            if (MainWindow.wizardSettings.HomingFileType == HomeFileType.ClearPathHardStop)
            {
                GreyPairedAxesHoming(true);
            }
            // With no software pairing loaded, UpdateAxesHoming either greys the section (no
            // hardware pairing either) or shows the hardware note and PLC inputs.
            if (axis4SlaveBox.SelectedIndex == 0 && axis5SlaveBox.SelectedIndex == 0)
            {
                UpdateAxesHoming();
            }

            // Hardware and software pairing exclude each other: whichever kind was loaded disables
            // the selector of the other kind.
            if (hardwarePairedComboBox.SelectedIndex != 0)
            {
                axis4SlaveBox.IsEnabled = false;
                axis5SlaveBox.IsEnabled = false;
            }
            else if (axis4SlaveBox.SelectedIndex != 0 || axis5SlaveBox.SelectedIndex != 0 )
            {
                hardwarePairedComboBox.IsEnabled = false;
            }
            // Replays both slave-box handlers with null arguments, so their license check, enable
            // states, mirroring and auto-square target choice apply to the loaded selections.
            // Without a pro license, a saved software pairing is reset to unpaired here with an
            // error message, except on plasma machines.
            Axis4SlaveBox_DropDownClosed(null, null);
            Axis5SlaveBox_DropDownClosed(null, null);
        }

        /// <summary>
        /// Copies the model and wizard settings into the controls, and the order matters. Homing
        /// type radios must be set before FigureOutDisables, directions before the mirroring calls
        /// copy a master's direction to its slave, and the pairing indices before the hardware
        /// pairing index is derived from them.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data;
            // DataContext lets the XAML bindings read the same Data instance.
            DataContext = data;
            // Both of these homing types hide the direction and sequence grid.
            if (MainWindow.wizardSettings.HomingFileType == HomeFileType.ClearPathHardStop ||
                MainWindow.wizardSettings.HomingFileType == HomeFileType.AbsoluteEncoder)
            {
                homingGrid.Visibility = Visibility.Collapsed;
            }
            if (MainWindow.wizardSettings.HomingFileType == HomeFileType.NoHome)
            {
                RadioNoHome.IsChecked = true;
                ConfigHomingPage(true);
            }
            // Hidden by default; shown below only when a slave axis is the auto-square target.
            infoTextBlock.Visibility = Visibility.Collapsed;
            // On IsAcorn machines the stored fourth-axis value is used as is, and axis 5 is
            // skipped because LoadAcorn6 hides its controls. Other machines take absolute values,
            // so a stored -2 selects the same entry as 2.
            if (MainWindow.mainWindow.IsAcorn)
            {
                axis4SlaveBox.SelectedIndex = data.AxisHoming.FourthAxisPairedTo;
            }
            else
            {
                axis4SlaveBox.SelectedIndex = Math.Abs(data.AxisHoming.FourthAxisPairedTo);
                axis5SlaveBox.SelectedIndex = Math.Abs(data.AxisHoming.FifthAxisPairedTo);
            }

            // Auto squaring onto axis 4 (MasterAxisPairingValue 4.0) hides axis 4's own direction
            // and sequence and the sequences of axes 1 to 3, and shows infoTextBlock instead. The
            // single & evaluates both bool operands, but its result equals that of &&.
            if (data.AxisHoming.Is4thAxisPairingEnabled &
                data.AxisHoming.IsAutoSquaringSelected &&
                data.AxisHoming.MasterAxisPairingValue == 4.0)
            {
                LabelAxis4HomeDirection.Visibility = Visibility.Hidden;
                ComboBoxAxis4HomeDirection.Visibility = Visibility.Hidden;
                LabelAxis4HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis4HomeSequence.Visibility = Visibility.Hidden;

                infoTextBlock.Visibility = Visibility.Visible;

                LabelAxis1HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis1HomeSequence.Visibility = Visibility.Hidden;
                LabelAxis2HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis2HomeSequence.Visibility = Visibility.Hidden;
                LabelAxis3HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis3HomeSequence.Visibility = Visibility.Hidden;
            }
            else if (data.AxisHoming.Is5thAxisPairingEnabled &
                data.AxisHoming.IsAutoSquaringSelected &&
                data.AxisHoming.MasterAxisPairingValue == 5.0)
            {
                LabelAxis5HomeDirection.Visibility = Visibility.Hidden;
                ComboBoxAxis5HomeDirection.Visibility = Visibility.Hidden;
                LabelAxis5HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis5HomeSequence.Visibility = Visibility.Hidden;

                infoTextBlock.Visibility = Visibility.Visible;

                LabelAxis1HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis1HomeSequence.Visibility = Visibility.Hidden;
                LabelAxis2HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis2HomeSequence.Visibility = Visibility.Hidden;
                LabelAxis3HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis3HomeSequence.Visibility = Visibility.Hidden;
            }

            SetupHomingDirections();
            SetupHomingType();
            FigureOutDisables(); // call after Radio Buttons have been set.

            // Passes the stored values, which may be AxisHome.Unpaired or negative. The mirror
            // helpers take the absolute value for the data pairing, but copy the UI direction only
            // for exact positive matches.
            MirrorFourthAxisWithAxis(data.AxisHoming.FourthAxisPairedTo);
            MirrorFifthAxisWithAxis(data.AxisHoming.FifthAxisPairedTo);

            // Reassigns both slave boxes with absolute values on every machine type, so on IsAcorn
            // machines the collapsed axis 5 box is set as well.
            axis4SlaveBox.SelectedIndex = Math.Abs(data.AxisHoming.FourthAxisPairedTo);
            axis5SlaveBox.SelectedIndex = Math.Abs(data.AxisHoming.FifthAxisPairedTo);

            // Hardware pairing is only derived when no software pairing is set. The index is one
            // plus the position of the first axis flagged HardwarePaired: with Axes[0] unflagged
            // and Axes[1] flagged, the combo shows index 2, "Axis 2". Any later flagged axes are
            // ignored because of the break.
            if (axis4SlaveBox.SelectedIndex == 0 && axis5SlaveBox.SelectedIndex == 0)
            {
                int hardwarePairSelectedIndex = 0;
                for (int i = 0; i < data.Axes.Count; i++)
                {
                    if(data.Axes[i].HardwarePaired)
                    {
                        hardwarePairSelectedIndex = i + 1;
                        break;
                    }
                }

                hardwarePairedComboBox.SelectedIndex = hardwarePairSelectedIndex;
            }
            else
            {
                hardwarePairedComboBox.SelectedIndex = 0;
            }

            // These are check boxes despite the ComboBox prefix; they hold the slave direction
            // reversal flags.
            ComboBoxAxis4SlaveReverse.IsChecked =
                data.AxisHoming.FourthAxisDirectionReversed;
            ComboBoxAxis5SlaveReverse.IsChecked =
                data.AxisHoming.FifthAxisDirectionReversed;
            TextBoxSlaveAxisAlignment.Text =
                data.AxisHoming.Distance.ToString();
            if (data.AxisHoming.IsAutoSquaringSelected)
            {
                AutoSquaringRB.IsChecked = true;
            }
            else
            {
                NoAutoSquaringRB.IsChecked = true;
            }

            // Greys it out untill software paired or auto squaring selected
            if (data.AxisHoming.IsAutoSquaringSelected)
            {
                AxisToAutoSquareComboBox.IsEnabled = true;
            }
            else
            {
                AxisToAutoSquareComboBox.IsEnabled = false;
            }

           
            // Checked means auto squaring targets axis 4. Any stored value other than exactly 4.0
            // leaves it unchecked, and Save then writes 5.0.
            AxisToAutoSquareComboBox.IsChecked =
                (data.AxisHoming.MasterAxisPairingValue == 4.0);
        }

        /// <summary>
        /// Writes every control back into data and MainWindow.wizardSettings, and returns true
        /// whenever it completes. Parsing goes through Convert, so text it cannot read, such as an
        /// empty sequence box, makes Convert throw FormatException and Save exits without
        /// returning.
        /// </summary>
        public bool Save()
        {
            // Index 0, 1 or 2 is cast straight to Direction, the inverse of what
            // SetupHomingDirections does.
            data.Axis1.HomingDirection = (Direction)ComboBoxAxis1HomeDirection.SelectedIndex;
            data.Axis2.HomingDirection = (Direction)ComboBoxAxis2HomeDirection.SelectedIndex;
            data.Axis3.HomingDirection = (Direction)ComboBoxAxis3HomeDirection.SelectedIndex;
            data.Axis4.HomingDirection = (Direction)ComboBoxAxis4HomeDirection.SelectedIndex;
            data.Axis5.HomingDirection = (Direction)ComboBoxAxis5HomeDirection.SelectedIndex;
            data.Axis6.HomingDirection = (Direction)ComboBoxAxis6HomeDirection.SelectedIndex;

            data.Axis1.HomePriority = Convert.ToInt32(TextBoxAxis1HomeSequence.Text);
            data.Axis2.HomePriority = Convert.ToInt32(TextBoxAxis2HomeSequence.Text);
            data.Axis3.HomePriority = Convert.ToInt32(TextBoxAxis3HomeSequence.Text);
            data.Axis4.HomePriority = Convert.ToInt32(TextBoxAxis4HomeSequence.Text);
            data.Axis5.HomePriority = Convert.ToInt32(TextBoxAxis5HomeSequence.Text);
            data.Axis6.HomePriority = Convert.ToInt32(TextBoxAxis6HomeSequence.Text);

            // Comparing with == true maps a null IsChecked to false.
            MainWindow.wizardSettings.IgnoreLimitSwitchesDuringHoming = ComboBoxIgnoreLimitSwitch.IsChecked == true;

            // If no homing radio is checked, HomingFileType keeps its previous value.
            if (RadioClearpath.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType = HomeFileType.ClearPathHardStop;
            }
            else if (RadioAbsoluteEncoder.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType = HomeFileType.AbsoluteEncoder;
            }
            else if (RadioAuto.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType = HomeFileType.Automatic;
            }
            else if (RadioSimple.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType = HomeFileType.Simple;
            }
            else if (RadioCreate.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType =
                    HomeFileType.Custom;
            }
            else if (RadioRefMark.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType =
                    HomeFileType.RefMark_HS;
            }
            else if(RadioNoHome.IsChecked == true)
            {
                MainWindow.wizardSettings.HomingFileType =
                    HomeFileType.NoHome;
            }
            // Re-pairs the slave data axes with the masters chosen now and copies the master
            // direction into the slave combo boxes. This runs after the direction assignments
            // above, so a slave combo changed by this copy is not read again in this call.
            MirrorFourthAxisWithAxis(axis4SlaveBox.SelectedIndex);
            MirrorFifthAxisWithAxis(axis5SlaveBox.SelectedIndex);

            data.AxisHoming.Distance = Convert.ToDouble(TextBoxSlaveAxisAlignment.Text);
            // The bool cast needs a non-null IsChecked; a null value would throw
            // InvalidOperationException.
            data.AxisHoming.IsAutoSquaringSelected = (bool)AutoSquaringRB.IsChecked;

            // Pairing counts as enabled for a slave exactly when its box is off index 0.
            data.AxisHoming.Is4thAxisPairingEnabled = (axis4SlaveBox.SelectedIndex != 0);
            data.AxisHoming.Is5thAxisPairingEnabled = (axis5SlaveBox.SelectedIndex != 0);
            int fourthAxisPairedTo;
            int fifthAxisPairedTo;
            // Indices 1 to 3 store the master axis number directly, and any other index stores
            // AxisHome.Unpaired. The property is set inside each case and again from the local
            // after the switch, with the same final value either way.
            switch (axis4SlaveBox.SelectedIndex)
            {
                case 1:
                    fourthAxisPairedTo = 1;
                    data.AxisHoming.FourthAxisPairedTo = 1;
                    break;
                case 2:
                    fourthAxisPairedTo = 2;
                    data.AxisHoming.FourthAxisPairedTo = 2;
                    break;
                case 3:
                    fourthAxisPairedTo = 3;
                    data.AxisHoming.FourthAxisPairedTo = 3;
                    break;
                default:
                    fourthAxisPairedTo = AxisHome.Unpaired;
                    data.AxisHoming.FourthAxisPairedTo = AxisHome.Unpaired;
                    break;
            }
            // Same mapping for axis 5, which can also follow axis 4 at index 4.
            switch (axis5SlaveBox.SelectedIndex)
            {
                case 1:
                    fifthAxisPairedTo = 1;
                    data.AxisHoming.FifthAxisPairedTo = 1;
                    break;
                case 2:
                    fifthAxisPairedTo = 2;
                    data.AxisHoming.FifthAxisPairedTo = 2;
                    break;
                case 3:
                    fifthAxisPairedTo = 3;
                    data.AxisHoming.FifthAxisPairedTo = 3;

                    break;
                case 4:
                    fifthAxisPairedTo = 4;
                    data.AxisHoming.FifthAxisPairedTo = 4;
                    break;
                default:
                    fifthAxisPairedTo = AxisHome.Unpaired;
                    data.AxisHoming.FifthAxisPairedTo = AxisHome.Unpaired;
                    break;
            }
            data.AxisHoming.FourthAxisPairedTo = fourthAxisPairedTo;
            data.AxisHoming.FifthAxisPairedTo = fifthAxisPairedTo;

            if ((bool)ComboBoxAxis4SlaveReverse.IsChecked)
            {
                data.AxisHoming.FourthAxisDirectionReversed = true;
            }
            else
            {
                data.AxisHoming.FourthAxisDirectionReversed = false;
            }
            if ((bool)ComboBoxAxis5SlaveReverse.IsChecked)
            {
                data.AxisHoming.FifthAxisDirectionReversed = true;
            }
            else
            {
                data.AxisHoming.FifthAxisDirectionReversed = false;
            }
            // 4.0 makes axis 4 the auto-square target; an unchecked box stores 5.0 even when axis
            // 5 is unpaired.
            if ((bool)AxisToAutoSquareComboBox.IsChecked)
            {
                data.AxisHoming.MasterAxisPairingValue = 4.0;
            }
            else
            {
                data.AxisHoming.MasterAxisPairingValue = 5.0;
            }

            // Runs after the pairing fields are stored, so MainWindow.data.AxisHoming.MasterInput
            // and SlaveInput match the final selections.
            UpdatePairingSlaveAndMasterInputLocations();

            // A slave's AxisReversed is derived from its master's flag: copied as is, or inverted
            // when the slave reversal box is checked. Example: Axis2.AxisReversed is true and axis
            // 4 is paired to 2 with reversal checked, so Axis4.AxisReversed becomes false. When
            // axis 4 is unpaired its flag is not touched.
            switch (axis4SlaveBox.SelectedIndex)
            {
                case 1:
                    if (data.AxisHoming.FourthAxisDirectionReversed)
                    {
                        if (data.Axis1.AxisReversed)
                        {
                            data.Axis4.AxisReversed = false;
                        }
                        else
                        {
                            data.Axis4.AxisReversed = true;
                        }
                    }
                    else
                    {
                        data.Axis4.AxisReversed =
                            data.Axis1.AxisReversed;
                    }
                    break;
                case 2:
                    if (data.AxisHoming.FourthAxisDirectionReversed)
                    {
                        if (data.Axis2.AxisReversed)
                        {
                            data.Axis4.AxisReversed = false;
                        }
                        else
                        {
                            data.Axis4.AxisReversed = true;
                        }
                    }
                    else
                    {
                        data.Axis4.AxisReversed =
                            data.Axis2.AxisReversed;
                    }
                    break;
                case 3:
                    if (data.AxisHoming.FourthAxisDirectionReversed)
                    {
                        if (data.Axis3.AxisReversed)
                        {
                            data.Axis4.AxisReversed = false;
                        }
                        else
                        {
                            data.Axis4.AxisReversed = true;
                        }
                    }
                    else
                    {
                        data.Axis4.AxisReversed =
                            data.Axis3.AxisReversed;
                    }
                    break;
            }

            // The axis 5 derivation runs only on IsAcornSix or IsHickory machines; elsewhere
            // Axis5.AxisReversed is left as it was. At index 4 it reads Axis4's flag, which the
            // switch above may just have changed.
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
            {
                switch (axis5SlaveBox.SelectedIndex)
                {
                    case 1:
                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (data.Axis1.AxisReversed)
                            {
                                data.Axis5.AxisReversed = false;
                            }
                            else
                            {
                                data.Axis5.AxisReversed = true;
                            }
                        }
                        else
                        {
                            data.Axis5.AxisReversed =
                                data.Axis1.AxisReversed;
                        }

                        break;
                    case 2:
                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (data.Axis2.AxisReversed)
                            {
                                data.Axis5.AxisReversed = false;
                            }
                            else
                            {
                                data.Axis5.AxisReversed = true;
                            }
                        }
                        else
                        {
                            data.Axis5.AxisReversed =
                                data.Axis2.AxisReversed;
                        }
                        break;
                    case 3:
                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (data.Axis3.AxisReversed)
                            {
                                data.Axis5.AxisReversed = false;
                            }
                            else
                            {
                                data.Axis5.AxisReversed = true;
                            }
                        }
                        else
                        {
                            data.Axis5.AxisReversed =
                                data.Axis3.AxisReversed;
                        }
                        break;
                    case 4:
                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (data.Axis4.AxisReversed)
                            {
                                data.Axis5.AxisReversed = false;
                            }
                            else
                            {
                                data.Axis5.AxisReversed = true;
                            }
                        }
                        else
                        {
                            data.Axis5.AxisReversed =
                                data.Axis4.AxisReversed;
                        }
                        break;
                }
            }
           
            // Sets HardwarePaired on each axis whose AxisNumber equals the chosen index and clears
            // it on every other axis. With index 0, only an axis numbered 0 could end up flagged.
            for (int i = 0; i < data.Axes.Count; i++)
            {
                data.Axes[i].HardwarePaired = 
                    (hardwarePairedComboBox.SelectedIndex == data.Axes[i].AxisNumber);
            }

            return true;
        }

        /// <summary>
        /// Runs after a homing-type radio click, and keeps auto squaring only with Auto or Create
        /// homing. For any other type with AutoSquaringRB checked, it shows the Clearpath warning
        /// or, for every other type including RefMark, the Simple warning. It then greys the
        /// section, which checks NoAutoSquaringRB.
        /// </summary>
        void CheckForAutoSquaring()
        {
            if (!((bool)RadioAuto.IsChecked || (bool)RadioCreate.IsChecked))
            {

                if ((bool)AutoSquaringRB.IsChecked)
                {
                    if ((bool)RadioClearpath.IsChecked)
                    {
                        MessageUtils.ShowWarningMessage(Messages.ClearPathHomeAutoSquaringWarning);
                    }
                    else
                    {
                        MessageUtils.ShowWarningMessage(Messages.SimpleHomeAutoSquaringWarning);
                    }
                    GreyPairedAxesHoming(true);
                }
            }
        }

        /// <summary>
        /// Create, Auto and RefMark share one sequence. Enable the park grid, drop auto squaring
        /// where CheckForAutoSquaring demands it, set which home boxes are editable, re-enable the
        /// paired section if any pairing is chosen, then show or hide the sequence and direction
        /// grids.
        /// </summary>
        private void RadioCreate_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            if (axis4SlaveBox.SelectedIndex != 0 || 
                axis5SlaveBox.SelectedIndex != 0 || 
                hardwarePairedComboBox.SelectedIndex != 0)
            {
                GreyPairedAxesHoming(false);
            }
            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// Same as RadioCreate_Click, plus a refresh of the displayed master and slave inputs when
        /// a pairing exists.
        /// </summary>
        private void RadioAuto_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            if (axis4SlaveBox.SelectedIndex != 0 || 
                axis5SlaveBox.SelectedIndex != 0 || 
                hardwarePairedComboBox.SelectedIndex != 0)
            {
                GreyPairedAxesHoming(false);
                UpdatePairingSlaveAndMasterInputLocations();
            }
            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// Simple homing always greys the paired section, whatever pairing is selected, and the
        /// greying also turns auto squaring off.
        /// </summary>
        private void RadioSimple_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            GreyPairedAxesHoming(true);
            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// Same as Simple, but collapses homingGrid last, after UpdateHomeSequenceAndDirection has
        /// run; RadioClearpath_Changed makes it visible again.
        /// </summary>
        private void RadioClearpath_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            GreyPairedAxesHoming(true);
            UpdateHomeSequenceAndDirection();
            homingGrid.Visibility = Visibility.Collapsed;
        }

        private void RadioClearpath_Changed(object sender, RoutedEventArgs e)
        {
            homingGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// No homing disables the park grid and updates the grids, but runs neither
        /// CheckForAutoSquaring nor FigureOutDisables. The home boxes therefore keep their current
        /// enabled state and auto squaring is not reset.
        /// </summary>
        private void RadioNoHome_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomingPage(true);
            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// RefMark counts as editable in FigureOutDisables, yet CheckForAutoSquaring still gives it
        /// the Simple-homing auto-squaring warning.
        /// </summary>
        private void RadioRefMark_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            if (axis4SlaveBox.SelectedIndex != 0 || 
                axis5SlaveBox.SelectedIndex != 0 ||
                hardwarePairedComboBox.SelectedIndex != 0)
            {
                GreyPairedAxesHoming(false);
            }
            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// true disables the parking grid and false enables it; nothing else on the page changes.
        /// </summary>
        private void ConfigHomingPage(bool disable)
        {
            if (disable)
            {
                parkingGrid.IsEnabled = false;
            }
            else
            {
                parkingGrid.IsEnabled = true;
            }
        }

        /// <summary>
        /// value drives axes 1, 2, 3 and 6 only; the axis 4 and 5 controls are enabled exactly when
        /// their slave box is unpaired, whatever value is. So with Simple homing an unpaired axis 4
        /// stays editable, while with Auto homing an axis 4 paired to axis 1 stays locked to the
        /// mirrored values.
        /// </summary>
        private void EnableHomeBoxes(bool value)
        {
            ComboBoxAxis1HomeDirection.IsEnabled = value;
            ComboBoxAxis2HomeDirection.IsEnabled = value;
            ComboBoxAxis3HomeDirection.IsEnabled = value;
            ComboBoxAxis4HomeDirection.IsEnabled = axis4SlaveBox.SelectedIndex == 0;
            ComboBoxAxis5HomeDirection.IsEnabled = axis5SlaveBox.SelectedIndex == 0;
            ComboBoxAxis6HomeDirection.IsEnabled = value;
            TextBoxAxis1HomeSequence.IsEnabled = value;
            TextBoxAxis2HomeSequence.IsEnabled = value;
            TextBoxAxis3HomeSequence.IsEnabled = value;
            TextBoxAxis4HomeSequence.IsEnabled = axis4SlaveBox.SelectedIndex == 0;
            TextBoxAxis5HomeSequence.IsEnabled = axis5SlaveBox.SelectedIndex == 0;
            TextBoxAxis6HomeSequence.IsEnabled = value;
        }

        /// <summary>
        /// Direction and sequence boxes become editable only for Auto, RefMark and Create homing;
        /// EnableHomeBoxes applies its own rule to the slave axes.
        /// </summary>
        private void FigureOutDisables()
        {
            bool canEdit;
            if (RadioAuto.IsChecked == true ||
                RadioRefMark.IsChecked.Value ||
                RadioCreate.IsChecked == true)
            {
                canEdit = true;
            }
            else
            {
                canEdit = false;
            }
            EnableHomeBoxes(canEdit);
        }

        /// <summary>
        /// Opens the park macro through Process.Start. Any exception shows a message naming the
        /// system directory under MainWindow.rootPath.
        /// </summary>
        private void LaunchEditParkMacro(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(parkMacroLocation);
            }
            catch (Exception err)
            {
                MessageBoxResult result = MessageBox.Show(Messages.FailedOpenPark + " " + MainWindow.rootPath +
                    "\\system directory.", Messages.MessageboxTitle);
                new WizardException(Messages.ParkNotOpening, err);
            }
        }

        /// <summary>
        /// Makes axis 4 follow the given master. The UI part copies the master's direction entry
        /// only for 1 to 3, while the data part pairs Axis4 with the axis whose AxisNumber equals
        /// the absolute value. Example: -2 leaves the combo unchanged but pairs Axis4 with axis 2;
        /// 0 does neither.
        /// </summary>
        private void MirrorFourthAxisWithAxis(int axis)
        {
            // UI component:
            if (axis == 1)
            {
                // Assigning SelectedItem works because all direction combos share one string
                // array, so the same instance is present in the slave's items.
                ComboBoxAxis4HomeDirection.SelectedItem = ComboBoxAxis1HomeDirection.SelectedItem;
            }
            else if (axis == 2)
            {
                ComboBoxAxis4HomeDirection.SelectedItem = ComboBoxAxis2HomeDirection.SelectedItem;
            }
            else if (axis == 3)
            {
                ComboBoxAxis4HomeDirection.SelectedItem = ComboBoxAxis3HomeDirection.SelectedItem;
            }

            // Data component:
            axis = Math.Abs(axis);
            if (axis != 0)
            {
                // List.Find returns null when no axis has that number, and the result is passed on
                // to PairWithAxis as is.
                Axis homeObj = data.Axes.Find(x => x.AxisNumber == axis);
                data.Axis4.PairWithAxis(homeObj);
            }
        }

        /// <summary>
        /// Same as MirrorFourthAxisWithAxis but for axis 5, with axis 4 also allowed as master.
        /// </summary>
        private void MirrorFifthAxisWithAxis(int axis)
        {
            // UI Component:
            if (axis == 1)
            {
                ComboBoxAxis5HomeDirection.SelectedItem = ComboBoxAxis1HomeDirection.SelectedItem;
            }
            else if (axis == 2)
            {
                ComboBoxAxis5HomeDirection.SelectedItem = ComboBoxAxis2HomeDirection.SelectedItem;
            }
            else if (axis == 3)
            {
                ComboBoxAxis5HomeDirection.SelectedItem = ComboBoxAxis3HomeDirection.SelectedItem;
            }
            else if (axis == 4)
            {
                ComboBoxAxis5HomeDirection.SelectedItem = ComboBoxAxis4HomeDirection.SelectedItem;
            }

            // Data component:
            axis = Math.Abs(axis);
            if (axis != 0)
            {
                Axis homeObj = data.Axes.Find(x => x.AxisNumber == axis);
                data.Axis5.PairWithAxis(homeObj);
            }
        }

        /// <summary>
        /// Each sequence box gets the integer validator first and the mirroring handler second;
        /// handlers run in attachment order, so mirroring sees text the validator has already
        /// handled. Direction combos mirror on DropDownClosed, which WPF raises when the drop-down
        /// closes, not on programmatic SelectedIndex changes.
        /// </summary>
        private void SetEventHandlers()
        {
            ButtonEditParkMac.Click += new RoutedEventHandler(LaunchEditParkMacro);

            TextBoxAxis1HomeSequence.TextChanged += new TextChangedEventHandler(Utility.Validation.Number.ValidateTextBoxInputAsInteger);
            TextBoxAxis1HomeSequence.TextChanged += new TextChangedEventHandler(AxisHomeSequence_TextChanged);
            TextBoxAxis2HomeSequence.TextChanged += new TextChangedEventHandler(Utility.Validation.Number.ValidateTextBoxInputAsInteger);
            TextBoxAxis2HomeSequence.TextChanged += new TextChangedEventHandler(AxisHomeSequence_TextChanged);
            TextBoxAxis3HomeSequence.TextChanged += new TextChangedEventHandler(Utility.Validation.Number.ValidateTextBoxInputAsInteger);
            TextBoxAxis3HomeSequence.TextChanged += new TextChangedEventHandler(AxisHomeSequence_TextChanged);
            TextBoxAxis4HomeSequence.TextChanged += new TextChangedEventHandler(Utility.Validation.Number.ValidateTextBoxInputAsInteger);
            TextBoxAxis4HomeSequence.TextChanged += new TextChangedEventHandler(AxisHomeSequence_TextChanged);
            TextBoxAxis5HomeSequence.TextChanged += new TextChangedEventHandler(Utility.Validation.Number.ValidateTextBoxInputAsInteger);
            TextBoxAxis5HomeSequence.TextChanged += new TextChangedEventHandler(AxisHomeSequence_TextChanged);
            TextBoxAxis6HomeSequence.TextChanged += new TextChangedEventHandler(Utility.Validation.Number.ValidateTextBoxInputAsInteger);
            TextBoxAxis6HomeSequence.TextChanged += new TextChangedEventHandler(AxisHomeSequence_TextChanged);

            ComboBoxAxis1HomeDirection.DropDownClosed += new EventHandler(AxisHomeDirection_DropDownClosed);
            ComboBoxAxis2HomeDirection.DropDownClosed += new EventHandler(AxisHomeDirection_DropDownClosed);
            ComboBoxAxis3HomeDirection.DropDownClosed += new EventHandler(AxisHomeDirection_DropDownClosed);
            ComboBoxAxis4HomeDirection.DropDownClosed += new EventHandler(AxisHomeDirection_DropDownClosed);
            ComboBoxAxis5HomeDirection.DropDownClosed += new EventHandler(AxisHomeDirection_DropDownClosed);
            ComboBoxAxis6HomeDirection.DropDownClosed += new EventHandler(AxisHomeDirection_DropDownClosed);
        }

        /// <summary>
        /// Copies a master's new direction to any slave box paired to it: axes 1 to 3 for either
        /// slave, axis 4 for slave 5. It then refreshes the PLC inputs, because the master's
        /// direction decides which limit input matches.
        /// </summary>
        private void AxisHomeDirection_DropDownClosed(object sender, EventArgs e)
        {
            if (sender == ComboBoxAxis1HomeDirection)
            {
                if (axis4SlaveBox.SelectedIndex == 1)
                {
                    ComboBoxAxis4HomeDirection.SelectedIndex = ComboBoxAxis1HomeDirection.SelectedIndex;
                }
                if (axis5SlaveBox.SelectedIndex == 1)
                {
                    ComboBoxAxis5HomeDirection.SelectedIndex = ComboBoxAxis1HomeDirection.SelectedIndex;
                }
            }
            else if (sender == ComboBoxAxis2HomeDirection)
            {
                if (axis4SlaveBox.SelectedIndex == 2)
                {
                    ComboBoxAxis4HomeDirection.SelectedIndex = ComboBoxAxis2HomeDirection.SelectedIndex;
                }
                if (axis5SlaveBox.SelectedIndex == 2)
                {
                    ComboBoxAxis5HomeDirection.SelectedIndex = ComboBoxAxis2HomeDirection.SelectedIndex;
                }
            }
            else if (sender == ComboBoxAxis3HomeDirection)
            {
                if (axis4SlaveBox.SelectedIndex == 3)
                {
                    ComboBoxAxis4HomeDirection.SelectedIndex = ComboBoxAxis3HomeDirection.SelectedIndex;
                }
                if (axis5SlaveBox.SelectedIndex == 3)
                {
                    ComboBoxAxis5HomeDirection.SelectedIndex = ComboBoxAxis3HomeDirection.SelectedIndex;
                }
            }
            else if (sender == ComboBoxAxis4HomeDirection && axis5SlaveBox.SelectedIndex == 4)
            {
                ComboBoxAxis5HomeDirection.SelectedIndex = ComboBoxAxis4HomeDirection.SelectedIndex;
            }
            UpdatePairingSlaveAndMasterInputLocations();
        }

        /// <summary>
        /// Same propagation for sequence numbers. Assigning a slave's Text raises that box's
        /// TextChanged, so validation and this handler run again with the slave as sender; that
        /// re-entry is what carries an axis 4 value on to axis 5 when axis 5 follows axis 4.
        /// </summary>
        private void AxisHomeSequence_TextChanged(object sender, RoutedEventArgs e)
        {
            if (sender == TextBoxAxis1HomeSequence)
            {
                if (axis4SlaveBox.SelectedIndex == 1)
                {
                    TextBoxAxis4HomeSequence.Text = TextBoxAxis1HomeSequence.Text;
                }
                if (axis5SlaveBox.SelectedIndex == 1)
                {
                    TextBoxAxis5HomeSequence.Text = TextBoxAxis1HomeSequence.Text;
                }
            }
            else if (sender == TextBoxAxis2HomeSequence)
            {
                if (axis4SlaveBox.SelectedIndex == 2)
                {
                    TextBoxAxis4HomeSequence.Text = TextBoxAxis2HomeSequence.Text;
                }
                if (axis5SlaveBox.SelectedIndex == 2)
                {
                    TextBoxAxis5HomeSequence.Text = TextBoxAxis2HomeSequence.Text;
                }
            }
            else if (sender == TextBoxAxis3HomeSequence)
            {
                if (axis4SlaveBox.SelectedIndex == 3)
                {
                    TextBoxAxis4HomeSequence.Text = TextBoxAxis3HomeSequence.Text;
                }
                if (axis5SlaveBox.SelectedIndex == 3)
                {
                    TextBoxAxis5HomeSequence.Text = TextBoxAxis3HomeSequence.Text;
                }
            }
            else if (sender == TextBoxAxis4HomeSequence && axis5SlaveBox.SelectedIndex == 4)
            {
                TextBoxAxis5HomeSequence.Text = TextBoxAxis4HomeSequence.Text;
            }
        }

        /// <summary>
        /// All direction combos start on the first entry, and Load overrides them through
        /// SetupHomingDirections. The Create radio label depends on machine type, and stays as set
        /// in XAML when no type flag matches.
        /// </summary>
        private void SetupComboBoxes()
        {
            ComboBoxAxis1HomeDirection.ItemsSource = homingDirectionComboBoxItems;
            ComboBoxAxis1HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];
            ComboBoxAxis2HomeDirection.ItemsSource = homingDirectionComboBoxItems;
            ComboBoxAxis2HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];
            ComboBoxAxis3HomeDirection.ItemsSource = homingDirectionComboBoxItems;
            ComboBoxAxis3HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];
            ComboBoxAxis4HomeDirection.ItemsSource = homingDirectionComboBoxItems;
            ComboBoxAxis4HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];
            ComboBoxAxis5HomeDirection.ItemsSource = homingDirectionComboBoxItems;
            ComboBoxAxis5HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];
            ComboBoxAxis6HomeDirection.ItemsSource = homingDirectionComboBoxItems;
            ComboBoxAxis6HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];

            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
            {
                RadioCreate.Content = PageText.CreateOwnMill;
            }
            else if (MainWindow.mainWindow.IsLathe)
            {
                RadioCreate.Content = PageText.CreateOwnLathe;
            }
            
            // The axis 5 and hardware lists are the same on every machine; only axis 4 has a
            // plasma variant.
            axis5SlaveBox.ItemsSource = axis5SlaveComboBoxItems;
            hardwarePairedComboBox.ItemsSource = hardwarePairedComboBoxItems;
            if (MainWindow.mainWindow.IsPlasma)
            {
                // Need to remove axis 4 front end UI compatibility for plasma
                axis4SlaveBox.ItemsSource = axis4SlaveComboBoxPlasmaItems;
                
            }
            else
            {
                axis4SlaveBox.ItemsSource = axis4SlaveComboBoxItems;
            }
        }

        /// <summary>
        /// (int)Direction indexes the shared array, so a stored direction outside 0 to 2 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void SetupHomingDirections()
        {
            ComboBoxAxis1HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis1.HomingDirection];
            ComboBoxAxis2HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis2.HomingDirection];
            ComboBoxAxis3HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis3.HomingDirection];
            ComboBoxAxis4HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis4.HomingDirection];
            ComboBoxAxis5HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis5.HomingDirection];
            ComboBoxAxis6HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis6.HomingDirection];
        }

        /// <summary>
        /// Checks the radio that matches the stored homing type; an unknown type leaves every radio
        /// as it was. It ends by updating the sequence and direction grids for the chosen type.
        /// </summary>
        private void SetupHomingType()
        {
            if (MainWindow.wizardSettings.HomingFileType == HomeFileType.AbsoluteEncoder)
            {
                RadioAbsoluteEncoder.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.HomingFileType == HomeFileType.Simple)
            {
                RadioSimple.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.HomingFileType == HomeFileType.Automatic)
            {
                RadioAuto.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.HomingFileType == HomeFileType.ClearPathHardStop)
            {
                RadioClearpath.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.HomingFileType == HomeFileType.Custom)
            {
                RadioCreate.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.HomingFileType == HomeFileType.RefMark_HS)
            {
                RadioRefMark.IsChecked = true;
            }
            else if(MainWindow.wizardSettings.HomingFileType == HomeFileType.NoHome)
            {
                RadioNoHome.IsChecked = true;
                ConfigHomingPage(true);
            }

            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// Adjusts visibility by machine type; the constructor calls it before Load.
        /// </summary>
        private void LoadAcorn6()
        {
            // IsAcorn machines show four axes. The axis 5 and 6 controls are collapsed, grid
            // columns 5 and 6 are given zero width, and every axis 5 pairing and auto-square
            // target control is hidden.
            if (MainWindow.mainWindow.IsAcorn)
            {
                LabelAxis5HomeDirection.Visibility = Visibility.Collapsed;
                LabelAxis6HomeDirection.Visibility = Visibility.Collapsed;
                ComboBoxAxis5HomeDirection.Visibility = Visibility.Collapsed;
                ComboBoxAxis6HomeDirection.Visibility = Visibility.Collapsed;

                LabelAxis5HomeSequence.Visibility = Visibility.Collapsed;
                LabelAxis6HomeSequence.Visibility = Visibility.Collapsed;
                TextBoxAxis5HomeSequence.Visibility = Visibility.Collapsed;
                TextBoxAxis6HomeSequence.Visibility = Visibility.Collapsed;

                homingGrid.ColumnDefinitions[5].Width = new GridLength(0);
                homingGrid.ColumnDefinitions[6].Width = new GridLength(0);

                axis5SlaveBox.Visibility = Visibility.Collapsed;
                axis5SlaveTextBlock.Visibility = Visibility.Collapsed;
                TextBlockAxis5SlaveReverse.Visibility = Visibility.Collapsed;
                ComboBoxAxis5SlaveReverse.Visibility = Visibility.Collapsed;
                AxisToAutoSquareText.Visibility = Visibility.Collapsed;
                AxisToAutoSquareComboBox.Visibility = Visibility.Collapsed;
                acornSixParmVisibility.MillVisibility = Visibility.Collapsed;
                // The hint text differs between IsAcorn and other machines; either way it is
                // visible only when parameters are shown.
                this.axis4SlaveParmValue.Text = "(P551-558,\nP507,\nP967)";
            }
            else
            {
                acornSixParmVisibility.MillVisibility = Visibility.Visible;
                this.axis4SlaveParmValue.Text = "(P551-558)";
                // The ignore-limit-switch option is only shown on IsAcorn machines; other machines
                // collapse its grid.
                limitSwitchGrid.Visibility = Visibility.Collapsed;
            }

            // IsHickory machines drop the Clearpath radio, and every other machine drops
            // AbsoluteEncoder and RefMark. Those two types can therefore be picked only on
            // IsHickory machines.
            if (MainWindow.mainWindow.IsHickory)
            {
                RadioClearpath.Visibility = Visibility.Collapsed;
            }
            else
            {
                RadioAbsoluteEncoder.Visibility = Visibility.Collapsed;
                RadioRefMark.Visibility = Visibility.Collapsed;
            }

            if (MainWindow.mainWindow.IsLathe)
            {
                // On lathes both reversal hints point to a file name instead of parameter numbers.
                this.axis4SlaveReverseParmValue.Text = "(cnctcfg.xml)";
                this.axis5SlaveReverseParmValue.Text = "(cnctcfg.xml)";
            }
        }

        /// <summary>
        /// Pushes the current global parameter visibility into all three binding sources. Bound
        /// labels follow only if ParmVisibility raises property-change notifications.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            acornSixParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            hickoryParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// Binds the parameter-hint labels to the three ParmVisibility sources. General hints use
        /// parmVisibility, the hardware pairing hint uses hickoryParmVisibility, and the axis 5 and
        /// auto-square hints use acornSixParmVisibility. Each source gets its initial
        /// ParameterVisibility before binding.
        /// </summary>
        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            acornSixParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            hickoryParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            Binding visibilityBinding = new Binding("ParameterVisibility");
            Binding acornSixBinding = new Binding("MillParmVisibility");
            Binding hickoryBinding = new Binding("MillParmVisibility");

            visibilityBinding.Source = parmVisibility;
            acornSixBinding.Source = acornSixParmVisibility;
            hickoryBinding.Source = hickoryParmVisibility;

            homingTypeParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            machineParkParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            axis4SlaveParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            axis4SlaveReverseParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            axesSquaringParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            slaveAxisAlignmentParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            footnoteParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            hardwarePairedParmValue.SetBinding(VisibilityProperty, hickoryBinding);

            axisToAutoSquareParmValue.SetBinding(VisibilityProperty, acornSixBinding);
            axis5SlaveParmValue.SetBinding(VisibilityProperty, acornSixBinding);
            axis5SlaveReverseParmValue.SetBinding(VisibilityProperty, acornSixBinding);
        }

        /// <summary>
        /// Opens the link's absolute URI through Process.Start and marks the event handled, so the
        /// hosting navigation does not move away from the page.
        /// </summary>
        private void URI_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Replaces invalid text with "0"; sender must be a TextBox.
        /// </summary>
        private void ValidateTextBoxInput(object sender, RoutedEventArgs e)
        {
            if (!Utility.Validation.Number.IsTextBoxInputValid(sender as TextBox))
            {
                (sender as TextBox).Text = "0";
            }
        }

        /// <summary>
        /// Auto squaring cannot stay selected with Simple or Clearpath homing: the user gets a
        /// warning and the choice reverts to no squaring. In every case the section state and grids
        /// are then recomputed.
        /// </summary>
        private void ComboBoxAxesSquaring_DropDownClosed(object sender, RoutedEventArgs e)
        {
            if ((bool)AutoSquaringRB.IsChecked)
            {
                if ((bool)RadioSimple.IsChecked)
                {
                    MessageUtils.ShowWarningMessage(Messages.SimpleHomeAutoSquaringWarning);
                    NoAutoSquaringRB.IsChecked = true;
                }
                else if ((bool)RadioClearpath.IsChecked)
                {
                    MessageUtils.ShowWarningMessage(Messages.ClearPathHomeAutoSquaringWarning);
                    NoAutoSquaringRB.IsChecked = true;
                }
            }
            UpdateAxesHoming();
            UpdateHomeSequenceAndDirection();
        }

        /// <summary>
        /// Choosing a hardware pair resets and locks both software slave boxes, and choosing none
        /// unlocks them. Setting SelectedIndex here does not raise their DropDownClosed handlers.
        /// </summary>
        private void HardwarePairedComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (hardwarePairedComboBox.SelectedIndex != 0)
            {
                axis4SlaveBox.SelectedIndex = 0;
                axis5SlaveBox.SelectedIndex = 0;
                axis4SlaveBox.IsEnabled = false;
                axis5SlaveBox.IsEnabled = false;
            }
            else
            {
                axis4SlaveBox.IsEnabled = true;
                axis5SlaveBox.IsEnabled = true;
            }

            UpdateAxesHoming();
        }

        private void AxisToAutoSquareComboBox_Checked(object sender, RoutedEventArgs e)
        {
            UpdatePairingSlaveAndMasterInputLocations();
        }

        /// <summary>
        /// Applies a new axis 4 pairing, reverting it to unpaired without a pro license (plasma
        /// exempt). A pairing locks out hardware pairing, enables the reversal box, mirrors the
        /// master and moves axis 5 off the same master; if axis 5 ends up unpaired, axis 4 becomes
        /// the auto-square target. Unpairing re-enables hardware pairing only when axis 5 is also
        /// unpaired.
        /// </summary>
        private void Axis4SlaveBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!GeneralUtils.HasProLicense() && axis4SlaveBox.SelectedIndex != 0
                    && !MainWindow.mainWindow.IsPlasma)
            {
                MessageUtils.ShowErrorMessage(Messages.AxisPairingProLicense);
                axis4SlaveBox.SelectedIndex = 0;
            }

            // Runs before the branches so the displayed inputs reflect the selection left after
            // the license check.
            UpdatePairingSlaveAndMasterInputLocations();

            if (axis4SlaveBox.SelectedIndex != 0)
            {
                hardwarePairedComboBox.IsEnabled = false;
                hardwarePairedComboBox.SelectedIndex = 0;
                ComboBoxAxis4SlaveReverse.IsEnabled = true;
                UpdateAxesHoming();
                MirrorFourthAxisWithAxis(axis4SlaveBox.SelectedIndex);

                // Two slaves may not share one master: with axis 4 paired to 2 and axis 5 also on
                // 2, axis 5 is reset to 0.
                if (!AxisSelectionsCompatible(axis4SlaveBox.SelectedIndex, axis5SlaveBox.SelectedIndex))
                {
                    axis5SlaveBox.SelectedIndex = 0;
                }

                if(axis5SlaveBox.SelectedIndex == 0)
                {
                    AxisToAutoSquareComboBox.IsChecked = true;
                }
            }
            else
            {
                this.ComboBoxAxis4SlaveReverse.IsEnabled = false;

                if (axis5SlaveBox.SelectedIndex == 0)
                {
                    hardwarePairedComboBox.IsEnabled = true;
                    UpdateAxesHoming();
                }
            }
            this.FigureOutDisables();
        }

        /// <summary>
        /// Axis 5 counterpart of the axis 4 handler. Here a pairing that leaves axis 4 unpaired
        /// makes axis 5 the auto-square target by clearing the checkbox.
        /// </summary>
        private void Axis5SlaveBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!GeneralUtils.HasProLicense() && axis5SlaveBox.SelectedIndex != 0
                    && !MainWindow.mainWindow.IsPlasma)
            {
                MessageUtils.ShowErrorMessage(Messages.AxisPairingProLicense);
                axis5SlaveBox.SelectedIndex = 0;
            }

            UpdatePairingSlaveAndMasterInputLocations();
            if (axis5SlaveBox.SelectedIndex != 0)
            {
                hardwarePairedComboBox.IsEnabled = false;
                hardwarePairedComboBox.SelectedIndex = 0;
                ComboBoxAxis5SlaveReverse.IsEnabled = true;
                UpdateAxesHoming();
                MirrorFifthAxisWithAxis(axis5SlaveBox.SelectedIndex);

                if (!AxisSelectionsCompatible(axis5SlaveBox.SelectedIndex, axis4SlaveBox.SelectedIndex))
                {
                    axis4SlaveBox.SelectedIndex = 0;
                }

                if (axis4SlaveBox.SelectedIndex == 0)
                {
                    AxisToAutoSquareComboBox.IsChecked = false;
                }
            }
            else
            {
                ComboBoxAxis5SlaveReverse.IsEnabled = false;

                if (axis4SlaveBox.SelectedIndex == 0)
                {
                    hardwarePairedComboBox.IsEnabled = true;
                    UpdateAxesHoming();
                }
            }

            // Axis 5 following axis 4 makes axis 4 a master, so axis 4 is forced unpaired and its
            // slave controls are locked, with a warning when its Label is 'N'. Any other selection
            // unlocks the axis 4 box and its reversal checkbox.
            if (axis5SlaveBox.SelectedIndex == 4)
            {
                axis4SlaveBox.SelectedIndex = 0;
                axis4SlaveBox.IsEnabled = false;
                ComboBoxAxis4SlaveReverse.IsChecked = false;
                ComboBoxAxis4SlaveReverse.IsEnabled = false;
                if (data.Axis4.Label == 'N')
                {
                    MessageUtils.ShowWarningMessage(Messages.UnlabeledMaster);
                }
            }
            else
            {
                axis4SlaveBox.IsEnabled = true;
                ComboBoxAxis4SlaveReverse.IsEnabled = true;
            }
            this.FigureOutDisables();
        }

        /// <summary>
        /// Resolves and displays the PLC inputs for the master and slave home switches and the
        /// auto-square relay output, and stores the master and slave input numbers in
        /// MainWindow.data.AxisHoming. The auto-square checkbox picks the slave: checked uses axis
        /// 4 and its box, unchecked uses axis 5.
        /// </summary>
        public void UpdatePairingSlaveAndMasterInputLocations()
        {
            int axisPairedTo;
            bool isAxisPairingAutoSquare;
            if ((bool)AxisToAutoSquareComboBox.IsChecked)
            {
                axisPairedTo = axis4SlaveBox.SelectedIndex;
                isAxisPairingAutoSquare = true;
            }
            else
            {
                axisPairedTo = axis5SlaveBox.SelectedIndex;
                isAxisPairingAutoSquare = false;
            }

            // With no pairing of either kind, all three display boxes are cleared and the stored
            // inputs are left as they were.
            if (axisPairedTo == 0 &&
                hardwarePairedComboBox.SelectedIndex == 0)
            {
                TextBoxMasterAxisHomeSwitchInput.Text = "";
                TextBoxSlaveAxisHomeSwitchInput.Text = "";
                TextBoxHardwareAxisHomeSwitchInput.Text = "";
            }
            else
            {
                int homeDirectionValue = -1;
                string axisPairedToName = string.Empty;
                int masterPairingInput = 0;
                int slavePairingInput = 0;
                int hardwarePairingOutput = 0;
                bool autoSquareRelayIsSelected = 
                    MainWindow.plc.Definitions.IsSelected(DefinitionTypes.AutoSquareRelay);

                // A hardware pair replaces the software selection as master axis; the slave is
                // still axis 4 or 5, as the checkbox decides.
                if (hardwarePairedComboBox.SelectedIndex != 0)
                {
                    axisPairedTo = hardwarePairedComboBox.SelectedIndex;
                }

                // homeDirectionValue is the master's direction combo index (0, 1 or 2) and stays
                // -1 for any other axis number, which then matches no limit input.
                switch (axisPairedTo)
                {
                    case 1:
                        homeDirectionValue = ComboBoxAxis1HomeDirection.SelectedIndex;
                        break;
                    case 2:
                        homeDirectionValue = ComboBoxAxis2HomeDirection.SelectedIndex;
                        break;
                    case 3:
                        homeDirectionValue = ComboBoxAxis3HomeDirection.SelectedIndex;
                        break;
                    case 4:
                        homeDirectionValue = ComboBoxAxis4HomeDirection.SelectedIndex;
                        break;
                    case 5:
                        homeDirectionValue = ComboBoxAxis5HomeDirection.SelectedIndex;
                        break;
                    case 6:
                        homeDirectionValue = ComboBoxAxis6HomeDirection.SelectedIndex;
                        break;
                }

                // Three candidate lists built from the selected definitions. They are scanned in
                // this order and each match overwrites the last, so a Home input beats a HomeLimit
                // input, which beats a limit input, and within a list the last match wins.
                List<Definition> forwardLimitSwitchInputs =
                    MainWindow.data.Plc.Definitions.All.FindAll(x => 
                        x.Function is Plc.Function.Limit && x.IsSelected);

                List<Definition> multiFunctionInputs =
                    MainWindow.data.Plc.Definitions.All.FindAll(x => 
                        x.Function is Plc.Function.HomeLimit && x.IsSelected);

                List<Definition> homeInputs =
                    MainWindow.data.Plc.Definitions.All.FindAll(x =>
                        x.Function is Plc.Function.Home && x.IsSelected);

                // Limit inputs match on axis and on direction, comparing the Boundary direction as
                // an int with the combo index. Example: master axis 2 with direction index 1 takes
                // an axis 2 limit input whose direction is 1, and an axis 2 Home input found later
                // replaces it.
                foreach (Definition defTemp in forwardLimitSwitchInputs)
                {
                    Plc.Function.Boundary boundaryTemp = defTemp.Function as Plc.Function.Boundary;
                    int functionDirectionValue = (int)boundaryTemp.Direction;
                    int functionAxisValue = boundaryTemp.Axis;

                    if (functionAxisValue == axisPairedTo && functionDirectionValue == homeDirectionValue)
                    {
                        masterPairingInput = defTemp.IONumber;
                    }

                    if (isAxisPairingAutoSquare && functionAxisValue == 4 && functionDirectionValue == homeDirectionValue)
                    {
                        slavePairingInput = defTemp.IONumber;
                    }
                    if (!isAxisPairingAutoSquare && functionAxisValue == 5 && functionDirectionValue == homeDirectionValue)
                    {
                        slavePairingInput = defTemp.IONumber;
                    }
                }

                // HomeLimit inputs match on axis only.
                foreach (Definition defTemp in multiFunctionInputs)
                {
                    Plc.Function.Boundary boundaryTemp = defTemp.Function as Plc.Function.Boundary;

                    if (boundaryTemp.Axis == axisPairedTo)
                    {
                        masterPairingInput = defTemp.IONumber;
                    }
                    if (isAxisPairingAutoSquare && boundaryTemp.Axis == 4)
                    {
                        slavePairingInput = defTemp.IONumber;
                    }
                    if (!isAxisPairingAutoSquare && boundaryTemp.Axis == 5)
                    {
                        slavePairingInput = defTemp.IONumber;
                    }
                }

                // Home inputs match on axis only and are scanned last, so they win.
                foreach (Definition defTemp in homeInputs)
                {
                    Plc.Function.Boundary boundaryTemp = defTemp.Function as Plc.Function.Boundary;

                    if (boundaryTemp.Axis == axisPairedTo)
                    {
                        masterPairingInput = defTemp.IONumber;
                    }
                    if (isAxisPairingAutoSquare && boundaryTemp.Axis == 4)
                    {
                        slavePairingInput = defTemp.IONumber;
                    }
                    if (!isAxisPairingAutoSquare && boundaryTemp.Axis == 5)
                    {
                        slavePairingInput = defTemp.IONumber;
                    }
                }

                // A selected HomeAll input replaces whatever master input was found.
                if(MainWindow.plc.Definitions.IsSelected(DefinitionTypes.HomeAll))
                {
                    masterPairingInput =
                        MainWindow.plc.Definitions.FindIONumber(
                            DefinitionTypes.HomeAll);
                }

                // A selected SlavedHomeInput definition likewise replaces the slave input.
                if(MainWindow.plc.Definitions.IsSelected("SlavedHomeInput"))
                {
                    slavePairingInput =
                    MainWindow.plc.Definitions.FindIONumber(
                        "SlavedHomeInput");
                }

                // An input number of zero means nothing was found, and the box is cleared.
                if (masterPairingInput != 0)
                {
                    SetTextBoxesForInput(
                        MainWindow.plc.Definitions.GetInputDisplayName_NoBob(masterPairingInput),
                        masterPairingInput,
                        AxesPairingType.Master);
                }
                else
                {
                    SetTextBoxesForInput(string.Empty, masterPairingInput, AxesPairingType.NoMaster);
                }

                // MasterInput is stored every time, even as 0. SlaveInput below is stored only
                // when non-zero, so a previous slave value survives a lookup that finds none.
                MainWindow.data.AxisHoming.MasterInput = masterPairingInput;

                if (slavePairingInput != 0)
                {
                    SetTextBoxesForInput(
                        MainWindow.plc.Definitions.GetInputDisplayName_NoBob(slavePairingInput),
                        slavePairingInput,
                        AxesPairingType.Slave);
                    MainWindow.data.AxisHoming.SlaveInput = slavePairingInput;
                }
                else
                {
                    SetTextBoxesForInput(string.Empty, slavePairingInput, AxesPairingType.NoSlave);
                }

                // The relay output is displayed whenever the AutoSquareRelay definition is
                // selected, for software pairing too; UpdateAxesHoming then clears it again in
                // that case.
                if (autoSquareRelayIsSelected)
                {
                    hardwarePairingOutput =
                        MainWindow.plc.Definitions.FindIONumber(DefinitionTypes.AutoSquareRelay);

                    SetTextBoxesForInput("AutoSquareRelayForHardPair", hardwarePairingOutput, AxesPairingType.Hardware);
                }
                else
                {
                    TextBoxHardwareAxisHomeSwitchInput.Text = "";
                }
            }
        }

        /// <summary>
        /// Decides the state of the paired-axes section. &amp;&amp; binds tighter than ||, so the
        /// first branch runs when nothing is paired at all or whenever Simple or Clearpath homing
        /// is selected: it clears the inputs, forces no auto squaring, greys the section and
        /// returns. Otherwise, hardware pairing shows the hardware note and locks the auto-square
        /// target checkbox. Software pairing shows the software note, hides the hardware output
        /// row, and enables the alignment distance only with auto squaring.
        /// </summary>
        private void UpdateAxesHoming()
        {
            // The hardware output row is first made visible on machines other than lathe and
            // IsHickory; the software branch collapses it again.
            if(!MainWindow.mainWindow.IsLathe && !MainWindow.mainWindow.IsHickory)
            {
                HardwareAxisPLCText.Visibility = Visibility.Visible;
                HardwareAxisPLCBorder.Visibility = Visibility.Visible;
            }

            if ((axis4SlaveBox.SelectedIndex == 0 && axis5SlaveBox.SelectedIndex == 0) &&
                hardwarePairedComboBox.SelectedIndex == 0 ||
                (RadioSimple.IsChecked == true || RadioClearpath.IsChecked == true))
            {
                TextBoxMasterAxisHomeSwitchInput.Text = string.Empty;
                TextBoxSlaveAxisHomeSwitchInput.Text = string.Empty;
                TextBoxHardwareAxisHomeSwitchInput.Text = string.Empty;
                NoAutoSquaringRB.IsChecked = true;
                GreyPairedAxesHoming(true);
                infoTextBlock.Text = greyedOutNote;
                return;
            }
            else if (hardwarePairedComboBox.SelectedIndex != 0)
            {
                UpdatePairingSlaveAndMasterInputLocations();
                GreyPairedAxesHoming(false);
                AxisToAutoSquareComboBox.IsEnabled = false;
                infoTextBlock.Text = hardwareNote;
            }
            else
            {
                UpdatePairingSlaveAndMasterInputLocations();
                // GreyPairedAxesHoming(false) enables the alignment box, so its state is set again
                // right after.
                GreyPairedAxesHoming(false);
                TextBoxHardwareAxisHomeSwitchInput.Text = string.Empty;
                if ((bool)AutoSquaringRB.IsChecked)
                {
                    TextBoxSlaveAxisAlignment.IsEnabled = true;
                }
                else
                {
                    TextBoxSlaveAxisAlignment.IsEnabled = false;
                }
                infoTextBlock.Text = softwareNote;
                HardwareAxisPLCText.Visibility = Visibility.Collapsed;
                HardwareAxisPLCBorder.Visibility = Visibility.Collapsed;
            } 
        }

        /// <summary>
        /// Compatible means the two slaves name different masters: (2, 3) passes and (2, 2) fails.
        /// Both callers only reach this with a non-zero first argument.
        /// </summary>
        private bool AxisSelectionsCompatible(int callingAxisPairedTo, int otherAxisPairedTo)
        {
            return !(callingAxisPairedTo == otherAxisPairedTo);
        }

        /// <summary>
        /// Formats one display box. Master and slave read "name, Input 12*", while the hardware
        /// output reads "name, Output9*", with no space before the number. The No cases clear the
        /// boxes they name.
        /// </summary>
        public void SetTextBoxesForInput(string inputType, 
            int inputNum, AxesPairingType masterOrSlave)
        {
            switch (masterOrSlave)
            {
                case AxesPairingType.Master:
                    TextBoxMasterAxisHomeSwitchInput.Text = inputType + ", Input " +
                        inputNum + "*";
                    break;
                case AxesPairingType.Slave:
                    TextBoxSlaveAxisHomeSwitchInput.Text = inputType + ", Input " +
                        inputNum + "*";
                    break;
                case AxesPairingType.Hardware:
                    TextBoxHardwareAxisHomeSwitchInput.Text = inputType + ", Output" +
                        inputNum + "*";
                    break;
                case AxesPairingType.NoSlave:
                    TextBoxSlaveAxisHomeSwitchInput.Text = string.Empty;
                    break;
                case AxesPairingType.NoMaster:
                    TextBoxMasterAxisHomeSwitchInput.Text = string.Empty;
                    break;
                case AxesPairingType.BothNone:
                    TextBoxSlaveAxisHomeSwitchInput.Text = string.Empty;
                    TextBoxMasterAxisHomeSwitchInput.Text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// true greys the section, since the flag is inverted into IsEnabled. Greying also paints
        /// the three PLC borders gray and checks NoAutoSquaringRB, so every greying discards an
        /// auto-squaring choice; enabling paints the borders black.
        /// </summary>
        private void GreyPairedAxesHoming(bool option)
        {
            option = !option;
            PairedAxisHeader.IsEnabled = option;
            PairedAxisSquaringText.IsEnabled = option;
            NoAutoSquaringRB.IsEnabled = option;
            AutoSquaringRB.IsEnabled = option;
            axesSquaringParmValue.IsEnabled = option;
            AxisToAutoSquareText.IsEnabled = option;
            AxisToAutoSquareComboBox.IsEnabled = option;
            axisToAutoSquareParmValue.IsEnabled = option;
            SquaringDistanceText.IsEnabled = option;
            TextBoxSlaveAxisAlignment.IsEnabled = option;
            slaveAxisAlignmentParmValue.IsEnabled = option;
            MasterAxisPLCText.IsEnabled = option;
            MasterPLCBorder.IsEnabled = option;
            SlaveAxisPLCText.IsEnabled = option;
            SlavePLCBorder.IsEnabled = option;
            IOConfigText.IsEnabled = option;
            infoTextBlock.IsEnabled = option;
            LabelPairedAxesHyper.IsEnabled = option;
            HardwareAxisPLCText.IsEnabled = option;
            HardwareAxisPLCBorder.IsEnabled = option;
            if (!option)
            {
                HardwareAxisPLCBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                SlavePLCBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                MasterPLCBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                NoAutoSquaringRB.IsChecked = true;
            }
            else
            {
                HardwareAxisPLCBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                SlavePLCBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                MasterPLCBorder.BorderBrush = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// The sequence grid is hidden for Simple, Clearpath, AbsoluteEncoder and NoHome homing, or
        /// when auto squaring is on with a software slave; the direction grid is hidden only for
        /// those four types. Example: Auto homing with auto squaring and axis 4 paired to 1 hides
        /// the sequences but keeps the directions. Hardware pairing is not counted.
        /// </summary>
        private void UpdateHomeSequenceAndDirection()
        {
            bool disable =
                RadioSimple.IsChecked == true ||
                RadioClearpath.IsChecked == true ||
                RadioAbsoluteEncoder.IsChecked == true ||
                RadioNoHome.IsChecked == true;

            bool disableBecausePaired = 
                (axis4SlaveBox.SelectedIndex != 0) ||
                (axis5SlaveBox.SelectedIndex != 0);

            bool hideBecausePairedAndAutoSquaring = AutoSquaringRB.IsChecked == true && disableBecausePaired;

            GridHomeSeq.Visibility = (disable || hideBecausePairedAndAutoSquaring)
                ? Visibility.Collapsed : Visibility.Visible;
            GridHomeDir.Visibility = (disable)
                ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
