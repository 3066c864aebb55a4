/*
 * Configures up to two external USB control panels: it shows each panel's connection state and
 * edits the auto-detect flags, knob multipliers, custom knob rates, MPG axis assignments and USB
 * input definitions. The constructor builds the axis list, binds the parameter-number labels,
 * picks between the setup grid and the definitions grid, and ends by calling Load. Load copies
 * values from data.OperatorControlPanel into the controls and fills the USB definition containers.
 * Save does the reverse: it gathers the chosen definitions from the containers and parses the text
 * boxes back into the model. The LostFocus handlers put back the stored value whenever typed text
 * fails its range check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using Wizard.Plc.Controls;
using Wizard.Plc;
using Wizard.Plc.Function;
using Svg2Xaml;
using Wizard.Utility;
using System.Windows.Navigation;
using Wizard.Utility.Validation;
using Limit = Wizard.Utility.Validation.Limit;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for OperatorControlPanel.xaml
    /// </summary>
    public partial class OperatorControlPanel : IODefinitionPage, IWizardPage
    {
        /// <summary>
        /// Load puts the same object here and in the base-class Data property. The handlers and
        /// Save read this field, while RefreshDefinitionListboxes and UpdateSelectedDefinitions
        /// read Data.
        /// </summary>
        Data data = null;
        /// <summary>
        /// One binding source is shared by every parameter-number label, so setting
        /// ParameterVisibility here in Refresh or SetBindings drives all of them together.
        /// </summary>
        private ParmVisibility parmVisibility = new ParmVisibility();

        /// <summary>
        /// These are copied from usbOnlineBitsData in Load. Index 0 is panel 1 and index 1 is panel
        /// 2, and they are only read there to choose the status icon and text.
        /// </summary>
        private bool USBBOB_1_isConnected = false;
        private bool USBBOB_2_isConnected = false;

        /// <summary>
        /// Save stores the SelectedIndex, not the text, so position matters: 0 is "Select Axis", 1
        /// is "Use Selector Switch" and 2 is "Axis 1". Extra axes are only appended at the end, so
        /// existing indices keep their meaning. All six combo boxes share this one list instance.
        /// </summary>
        List<string> USBBOB_MPGPort_AxisSelections = new List<string>{"Select Axis",
                                                                          "Use Selector Switch",
                                                                          "Axis 1",
                                                                          "Axis 2",
                                                                          "Axis 3",
                                                                          "Axis 4"};


        public OperatorControlPanel(Data data) : base()
        {
            InitializeComponent();
            this.data = data;

            controlVersion = IODefinitionContainer.Version.UsbInput;

            // A plain List raises no change notifications, so the extra axes must be added before
            // the list is set as ItemsSource below. A six-axis control ends at Axis 6, a Hickory
            // at Axis 8, and any other control at Axis 4.
            if (MainWindow.mainWindow.IsAcornSix)
            {
                USBBOB_MPGPort_AxisSelections.Add("Axis 5");
                USBBOB_MPGPort_AxisSelections.Add("Axis 6");
            }
            else if (MainWindow.mainWindow.IsHickory)
            {
                USBBOB_MPGPort_AxisSelections.Add("Axis 5");
                USBBOB_MPGPort_AxisSelections.Add("Axis 6");
                USBBOB_MPGPort_AxisSelections.Add("Axis 7");
                USBBOB_MPGPort_AxisSelections.Add("Axis 8");
            }

            SetBindings();
            // If both panel COM port parameters are zero, no panel is configured, so only the
            // setup grid is shown. If either one is nonzero, the input definitions grid is shown
            // instead.
            if (GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_PANEL_1_COM_PORT_PARM) == 0 &&
                GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_PANEL_2_COM_PORT_PARM) == 0)
            {
                ControlPanelSetupGrid.Visibility = Visibility.Visible;
                InputDefinitionsGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                ControlPanelSetupGrid.Visibility = Visibility.Collapsed;
                InputDefinitionsGrid.Visibility = Visibility.Visible;
            }

            USBBOB_1_ComboBoxMPG1.ItemsSource = USBBOB_MPGPort_AxisSelections;
            USBBOB_1_ComboBoxMPG2.ItemsSource = USBBOB_MPGPort_AxisSelections;
            USBBOB_1_ComboBoxMPG3.ItemsSource = USBBOB_MPGPort_AxisSelections;

            USBBOB_2_ComboBoxMPG1.ItemsSource = USBBOB_MPGPort_AxisSelections;
            USBBOB_2_ComboBoxMPG2.ItemsSource = USBBOB_MPGPort_AxisSelections;
            USBBOB_2_ComboBoxMPG3.ItemsSource = USBBOB_MPGPort_AxisSelections;

            USBBOB_1_ComboBoxMPG1.SelectedItem = "MPG (H8)";
            USBBOB_2_ComboBoxMPG1.SelectedItem = "MPG (H8)";

            USBBOB_1_ComboBoxMPG2.SelectedItem = "MPG (H9)";
            USBBOB_2_ComboBoxMPG2.SelectedItem = "MPG (H9)";

            USBBOB_1_ComboBoxMPG3.SelectedItem = "MPG (H10)";
            USBBOB_2_ComboBoxMPG3.SelectedItem = "MPG (H10)";

            // Load runs last so that the SelectedIndex values from mpgAxes are applied to combo
            // boxes whose ItemsSource is already filled.
            Load(this.data);
        }

        public override void RefreshDefinitionListboxes()
        {
            // The filter matches the exact UsbInput type, not derived types, and drops custom and
            // hidden functions. The result is materialised with ToList so the list view gets a
            // fixed snapshot.
            System.Linq.Expressions.Expression<Func<Definition, bool>> filter =
                x => (x.Function.GetType() == typeof(UsbInput)) && !x.Function.IsCustom && !x.Function.Hidden;
            ListViewUSBBOB.ItemsSource = Data.Plc.Definitions.Available.AsQueryable().Where(filter).ToList();

        }

        /// <summary>
        /// This opens the link's absolute URI through the shell's default handler. Marking the
        /// event handled stops the page from trying to navigate to it itself.
        /// </summary>
        private void TextBlock_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        protected override void LoadConfiguration(Plc.Configuration.Manager configuration)
        {
            // Each USB container gets its own new list holding every configured USB input.
            foreach (var definitions in this.usbIoDefinitionContainers)
            {
                definitions.SetDefinitions(configuration.UsbInputs.ToList());
            }
        }

        /// <summary>
        /// The allowed range is 1 to 20. On failure the text falls back to the model value, which
        /// changes only in Load or Save, so the box shows the last loaded or saved number. For
        /// example, typing 25 brings back the previous value.
        /// </summary>
        private void FeedKnobMultiplier_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = (sender as TextBox).Text;
            Limit.LimitCheckDouble feedKnobMultiplierLimits = new Limit.LimitCheckDouble() { lowRange = 1, highRange = 20 };
            if (!Limit.CheckLimitValue(feedKnobMultiplierLimits, txt, true, false))
            {
                ((TextBox)sender).Text = data.OperatorControlPanel.FeedKnobMultiplier.ToString();
                return;
            }
        }

        private void SpindleKnobMultiplier_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = (sender as TextBox).Text;
            Limit.LimitCheckDouble spindleKnobMultiplierLimits = new Limit.LimitCheckDouble() { lowRange = 1, highRange = 20 };
            if (!Limit.CheckLimitValue(spindleKnobMultiplierLimits, txt, true, false))
            {
                ((TextBox)sender).Text = data.OperatorControlPanel.SpindleKnobMultiplier.ToString();
                return;
            }
        }

        private void RapidKnobMultiplier_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = (sender as TextBox).Text;
            Limit.LimitCheckDouble rapidKnobMultiplierLimits = new Limit.LimitCheckDouble() { lowRange = 1, highRange = 20 };
            if (!Limit.CheckLimitValue(rapidKnobMultiplierLimits, txt, true, false))
            {
                ((TextBox)sender).Text = data.OperatorControlPanel.RapidKnobMultiplier.ToString();
                return;
            }
        }

        /// <summary>
        /// The custom rate ranges differ by knob: feed is 1 to 100, spindle is 1 to 200 and rapid
        /// is 1 to 100. The revert behaviour is the same as for the multipliers.
        /// </summary>
        private void FeedKnobCustomRate_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = (sender as TextBox).Text;
            Limit.LimitCheckDouble feedKnobCustomRateLimits = new Limit.LimitCheckDouble() { lowRange = 1, highRange = 100 };
            if (!Limit.CheckLimitValue(feedKnobCustomRateLimits, txt, true, false))
            {
                ((TextBox)sender).Text = data.OperatorControlPanel.FeedKnobCustomRate.ToString();
                return;
            }
        }

        private void SpindleKnobCustomRate_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = (sender as TextBox).Text;
            Limit.LimitCheckDouble spindleKnobCustomRateLimits = new Limit.LimitCheckDouble() { lowRange = 1, highRange = 200 };
            if (!Limit.CheckLimitValue(spindleKnobCustomRateLimits, txt, true, false))
            {
                ((TextBox)sender).Text = data.OperatorControlPanel.SpindleKnobCustomRate.ToString();
                return;
            }
        }

        private void RapidKnobCustomRate_LostFocus(object sender, RoutedEventArgs e)
        {
            string txt = (sender as TextBox).Text;
            Limit.LimitCheckDouble rapidKnobCustomRateLimits = new Limit.LimitCheckDouble() { lowRange = 1, highRange = 100 };
            if (!Limit.CheckLimitValue(rapidKnobCustomRateLimits, txt, true, false))
            {
                ((TextBox)sender).Text = data.OperatorControlPanel.RapidKnobCustomRate.ToString();
                return;
            }
        }

        private void TextBox_IntegerTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The text box is passed by ref so the validator can change its content as the user
            // types.
            Number.ValidateTextBoxInputAsInteger(ref textBox);
        }

        protected override void UpdateSelectedDefinitions()
        {
            // Definitions are collected from the containers in list order, panel 1 before panel 2,
            // and handed over as one combined list.
            List<Definition> definitions = new List<Definition>();

            foreach (var container in this.usbIoDefinitionContainers)
            {
                definitions.AddRange(container.GetDefinitions());
            }

            this.Data.Plc.Definitions.UpdateSelectedUsbInputs(definitions);
        }

        private void SetForegroundColor(FrameworkElement element, string colorResourceKey)
        {
            // FindResource throws if the key is not found. Only Control and TextBlock elements get
            // the brush, and any other element is left unchanged.
            var brush = (Brush)FindResource(colorResourceKey);

            var control = element as Control;
            if (control != null)
            {
                control.Foreground = brush;
                return;
            }

            var text = element as TextBlock;
            if (text != null)
            {
                text.Foreground = brush;
            }
            
        }

        public bool Save()
        {
            // The definitions are pushed first, then the scalar settings. int.Parse throws on
            // empty or non-integer text, so Save depends on the text boxes already holding whole
            // numbers. IsChecked.Value expects two-state check boxes.
            this.UpdateSelectedDefinitions();

            data.OperatorControlPanel.AutoDetectEnable = autoDetectCheckBox.IsChecked.Value;
            data.OperatorControlPanel.AutoRedetectEnable = autoRedetectCheckBox.IsChecked.Value;
            data.OperatorControlPanel.FeedKnobMultiplier = int.Parse(FeedKnobMultiplier.Text);
            data.OperatorControlPanel.SpindleKnobMultiplier = int.Parse(SpindleKnobMultiplier.Text);
            data.OperatorControlPanel.RapidKnobMultiplier = int.Parse(RapidKnobMultiplier.Text); 
            data.OperatorControlPanel.FeedKnobCustomRate = int.Parse(FeedKnobCustomRate.Text);
            data.OperatorControlPanel.SpindleKnobCustomRate = int.Parse(SpindleKnobCustomRate.Text);
            data.OperatorControlPanel.RapidKnobCustomRate = int.Parse(RapidKnobCustomRate.Text);

            // The mpgAxes layout is fixed: slots 0 to 2 are MPG1 to MPG3 of panel 1, and slots 3
            // to 5 are MPG1 to MPG3 of panel 2. Load reads the same slots, and an empty selection
            // is stored as -1.
            data.OperatorControlPanel.mpgAxes[0] = USBBOB_1_ComboBoxMPG1.SelectedIndex;
            data.OperatorControlPanel.mpgAxes[1] = USBBOB_1_ComboBoxMPG2.SelectedIndex;
            data.OperatorControlPanel.mpgAxes[2] = USBBOB_1_ComboBoxMPG3.SelectedIndex;
            data.OperatorControlPanel.mpgAxes[3] = USBBOB_2_ComboBoxMPG1.SelectedIndex;
            data.OperatorControlPanel.mpgAxes[4] = USBBOB_2_ComboBoxMPG2.SelectedIndex;
            data.OperatorControlPanel.mpgAxes[5] = USBBOB_2_ComboBoxMPG3.SelectedIndex;


            return true;
        }
        
        public void Load(Data data)
        {
            // The DataContext is the OperatorControlPanel model, so XAML bindings on this page
            // resolve against it, not against the whole Data object.
            this.DataContext = data.OperatorControlPanel;
            this.Data = data;

            Assembly _assembly = Assembly.GetExecutingAssembly();

            USBBOB_1_isConnected = data.OperatorControlPanel.usbOnlineBitsData[0];
            USBBOB_2_isConnected = data.OperatorControlPanel.usbOnlineBitsData[1];
            System.IO.Stream _imageStream2;
            // There are three outcomes. If the port is set and the panel is online, it shows green
            // "Connected". If the port is set but the panel is offline, or the port is unset, it
            // shows red "Not Found". The container is set up only when the port parameter is
            // nonzero.
            if (GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_PANEL_1_COM_PORT_PARM) != 0)
            {
                SetupUsbContainer(this.usbIO_Panel1, 0);

                if (USBBOB_1_isConnected)
                {
                    _imageStream2 = _assembly.GetManifestResourceStream("Wizard.Resources.Images.green_check_circle.svg");

                    USBBOB_1_ConnectionStatus.Content = "Connected";
                    SetForegroundColor(this.USBBOB_1_ConnectionStatus, "IOGreen");
                }
                else
                {
                    _imageStream2 = _assembly.GetManifestResourceStream("Wizard.Resources.Images.red_X_circle.svg");
                    USBBOB_1_ConnectionStatus.Content = "Not Found";
                    SetForegroundColor(this.USBBOB_1_ConnectionStatus, "IORed");
                }
            }
            else
            {
                _imageStream2 = _assembly.GetManifestResourceStream("Wizard.Resources.Images.red_X_circle.svg");
                USBBOB_1_ConnectionStatus.Content = "Not Found";
                SetForegroundColor(this.USBBOB_1_ConnectionStatus, "IORed");
            }


            System.IO.Stream _imageStream4;
            if (GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_PANEL_2_COM_PORT_PARM) != 0)
            {
                SetupUsbContainer(this.usbIO_Panel2, 1);

                // The MPG setup for panel 2 is made visible only when its port is set. Nothing in
                // this file hides it again.
                USBBOB_2_MPGSetup.Visibility = Visibility.Visible;
                if (USBBOB_2_isConnected)
                {
                    _imageStream4 = _assembly.GetManifestResourceStream("Wizard.Resources.Images.green_check_circle.svg");
                    USBBOB_2_ConnectionStatus.Content = "Connected";
                    SetForegroundColor(this.USBBOB_2_ConnectionStatus, "IOGreen");
                }
                else
                {
                    _imageStream4 = _assembly.GetManifestResourceStream("Wizard.Resources.Images.red_X_circle.svg");
                    USBBOB_2_ConnectionStatus.Content = "Not Found";
                    SetForegroundColor(this.USBBOB_2_ConnectionStatus, "IORed");
                }
            }
            else
            {
                _imageStream4 = _assembly.GetManifestResourceStream("Wizard.Resources.Images.red_X_circle.svg");
                USBBOB_2_ConnectionStatus.Content = "Not Found";
                SetForegroundColor(this.USBBOB_2_ConnectionStatus, "IORed");
            }


            // Every branch above assigns both streams. SvgReader turns each embedded SVG into a
            // DrawingImage for the status icon, so the resource names must match the embedded
            // resources.
            System.Windows.Media.DrawingImage drawingImage2 = SvgReader.Load(_imageStream2);
            USBBOB_1_ConnectionStatusIcon.Source = drawingImage2;

            
            System.Windows.Media.DrawingImage drawingImage4 = SvgReader.Load(_imageStream4);
            USBBOB_2_ConnectionStatusIcon.Source = drawingImage4;

            autoDetectCheckBox.IsChecked = data.OperatorControlPanel.AutoDetectEnable;
            autoRedetectCheckBox.IsChecked = data.OperatorControlPanel.AutoRedetectEnable;

            this.FeedKnobMultiplier.Text = data.OperatorControlPanel.FeedKnobMultiplier.ToString();
            this.SpindleKnobMultiplier.Text = data.OperatorControlPanel.SpindleKnobMultiplier.ToString();
            this.RapidKnobMultiplier.Text = data.OperatorControlPanel.RapidKnobMultiplier.ToString();
            this.FeedKnobCustomRate.Text = data.OperatorControlPanel.FeedKnobCustomRate.ToString();
            this.SpindleKnobCustomRate.Text = data.OperatorControlPanel.SpindleKnobCustomRate.ToString();
            this.RapidKnobCustomRate.Text = data.OperatorControlPanel.RapidKnobCustomRate.ToString();

            // The stored indices are applied in the same slot order that Save writes.
            USBBOB_1_ComboBoxMPG1.SelectedIndex = data.OperatorControlPanel.mpgAxes[0];
            USBBOB_1_ComboBoxMPG2.SelectedIndex = data.OperatorControlPanel.mpgAxes[1];
            USBBOB_1_ComboBoxMPG3.SelectedIndex = data.OperatorControlPanel.mpgAxes[2];
            USBBOB_2_ComboBoxMPG1.SelectedIndex = data.OperatorControlPanel.mpgAxes[3];
            USBBOB_2_ComboBoxMPG2.SelectedIndex = data.OperatorControlPanel.mpgAxes[4];
            USBBOB_2_ComboBoxMPG3.SelectedIndex = data.OperatorControlPanel.mpgAxes[5];

            // The available definitions list is refreshed before the containers are filled from
            // the PLC configuration.
            this.RefreshDefinitionListboxes();
            LoadConfiguration(data.Plc.Configuration);
        }
        public void Refresh()
        {
            // This copies the main window's current flag into the shared source. Every label bound
            // in SetBindings follows it.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            // One Binding object is reused for all fourteen parameter-number labels, which tie
            // their Visibility to ParameterVisibility on parmVisibility.
            Binding parmVisibilityBinding = new Binding("ParameterVisibility") { Source = this.parmVisibility };


            this.autoDetectParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.autoRedetectParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.MPG4ParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.MPG5ParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.MPG6ParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.MPG7ParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.MPG8ParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.MPG9ParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);

            this.FeedKnobMultiplierParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.SpindleKnobMultiplierParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.RapidKnobMultiplierParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.FeedKnobCustomRateParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.SpindleKnobCustomRateParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.RapidKnobCustomRateParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
        }
    }
}
