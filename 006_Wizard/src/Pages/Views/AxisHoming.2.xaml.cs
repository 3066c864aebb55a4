/*
 * A WPF wizard page that moves the machine's homing settings between a shared Data object and its
 * controls. Load copies stored values into the controls and Save writes the controls back into
 * Data. The settings are the homing method (Auto, Simple or No Home), the home program source
 * (Wizard or Create), and each axis's home direction, home sequence and travel limits. When the
 * pairing value is nonzero, axis 4 is slaved: its controls are hidden and the change handlers copy
 * values from axes 1 to 3 into them. The constructor fills the combo boxes and attaches the
 * handlers before the first Load, and Load sets every radio button before FigureOutDisables reads
 * them.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Wizard.Resources.Strings;
using Wizard.Utility;
using Wizard.Utility.Validation;
namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AxisHoming.xaml
    /// </summary>
    public partial class AxisHoming : Page, IWizardPage
    {
        /// <summary>
        /// A relative path, so Process.Start resolves it against the process's current working
        /// directory, not against MainWindow.rootPath.
        /// </summary>
        private const string parkMacroLocation = @".\system\park.mac";
        private Data data;
        /// <summary>
        /// Position matters: index 0 and 1 are cast to and from the Direction enum in Save and
        /// SetupHomingDirections, so the enum's values 0 and 1 must match these two items in this
        /// order.
        /// </summary>
        private readonly string[] homingDirectionComboBoxItems = { "-(M91)", "+(M92)" };

        /// <summary>
        /// True only when the slave pairing value is zero, meaning axis 4 is an independent axis
        /// rather than a copy of axes 1 to 3.
        /// </summary>
        private bool isFourthAxisEnabled;
        /// <summary>
        /// Read only in Load to hide the sequence boxes; the other methods check
        /// data.PairedAxes.IsAutoSquaringSelected directly.
        /// </summary>
        private bool isAutoSquaring;

        /// <summary>
        /// SetupComboBoxes must run before Load, because SetupHomingDirections selects items by
        /// value from the ItemsSource that it assigns. The handlers are attached before the first
        /// Load.
        /// </summary>
        public AxisHoming(Data data)
		{
            InitializeComponent();
            SetupComboBoxes();
            SetEventHandlers();
            Load(data);
        }

        /// <summary>
        /// Can run again on the same page. Each run resets only the info text's visibility;
        /// controls hidden by an earlier run stay hidden.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data;
            this.DataContext = data;

            // A stored No Home choice disables the program, travel-limit and parking grids and
            // collapses every row of the direction and sequence grids. This radio must be set
            // before SetupHomingType, which tests RadioNoHome.
            if (data.AxisHoming.NoHomeUsed)
            {
                RadioNoHome.IsChecked = true;
                ConfigHomeingPage(true);
                for (int i = 0; i < GridHomeDir.Children.Count; i++)
                {
                    UIElement x = GridHomeDir.Children[i];
                    GeneralUtils.CollapseGridRow(GridHomeDir, x);
                }
                for (int i = 0; i < GridHomeSeq.Children.Count; i++)
                {
                    UIElement x = GridHomeSeq.Children[i];
                    GeneralUtils.CollapseGridRow(GridHomeSeq, x);
                }
            }

            infoTextBlock.Visibility = Visibility.Hidden;
            // Convert.ToBoolean treats any nonzero pairing value as true. For example, a value of
            // 2 gives false here, so axis 4 is treated as slaved.
            isFourthAxisEnabled = !Convert.ToBoolean(data.PairedAxes.SlaveAxisPairingValue);
            isAutoSquaring = Convert.ToBoolean(data.PairedAxes.AutomaticOrManualSquaring);

            if (!isFourthAxisEnabled)
            {
                LabelAxis4HomeDirection.Visibility = Visibility.Hidden;
                ComboBoxAxis4HomeDirection.Visibility = Visibility.Hidden;

                LabelAxis4HomeSequence.Visibility = Visibility.Hidden;
                TextBoxAxis4HomeSequence.Visibility = Visibility.Hidden;

                LabelAxis4TravelLimit.Visibility = Visibility.Hidden;
                TextBoxAxis4PlusTravelLimit.Visibility = Visibility.Hidden;
                TextBoxAxis4MinusTravelLimit.Visibility = Visibility.Hidden;

                // With axis 4 slaved and auto squaring on, the sequence boxes for axes 1 to 3 are
                // hidden too, and the info text is shown in their place.
                if (isAutoSquaring)
                {
                    infoTextBlock.Visibility = Visibility.Visible;
                    LabelAxis1HomeSequence.Visibility = Visibility.Hidden;
                    TextBoxAxis1HomeSequence.Visibility = Visibility.Hidden;

                    LabelAxis2HomeSequence.Visibility = Visibility.Hidden;
                    TextBoxAxis2HomeSequence.Visibility = Visibility.Hidden;

                    LabelAxis3HomeSequence.Visibility = Visibility.Hidden;
                    TextBoxAxis3HomeSequence.Visibility = Visibility.Hidden;
                }
            }

            // SetupHomingType runs after SetupHomingFile so that, with auto squaring on, its
            // choice of Create or Wizard wins.
            SetupHomingDirections();
            SetupHomingFile();
            SetupHomingType();

            // Runs after the radio buttons are set, because it reads their IsChecked state.
            FigureOutDisables();

            // Runs after SetupHomingDirections, so a slaved axis 4 shows its master's direction
            // instead of its own stored direction.
            MirrorFourthAxisWithAxis((int)data.PairedAxes.SlaveAxisPairingValue);
        }

        /// <summary>
        /// Always returns true. Values are written straight into data, with no step that rolls them
        /// back.
        /// </summary>
        public bool Save()
        {
            // SelectedIndex 0 maps to Direction 0 ("-(M91)") and 1 maps to Direction 1. Axis 4's
            // direction is not read from its combo box here.
            data.Axis1.HomingDirection = (Direction)ComboBoxAxis1HomeDirection.SelectedIndex;
            data.Axis2.HomingDirection = (Direction)ComboBoxAxis2HomeDirection.SelectedIndex;
            data.Axis3.HomingDirection = (Direction)ComboBoxAxis3HomeDirection.SelectedIndex;

            // Convert.ToInt32 parses the box text as written, and throws a FormatException on text
            // that is not an integer.
            data.Axis1.HomePriority = Convert.ToInt32(TextBoxAxis1HomeSequence.Text);
            data.Axis2.HomePriority = Convert.ToInt32(TextBoxAxis2HomeSequence.Text);
            data.Axis3.HomePriority = Convert.ToInt32(TextBoxAxis3HomeSequence.Text);
            data.Axis4.HomePriority = Convert.ToInt32(TextBoxAxis4HomeSequence.Text);

            // Cleared first so that only the No Home branch below can set it back to true.
            data.AxisHoming.NoHomeUsed = false;            
            data.AxisHoming.IsSimpleHomeActivated = (RadioSimple.IsChecked == true);
            
            // The file type comes from the program radio combined with the auto-squaring flag. If
            // neither Wizard nor Create is checked, HomingFileType keeps its previous value.
            if (RadioWizard.IsChecked == true)
            {
                if (!data.PairedAxes.IsAutoSquaringSelected)
                {
                    data.AxisHoming.HomingFileType = HomeFileType.Default;
                }
                else
                {
                    data.AxisHoming.HomingFileType = HomeFileType.PairedAxesAutoSquaring;
                }
            }
            else if (RadioCreate.IsChecked == true)
            {
                if (!data.PairedAxes.IsAutoSquaringSelected)
                {
                    data.AxisHoming.HomingFileType = HomeFileType.Custom;
                }
                else
                {
                    data.AxisHoming.HomingFileType = HomeFileType.CustomPairedAutoSquaring;
                }
            }

            // With auto squaring on and Auto checked, this branch is skipped, and since Simple and
            // No Home are not checked either, HomingType keeps its previous value.
            if (RadioAuto.IsChecked == true && !data.PairedAxes.IsAutoSquaringSelected)
            {
                data.AxisHoming.HomingType = HomeType.Switch;
            }
            else if (RadioSimple.IsChecked == true)
            {
                data.AxisHoming.HomingType = HomeType.Jog;
            }
            else if (RadioNoHome.IsChecked == true)
            {
                data.AxisHoming.NoHomeUsed = true;
            }

            // Pairs axis 4 again from the current pairing value, after the axis fields above have
            // been written.
            MirrorFourthAxisWithAxis((int)data.PairedAxes.SlaveAxisPairingValue);

            return true;
        }

        /// <summary>
        /// Fills in a default home sequence by machine type. Only axis 1's direction is reset; the
        /// other directions stay as they are.
        /// </summary>
        private void AssignDefaultHomingOrder()
        {
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
            {
                // Sets axis 1's direction to the first item, "-(M91)".
                ComboBoxAxis1HomeDirection.SelectedItem = homingDirectionComboBoxItems[0];

                // Sequence numbers run in reverse order here: axis 3 gets 1, axis 2 gets 2 and
                // axis 1 gets 3. With axis 4 slaved, the TextChanged handlers copy each of these
                // into axis 4 as it is set.
                TextBoxAxis1HomeSequence.Text = "3";
                TextBoxAxis2HomeSequence.Text = "2";
                TextBoxAxis3HomeSequence.Text = "1";

                if (isFourthAxisEnabled)
                {
                    // Only an independent axis 4 receives its own default of 4.
                    TextBoxAxis4HomeSequence.Text = "4";
                }
            }
            else if (MainWindow.mainWindow.IsLathe)
            {
                // On a lathe the order follows the axis numbers: axis 1 gets 1, axis 2 gets 2 and
                // axis 3 gets 3.
                TextBoxAxis1HomeSequence.Text = "1";
                TextBoxAxis2HomeSequence.Text = "2";
                TextBoxAxis3HomeSequence.Text = "3";

                if (isFourthAxisEnabled)
                {
                    TextBoxAxis4HomeSequence.Text = "4";
                }
            }
            else
            {
                // For any other machine type, the sequence boxes keep their text and only the axis
                // 4 mirroring and pairing run.
                MirrorFourthAxisWithAxis((int)data.PairedAxes.SlaveAxisPairingValue);
            }
        }

        /// <summary>
        /// Auto squaring needs the Auto method. Any other choice triggers a warning and puts the
        /// radio back on Auto. When called from RadioAuto_Click, Auto is already checked, so
        /// nothing happens.
        /// </summary>
        private void CheckForAutoSquaring()
        {
            if (RadioAuto.IsChecked != true && data.PairedAxes.IsAutoSquaringSelected)
            {
                MessageUtils.ShowWarningMessage(Strings.Messages.SimpleHomeAutoSquaringWarning);
                RadioAuto.IsChecked = true;
            }
        }

        /// <summary>
        /// Both program-source radios only recompute which home boxes are enabled.
        /// </summary>
        private void RadioCreate_Click(object sender, RoutedEventArgs e)
        {
            FigureOutDisables();
        }

        private void RadioWizard_Click(object sender, RoutedEventArgs e)
        {
            FigureOutDisables();
        }

        /// <summary>
        /// Order matters: the grids are enabled, the auto-squaring check runs, the box enable state
        /// is recomputed, and then defaults are written into the sequence boxes. The direction and
        /// sequence rows are expanded again afterwards.
        /// </summary>
        private void RadioAuto_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomeingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            AssignDefaultHomingOrder();

            for (int i = 0; i < GridHomeDir.Children.Count; i++)
            {
                UIElement x = GridHomeDir.Children[i];
                GeneralUtils.UnCollapseGridRow(GridHomeDir, x, GridLength.Auto);
            }

            for (int i = 0; i < GridHomeSeq.Children.Count; i++)
            {
                UIElement x = GridHomeSeq.Children[i];
                GeneralUtils.UnCollapseGridRow(GridHomeSeq, x, GridLength.Auto);
            }
        }

        /// <summary>
        /// The same steps as RadioAuto_Click, except the direction and sequence rows are collapsed
        /// at the end. This still happens when CheckForAutoSquaring has switched the radio back to
        /// Auto.
        /// </summary>
        private void RadioSimple_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomeingPage(false);
            CheckForAutoSquaring();
            FigureOutDisables();
            AssignDefaultHomingOrder();

            for (int i = 0; i < GridHomeDir.Children.Count; i++)
            {
                UIElement x = GridHomeDir.Children[i];
                GeneralUtils.CollapseGridRow(GridHomeDir, x);
            }

            for (int i = 0; i < GridHomeSeq.Children.Count; i++)
            {
                UIElement x = GridHomeSeq.Children[i];
                GeneralUtils.CollapseGridRow(GridHomeSeq, x);
            }
        }

        /// <summary>
        /// Disables the three setting grids and collapses the rows. Unlike the other two methods,
        /// it does not write a default order or recompute the enabled boxes.
        /// </summary>
        private void RadioNoHome_Click(object sender, RoutedEventArgs e)
        {
            ConfigHomeingPage(true);
            for (int i = 0; i < GridHomeDir.Children.Count; i++)
            {
                UIElement x = GridHomeDir.Children[i];
                GeneralUtils.CollapseGridRow(GridHomeDir, x);
            }
            for (int i = 0; i < GridHomeSeq.Children.Count; i++)
            {
                UIElement x = GridHomeSeq.Children[i];
                GeneralUtils.CollapseGridRow(GridHomeSeq, x);
            }
        }

        /// <summary>
        /// Passing true disables the program, travel-limit and parking grids; passing false enables
        /// all three.
        /// </summary>
        private void ConfigHomeingPage(bool disable)
        {
            if (disable)
            {
                homeprogramGrid.IsEnabled = false;
                travellimitsGrid.IsEnabled = false;
                parkingGrid.IsEnabled = false;
            }
            else
            {
                homeprogramGrid.IsEnabled = true;
                travellimitsGrid.IsEnabled = true;
                parkingGrid.IsEnabled = true;
            }
        }

        /// <summary>
        /// Axis 4's direction and sequence boxes also need an independent axis 4. Its travel limit
        /// boxes depend only on that flag and ignore value.
        /// </summary>
        private void EnableHomeBoxes(bool value)
        {
            ComboBoxAxis1HomeDirection.IsEnabled = value;
            ComboBoxAxis2HomeDirection.IsEnabled = value;
            ComboBoxAxis3HomeDirection.IsEnabled = value;
            ComboBoxAxis4HomeDirection.IsEnabled = value && isFourthAxisEnabled;

            TextBoxAxis1HomeSequence.IsEnabled = value;
            TextBoxAxis2HomeSequence.IsEnabled = value;
            TextBoxAxis3HomeSequence.IsEnabled = value;
            TextBoxAxis4HomeSequence.IsEnabled = value && isFourthAxisEnabled;

            TextBoxAxis4PlusTravelLimit.IsEnabled = isFourthAxisEnabled;
            TextBoxAxis4MinusTravelLimit.IsEnabled = isFourthAxisEnabled;
        }

        /// <summary>
        /// The direction and sequence boxes are editable only when Auto is checked and Wizard is
        /// checked as well. For example, choosing Auto with Create leaves them all disabled.
        /// </summary>
        private void FigureOutDisables()
        {
            bool radioAutoChecked = (RadioAuto.IsChecked == true);
            bool radioWizardChecked = (RadioWizard.IsChecked == true);
            bool radioHomingBoxesEnabled = radioAutoChecked && radioWizardChecked;

            EnableHomeBoxes(radioHomingBoxesEnabled);
        }

        /// <summary>
        /// Opens the park macro file through Process.Start. On failure, a message box shows where
        /// the file is expected under MainWindow.rootPath.
        /// </summary>
        private void LaunchEditParkMacro(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(parkMacroLocation);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Strings.Messages.FailedOpenPark + " " + MainWindow.rootPath + "\\system directory.", Strings.Messages.MessageboxTitle);
                var exception = new WizardException(Strings.Messages.ParkNotOpening, ex);
            }
        }

        /// <summary>
        /// A pairing value of 1 or 2 copies that axis's direction; any other nonzero value
        /// copies axis 3's. A zero pairing value skips the copy and the pairing step.
        /// </summary>
        private void MirrorFourthAxisWithAxis(int axis)
        {
            // Worked case for a negative pairing value: -1 matches neither 1 nor 2, so axis 3's
            // direction is copied. Math.Abs then turns it into 1, so axis 4 is paired with axis 1.
            if (axis == 1)
            {
                ComboBoxAxis4HomeDirection.SelectedItem = ComboBoxAxis1HomeDirection.SelectedItem;
            }
            else if (axis == 2)
            {
                ComboBoxAxis4HomeDirection.SelectedItem = ComboBoxAxis2HomeDirection.SelectedItem;
            }
            else if (axis != 0)
            {
                ComboBoxAxis4HomeDirection.SelectedItem = ComboBoxAxis3HomeDirection.SelectedItem;
            }

            // The sign is dropped only for the pairing lookup; the direction copy above has
            // already used the signed value.
            axis = Math.Abs(axis);
            if (axis != 0)
            {
                // List.Find returns null when no axis has this AxisNumber, and that null is what
                // PairWithAxis receives.
                var theAxis = data.Axes.Find(x => x.AxisNumber == axis);
                data.Axis4.PairWithAxis(theAxis);
            }
        }   

        /// <summary>
        /// Wires input filtering, range checks and the mirroring to axis 4. The checks are added
        /// before the mirror handlers on each box, so they run first for the same event.
        /// </summary>
        private void SetEventHandlers()
        {
            ButtonEditParkMac.Click += LaunchEditParkMacro;

            TextBoxAxis1PlusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxAxis2PlusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxAxis3PlusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxAxis4PlusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;

            TextBoxAxis1PlusTravelLimit.LostFocus += Number.IsTextBoxTextPositiveDouble;
            TextBoxAxis1PlusTravelLimit.LostFocus += PlusTravelLimit_LostFocus;
            TextBoxAxis2PlusTravelLimit.LostFocus += Number.IsTextBoxTextPositiveDouble;
            TextBoxAxis2PlusTravelLimit.LostFocus += PlusTravelLimit_LostFocus;
            TextBoxAxis3PlusTravelLimit.LostFocus += Number.IsTextBoxTextPositiveDouble;
            TextBoxAxis3PlusTravelLimit.LostFocus += PlusTravelLimit_LostFocus;
            // Axis 4's boxes get only the checks, since they are where mirrored values are
            // written, not a source of them.
            TextBoxAxis4PlusTravelLimit.LostFocus += Number.IsTextBoxTextPositiveDouble;

            TextBoxAxis1MinusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxAxis2MinusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxAxis3MinusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxAxis4MinusTravelLimit.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;

            TextBoxAxis1MinusTravelLimit.LostFocus += Number.IsTextBoxTextNegativeDouble;
            TextBoxAxis1MinusTravelLimit.LostFocus += MinusTravelLimit_LostFocus;
            TextBoxAxis2MinusTravelLimit.LostFocus += Number.IsTextBoxTextNegativeDouble;
            TextBoxAxis2MinusTravelLimit.LostFocus += MinusTravelLimit_LostFocus;
            TextBoxAxis3MinusTravelLimit.LostFocus += Number.IsTextBoxTextNegativeDouble;
            TextBoxAxis3MinusTravelLimit.LostFocus += MinusTravelLimit_LostFocus;
            TextBoxAxis4MinusTravelLimit.LostFocus += Number.IsTextBoxTextNegativeDouble;

            // The sequence boxes are checked on every text change, and not through
            // PreviewTextInput as the travel limits are.
            TextBoxAxis1HomeSequence.TextChanged += Number.ValidateTextBoxInputAsInteger;
            TextBoxAxis1HomeSequence.TextChanged += AxisHomeSequence_TextChanged;
            TextBoxAxis2HomeSequence.TextChanged += Number.ValidateTextBoxInputAsInteger;
            TextBoxAxis2HomeSequence.TextChanged += AxisHomeSequence_TextChanged;
            TextBoxAxis3HomeSequence.TextChanged += Number.ValidateTextBoxInputAsInteger;
            TextBoxAxis3HomeSequence.TextChanged += AxisHomeSequence_TextChanged;
            TextBoxAxis4HomeSequence.TextChanged += Number.ValidateTextBoxInputAsInteger;

            // Axis 4's combo box gets no handler, because it is only ever a target of the
            // mirroring.
            ComboBoxAxis1HomeDirection.DropDownClosed += AxisHomeDirection_DropDownClosed;
            ComboBoxAxis2HomeDirection.DropDownClosed += AxisHomeDirection_DropDownClosed;
            ComboBoxAxis3HomeDirection.DropDownClosed += AxisHomeDirection_DropDownClosed;
        }

        /// <summary>
        /// Fires whenever a drop-down closes, even if the selection did not change. When axis 4 is
        /// slaved, the sender's index is copied into axis 4.
        /// </summary>
        private void AxisHomeDirection_DropDownClosed(object sender, EventArgs e)
        {
            if (sender == ComboBoxAxis1HomeDirection)
            {
                if (!isFourthAxisEnabled)
                {
                    ComboBoxAxis4HomeDirection.SelectedIndex = ComboBoxAxis1HomeDirection.SelectedIndex;
                }
            }
            else if (sender == ComboBoxAxis2HomeDirection)
            {
                if (!isFourthAxisEnabled)
                {
                    ComboBoxAxis4HomeDirection.SelectedIndex = ComboBoxAxis2HomeDirection.SelectedIndex;
                }
            }
            else if (sender == ComboBoxAxis3HomeDirection)
            {
                if (!isFourthAxisEnabled)
                {
                    ComboBoxAxis4HomeDirection.SelectedIndex = ComboBoxAxis3HomeDirection.SelectedIndex;
                }
            }
        }

        private void AxisHomeSequence_TextChanged(object sender, RoutedEventArgs e)
        {
            // The source is whichever of axes 1 to 3 raised the event; the pairing number is not
            // consulted here or in the two travel-limit handlers below.
            if (sender == TextBoxAxis1HomeSequence)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4HomeSequence.Text = TextBoxAxis1HomeSequence.Text;
                }
            }
            else if (sender == TextBoxAxis2HomeSequence)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4HomeSequence.Text = TextBoxAxis2HomeSequence.Text;
                }
            }
            else if (sender == TextBoxAxis3HomeSequence)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4HomeSequence.Text = TextBoxAxis3HomeSequence.Text;
                }
            }
        }

        /// <summary>
        /// Copies a negative travel limit into axis 4 when it loses focus. This handler is added
        /// after IsTextBoxTextNegativeDouble, so it runs after that check.
        /// </summary>
        private void MinusTravelLimit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender == TextBoxAxis1MinusTravelLimit)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4MinusTravelLimit.Text = TextBoxAxis1MinusTravelLimit.Text;
                }
            }
            else if (sender == TextBoxAxis2MinusTravelLimit)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4MinusTravelLimit.Text = TextBoxAxis2MinusTravelLimit.Text;
                }
            }
            else if (sender == TextBoxAxis3MinusTravelLimit)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4MinusTravelLimit.Text = TextBoxAxis3MinusTravelLimit.Text;
                }
            }
        }

        /// <summary>
        /// The same mirroring for the positive travel limits, run after
        /// IsTextBoxTextPositiveDouble.
        /// </summary>
        private void PlusTravelLimit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender == TextBoxAxis1PlusTravelLimit)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4PlusTravelLimit.Text = TextBoxAxis1PlusTravelLimit.Text;
                }
            }
            else if (sender == TextBoxAxis2PlusTravelLimit)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4PlusTravelLimit.Text = TextBoxAxis2PlusTravelLimit.Text;
                }
            }
            else if (sender == TextBoxAxis3PlusTravelLimit)
            {
                if (!isFourthAxisEnabled)
                {
                    TextBoxAxis4PlusTravelLimit.Text = TextBoxAxis3PlusTravelLimit.Text;
                }
            }
        }

        /// <summary>
        /// All four combo boxes share one array as their ItemsSource and start on "-(M91)". The
        /// page texts are then set by machine type; types other than mill, router, plasma and lathe
        /// keep the XAML text.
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

            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
            {
                Titlehoming.Content = PageText.HomeProgramMill;
                homingInfo.Text = PageText.HomeInfoMill;
                homingMoreInfo.Text = PageText.HomingMoreInfoMill;
                RadioCreate.Content = PageText.CreateOwnMill;
            }
            else if (MainWindow.mainWindow.IsLathe)
            {
                Titlehoming.Content = PageText.HomeProgramLathe;
                homingInfo.Text = PageText.HomeInfoLathe;
                homingMoreInfo.Text = PageText.HomingMoreInfoLathe;
                RadioCreate.Content = PageText.CreateOwnLathe;
            }
        }

        private void SetupHomingDirections()
        {
            // SelectedValue with no SelectedValuePath matches the item itself. A HomingDirection
            // whose int value is not 0 or 1 throws IndexOutOfRangeException on this array.
            ComboBoxAxis1HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis1.HomingDirection];
            ComboBoxAxis2HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis2.HomingDirection];
            ComboBoxAxis3HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis3.HomingDirection];
            ComboBoxAxis4HomeDirection.SelectedValue = homingDirectionComboBoxItems[(int)data.Axis4.HomingDirection];
        }

        /// <summary>
        /// PairedAxesAutoSquaring leaves both program radios unchanged here; SetupHomingType then
        /// checks Wizard for it.
        /// </summary>
        private void SetupHomingFile()
        {
            if (data.AxisHoming.HomingFileType != HomeFileType.PairedAxesAutoSquaring)
            {
                if (data.AxisHoming.HomingFileType == HomeFileType.Default)
                {
                    RadioWizard.IsChecked = true;
                }
                else if (data.AxisHoming.HomingFileType == HomeFileType.Custom)
                {
                    RadioCreate.IsChecked = true;
                }
            }

            // The custom auto-squaring file type also maps to Create.
            if (data.AxisHoming.HomingFileType == HomeFileType.CustomPairedAutoSquaring)
            {
                RadioCreate.IsChecked = true;
            }
        }

        /// <summary>
        /// With auto squaring on, Auto is forced, and Create or Wizard is chosen again, overriding
        /// SetupHomingFile.
        /// </summary>
        private void SetupHomingType()
        {
            if (data.PairedAxes.IsAutoSquaringSelected)
            {
                RadioAuto.IsChecked = true;

                if (data.AxisHoming.HomingFileType == HomeFileType.CustomPairedAutoSquaring || data.AxisHoming.HomingFileType == HomeFileType.Custom)
                {
                    RadioCreate.IsChecked = true;
                }
                else
                {
                    RadioWizard.IsChecked = true;
                }
            }
            else
            {
                // The No Home test depends on Load having checked RadioNoHome first. If that radio
                // is checked, neither branch runs, and the method radio stays on No Home.
                if (data.AxisHoming.HomingType == HomeType.Jog && RadioNoHome.IsChecked == false)
                {
                    RadioSimple.IsChecked = true;
                    for (int i = 0; i < GridHomeDir.Children.Count; i++)
                    {
                        UIElement x = GridHomeDir.Children[i];
                        GeneralUtils.CollapseGridRow(GridHomeDir, x);
                    }
                    for (int i = 0; i < GridHomeSeq.Children.Count; i++)
                    {
                        UIElement x = GridHomeSeq.Children[i];
                        GeneralUtils.CollapseGridRow(GridHomeSeq, x);
                    }
                }
                else if (data.AxisHoming.HomingType == HomeType.Switch && RadioNoHome.IsChecked == false)
                {
                    RadioAuto.IsChecked = true;
                }
            }
        }
    }
}
