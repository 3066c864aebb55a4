/*
 * Backs the tool touch-off page of the wizard: it copies the tool touch-off settings and some
 * probe settings from the shared Data object into the page's controls, and Save writes the edited
 * values back. Which rows appear depends on the machine kind that MainWindow reports (lathe or
 * mill) and on which PLC inputs are defined, so the constructor works out visibility flags before
 * it builds bindings and loads values. When the touch-off device has no tripped input of its own
 * but the probe does, the touch-off reuses the probe input, and the page ties the type and
 * input-type choices to the probe settings. Parameter-number labels follow MainWindow's
 * ParametersVisible setting through four ParmVisibility sources that are bound in code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Wizard.Utility;
using Wizard.Utility.Validation;
using System.Reflection;
using Svg2Xaml;


namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ToolTouchOff.xaml
    /// </summary>
    public partial class ToolTouchOff : Page, IWizardPage
    {
        Data data;
        /// <summary>
        /// Dropdown labels in index order. The selected index is stored as ToolTouchOffType and
        /// compared with TTTypes values, so this order must line up with those enum values.
        /// </summary>
        readonly string[] comboBoxToolTouchOffTypeItems = { "Mechanical", "Conductive", "TT-1", "TT-2", "TT-4" };
        /// <summary>
        /// Sources for the Visibility bindings built in SetBindings. parmVisibility serves labels
        /// shown on every machine, notLathe serves labels shown only off lathes, lathe serves
        /// lathe-only labels and mill serves mill-only labels. SetBindings and Refresh give each of
        /// them the ParametersVisible value.
        /// </summary>
        readonly ParmVisibility parmVisibility = new ParmVisibility();
        readonly ParmVisibility millParmVisibility = new ParmVisibility();
        readonly ParmVisibility notLatheParmVisibility = new ParmVisibility();
        readonly ParmVisibility latheParmVisibility = new ParmVisibility();
        /// <summary>
        /// Whether the copy-probe-input and copy-probe-detect rows are shown.
        /// DetermineCopyProbeVisibility sets these before SetBindings reads them, and Save forces
        /// the matching setting to false when a row is hidden.
        /// </summary>
        bool displayingCopyProbeInput = true;
        bool displayingCopyProbeDetect = true;


        public ToolTouchOff(Data data)
        {
            InitializeComponent();
            // Must run before SetBindings, which binds the copy-probe parameter labels only when
            // these flags are true. Binding a collapsed label would hand control of its visibility
            // back to the binding.
            DetermineCopyProbeVisibility();
            SetBindings();
            LoadComboBoxItems();
            LoadToolTips();
            CheckIfLathe();
            // The X stylus box is hooked on each keystroke, while the fixed position boxes and the
            // lathe safety clearance box are checked when they lose focus.
            TextBoxLatheXStylusSize.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            XInput.LostFocus += Number.IsTextBoxTextDouble;
            YInput.LostFocus += Number.IsTextBoxTextDouble;
            ZInput.LostFocus += Number.IsTextBoxTextDouble;
            latheZInput.LostFocus += Number.IsTextBoxTextDouble;

            // The help icon is an SVG embedded in this assembly, turned into a DrawingImage at
            // runtime.
            DrawingImage moreInfoIconImg = SvgReader.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("Wizard.Resources.Images.more_info_question_mark.svg"));
            moreInfoIcon.Source = moreInfoIconImg;

            // Load sets the subtract-height checkbox, so the diagram choice below must come after
            // it.
            Load(data);
            SetVisibilityOfTTImage();
        }

        private void DetermineCopyProbeVisibility()
        {
            // A copy-probe row is offered only when the touch-off has no input of its own for that
            // signal. With no TTTripped input the input row shows, and with no TTDetected input
            // the detect row shows.
            displayingCopyProbeInput = !MainWindow.plc.Definitions.IsSelected(DefinitionTypes.TTTripped);
            displayingCopyProbeDetect = !MainWindow.plc.Definitions.IsSelected(DefinitionTypes.TTDetected);

            // On lathes the copy-probe-input label shows a different parameter number.
            if (MainWindow.mainWindow.IsLathe == true)
            {
                copyProbeInputParmValue.Text = "(P244)";
            }

            if (!displayingCopyProbeInput)
            {
                LabelCopyProbeInput.Visibility = Visibility.Collapsed;
                ComboBoxCopyProbeInput.Visibility = Visibility.Collapsed;
                copyProbeInputParmValue.Visibility = Visibility.Collapsed;
            }

            if (!displayingCopyProbeDetect)
            {
                LabelCopyProbeDetect.Visibility = Visibility.Collapsed;
                ComboBoxCopyProbeDetect.Visibility = Visibility.Collapsed;
                copyProbeDetectParmValue.Visibility = Visibility.Collapsed;
            }
        }

        private void CheckIfLathe()
        {
            // Other machines hide the lathe-only section, while lathes hide the touch-off height
            // and fixed location sections.
            if (MainWindow.mainWindow.IsLathe == false)
            {
                notLatheParmVisibility.MillVisibility = Visibility.Visible;
                latheParmVisibility.LatheVisibility = Visibility.Collapsed;
                LatheBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                notLatheParmVisibility.MillVisibility = Visibility.Collapsed;
                latheParmVisibility.LatheVisibility = Visibility.Visible;
                TTHeightBorder.Visibility = Visibility.Collapsed;
                FixedTTBorder.Visibility = Visibility.Collapsed;

            }

            // IsMill is tested apart from IsLathe, so a machine that reports neither gets the
            // non-lathe layout but no Z reference row.
            if (MainWindow.mainWindow.IsMill == false)
            {
                ttZRefLabel.Visibility = System.Windows.Visibility.Collapsed;
                ttZrefCheckBox.Visibility = System.Windows.Visibility.Collapsed;
                millParmVisibility.MillVisibility = Visibility.Collapsed;

            }
            else
            {
                millParmVisibility.MillVisibility = Visibility.Visible;

            }
        }

        #region IWizardPage Interface members
        /// <summary>
        /// Implements the IWizardPage Load method
        /// </summary>
        /// <param name="data">The global data object</param>
        public void Load(Data data)
        {
            // Kept so that Save and the event handlers read and write through this reference.
            this.data = data;

            // The touch-off shares the probe's input when no TTTripped input is defined but
            // ProbeTripped is. A KP3 probe then forces the Mechanical type and locks the dropdown.
            // Save repeats this same test.
            if (MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.TTTripped) == false &&
                MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) == true)
            {
                if (data.Probing.ProbeType == ProbeType.KP3)
                {
                    ComboBoxToolTouchOffType.SelectedIndex = (int)TTTypes.Mechanical;
                    ComboBoxToolTouchOffType.IsEnabled = false;
                }
                else
                {
                    ComboBoxToolTouchOffType.SelectedIndex = this.data.ToolTouchOff.ToolTouchOffType;
                }
            }
            else
            {
                ComboBoxToolTouchOffType.SelectedIndex = this.data.ToolTouchOff.ToolTouchOffType;
            }
            ComboBoxSubToolTouchDev.IsChecked = this.data.ToolTouchOff.SubtractTTDeviceHeight;
            // latheZInput holds the safety clearance, and Save writes it back only if it parses.
            latheZInput.Text = this.data.ToolTouchOff.TTSafetyClearance.ToString();
            TextBoxLatheXStylusSize.Text = this.data.ToolTouchOff.XStylusSize.ToString();
            TextBoxLatheZStylusSize.Text = this.data.ToolTouchOff.ZStylusSize.ToString();
            TextBoxTouchOffHeight.Text = this.data.ToolTouchOff.ToolTouchOffHeight.ToString();

            ComboBoxTTInhibit.IsChecked = this.data.ToolTouchOff.TTInhibit;
            detectorLocationReturnPointCheckbox.IsChecked = this.data.ToolTouchOff.DetectorLocationReturnPoint;
            XInput.Text = this.data.ToolTouchOff.FixedTTXPOS.ToString();
            YInput.Text = this.data.ToolTouchOff.FixedTTYPOS.ToString();
            ZInput.Text = this.data.ToolTouchOff.FixedTTZPOS.ToString();
            ComboBoxTTWarning.IsChecked = this.data.Probing.ProbeWarning;
            ComboBoxProbeProtection.IsChecked = this.data.Probing.ProbeProtection;
            ttZrefCheckBox.IsChecked = this.data.ToolTouchOff.UseTTDeviceForZRef;
            // The copy-probe flags come from the wizard settings, not from Data.
            ComboBoxCopyProbeInput.IsChecked = MainWindow.wizardSettings.CopyProbeInput;
            ComboBoxCopyProbeDetect.IsChecked = MainWindow.wizardSettings.CopyProbeDetect;

            // HandleToolTouchOffType runs last because it reads the type index and the copy-probe
            // checkbox set above. It also overwrites the input-type checkbox's IsEnabled state
            // that HandleToolTouchOffPlcInput has just set.
            HandleToolTouchOffPlcInput(data);
            HandleToolTouchOffType();
        }


        /// <summary>
        /// Implements the IWizardPage Save method
        /// </summary>
        public bool Save()
        {
            if (MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.TTTripped) == false &&
                MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) == true)
            {
                // With a KP3 probe the type is written as ToolTouchOffType.Machine, not as the
                // locked dropdown's index. In the shared-input branch the input type is always
                // copied from the probe.
                if (data.Probing.ProbeType == ProbeType.KP3)
                {
                    data.ToolTouchOff.ToolTouchOffType = ToolTouchOffType.Machine;
                }
                else
                {
                    data.ToolTouchOff.ToolTouchOffType = ComboBoxToolTouchOffType.SelectedIndex;
                }
            
                data.ToolTouchOff.ToolTouchOffInputType = data.Probing.ProbeInputType;
            }
            else
            {
                // A checked box maps to InputType value 0, and an unchecked or null box maps to 1.
                data.ToolTouchOff.ToolTouchOffInputType = (InputType)(ComboBoxInputType.IsChecked.GetValueOrDefault() ? 0 : 1);
                data.ToolTouchOff.ToolTouchOffType = ComboBoxToolTouchOffType.SelectedIndex;
            }

            data.ToolTouchOff.SubtractTTDeviceHeight = (bool)ComboBoxSubToolTouchDev.IsChecked;
            // Text that does not parse as a number, including empty text, keeps the stored value.
            double ttSafetyClearance, xStylusSize, zStylusSize, touchOffHeight, fixedX, fixedY, fixedZ;
            if (double.TryParse(latheZInput.Text, out ttSafetyClearance))
                data.ToolTouchOff.TTSafetyClearance = ttSafetyClearance;
            if (double.TryParse(TextBoxLatheXStylusSize.Text, out xStylusSize))
                data.ToolTouchOff.XStylusSize = xStylusSize;
            if (double.TryParse(TextBoxLatheZStylusSize.Text, out zStylusSize))
                data.ToolTouchOff.ZStylusSize = zStylusSize;
            if (double.TryParse(TextBoxTouchOffHeight.Text, out touchOffHeight))
                data.ToolTouchOff.ToolTouchOffHeight = touchOffHeight;
            // Convert.ToBoolean on the nullable IsChecked stores a null state as false.
            data.ToolTouchOff.TTInhibit = Convert.ToBoolean(ComboBoxTTInhibit.IsChecked);

            if (double.TryParse(XInput.Text, out fixedX))
                data.ToolTouchOff.FixedTTXPOS = fixedX;
            if (double.TryParse(YInput.Text, out fixedY))
                data.ToolTouchOff.FixedTTYPOS = fixedY;
            if (double.TryParse(ZInput.Text, out fixedZ))
                data.ToolTouchOff.FixedTTZPOS = fixedZ;
            data.ToolTouchOff.DetectorLocationReturnPoint = (bool)detectorLocationReturnPointCheckbox.IsChecked;
            data.Probing.ProbeWarning = (bool)ComboBoxTTWarning.IsChecked;
            data.Probing.ProbeProtection = (bool)ComboBoxProbeProtection.IsChecked;
            data.ToolTouchOff.UseTTDeviceForZRef = (bool)ttZrefCheckBox.IsChecked;

            // A hidden copy-probe row cannot be ticked by the user, so its setting is cleared
            // instead of being read from the hidden checkbox.
            if (displayingCopyProbeInput)
            {
                MainWindow.wizardSettings.CopyProbeInput = (bool)ComboBoxCopyProbeInput.IsChecked;
            }
            else
            {
                MainWindow.wizardSettings.CopyProbeInput = false;
            }

            if (displayingCopyProbeDetect)
            {
                MainWindow.wizardSettings.CopyProbeDetect = (bool)ComboBoxCopyProbeDetect.IsChecked;
            }
            else
            {
                MainWindow.wizardSettings.CopyProbeDetect = false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Works out the input-type checkbox again after the user picks a type.
        /// </summary>
        private void ComboBoxToolTouchOffType_DropDownClosed(object sender, EventArgs e)
        {
            HandleToolTouchOffType();
        }

        private void HandleToolTouchOffPlcInput(Data data)
        {
            // Shows the input the touch-off will read, and prefers its own TTTripped input over
            // the shared ProbeTripped input. For example, TTTripped on input 12 gives "Input 12".
            // With neither input defined the box is empty.
            if (data.Plc.Definitions.IsSelected(DefinitionTypes.TTTripped))
            {
                TextBoxTouchOffInput.Text = "Input " + data.Plc.Definitions.FindIONumber(DefinitionTypes.TTTripped).ToString();
            }
            else if (data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped))
            {
                TextBoxTouchOffInput.Text = "Input " + data.Plc.Definitions.FindIONumber(DefinitionTypes.ProbeTripped).ToString();
            }
            else
            {
                TextBoxTouchOffInput.Text = string.Empty;
            }

            // TT inhibit is enabled only when a TTDetected input is defined.
            if (!data.Plc.Definitions.IsSelected(DefinitionTypes.TTDetected))
            {
                ComboBoxTTInhibit.IsEnabled = false;
            }
            else
            {
                ComboBoxTTInhibit.IsEnabled = true;
            }

            // When the probe input is shared, the input type comes from the probe, so this
            // checkbox is disabled here.
            if (MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.TTTripped) == false &&
                MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) == true)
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
            // Copying applies only when the ProbeTripped input exists and the copy row is both
            // shown and ticked.
            bool copyProbeInput = MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) == true && displayingCopyProbeInput && ComboBoxCopyProbeInput.IsChecked.Value;
            bool isMechanical = ComboBoxToolTouchOffType.SelectedIndex == (int)TTTypes.Mechanical;
            bool isTT4 = ComboBoxToolTouchOffType.SelectedIndex == (int)TTTypes.TT4;

            bool isHickory = MainWindow.mainWindow.IsHickory;
            // Only the Mechanical type lets the user choose the input type.
            ComboBoxInputType.IsEnabled = isMechanical;

            // The checkbox reads as normally open. A copied probe setting wins first, then the
            // stored touch-off setting for mechanical devices. Any other type gets a fixed value:
            // checked, except TT-4, which is checked only when IsHickory is true. For example,
            // TT-4 with IsHickory false leaves it unchecked.
            if (copyProbeInput)
            {
                ComboBoxInputType.IsChecked = data.Probing.ProbeInputType == InputType.NormallyOpen;
            }
            else if (isMechanical)
            {
                ComboBoxInputType.IsChecked = data.ToolTouchOff.ToolTouchOffInputType == InputType.NormallyOpen;
            }
            else
            {
                ComboBoxInputType.IsChecked = isTT4 ? isHickory : true;
            }
        }

        private void LabelProbeSetupHyper_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
           // Opens the link's address through the shell. Marking the event handled stops the
           // hosting frame from navigating the page to it.
           System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri ));
           e.Handled = true;
        }

        /// <summary>
        /// Loads the items for the tool touch off dropdowns.
        /// </summary>
        private void LoadComboBoxItems()
        {
            ComboBoxToolTouchOffType.ItemsSource = comboBoxToolTouchOffTypeItems;
        }

        /// <summary>
        /// Loads the tooltips for each UI element/input.
        /// </summary>
        private void LoadToolTips()
        {
            TextBoxTouchOffInput.ToolTip = Wizard.Resources.Strings.ToolTips.ToolTouchOff_TouchOffInputTextBoxToolTip;
            ComboBoxInputType.ToolTip = Wizard.Resources.Strings.ToolTips.ToolTouchOff_ComboBoxInputTypeToolTip;
            ComboBoxSubToolTouchDev.ToolTip = Wizard.Resources.Strings.ToolTips.ToolTouchOff_ComboBoxSubToolTouchDevToolTip;
            TextBoxTouchOffHeight.ToolTip = Wizard.Resources.Strings.ToolTips.ToolTouchOff_TextBoxTouchOffHeightToolTip;
            TextBoxLatheXStylusSize.ToolTip = Wizard.Resources.Strings.ToolTips.ToolTouchOff_LatheXStylusSizeTextBoxToolTip;
            TextBoxLatheZStylusSize.ToolTip = Wizard.Resources.Strings.ToolTips.ToolTouchOff_LatheZStylusSizeTextBoxToolTip;
        }

        /// <summary>
        /// Pushes the current ParametersVisible value into all four binding sources so the bound
        /// labels can follow a change made elsewhere.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            notLatheParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            latheParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            millParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            notLatheParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            latheParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            millParmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // notLatheParmBinding and millParmBinding use the same path but different sources, so
            // the non-lathe labels and the mill-only labels follow separate values that
            // CheckIfLathe sets.
            Binding toolParmBinding = new Binding("ParameterVisibility");
            Binding notLatheParmBinding = new Binding("MillParmVisibility");
            Binding latheParmBinding = new Binding("LatheParmVisibility");
            Binding millParmBinding = new Binding("MillParmVisibility");

            toolParmBinding.Source = parmVisibility;
            notLatheParmBinding.Source = notLatheParmVisibility;
            latheParmBinding.Source = latheParmVisibility;
            millParmBinding.Source = millParmVisibility;
            toolTouchOffTypeParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            inputTypeParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            subtractToolHeightParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            toolTouchOffHeightParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            ttInhibitParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            ttWarningParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            probeProtectionParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            // Hidden copy-probe labels stay unbound, so the Collapsed value set in
            // DetermineCopyProbeVisibility stays in force.
            if (displayingCopyProbeInput)
            {
                copyProbeInputParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            }
            if (displayingCopyProbeDetect)
            {
                copyProbeDetectParmValue.SetBinding(TextBlock.VisibilityProperty, toolParmBinding);
            }
            detectorLocationReturnPointParmValue.SetBinding(TextBlock.VisibilityProperty, notLatheParmBinding);
            ttSafetyClearanceParmValue.SetBinding(TextBlock.VisibilityProperty, notLatheParmBinding);
            xStylusParmValue.SetBinding(TextBlock.VisibilityProperty, latheParmBinding);
            zStylusParmValue.SetBinding(TextBlock.VisibilityProperty, latheParmBinding);
            latheTTSafetyClearanceParmValue.SetBinding(TextBlock.VisibilityProperty, latheParmBinding);
            ttZRefParmValue.SetBinding(TextBlock.VisibilityProperty, millParmBinding);

        }

        private void ComboBoxSubToolTouchDev_Click(object sender, RoutedEventArgs e)
        {
            SetVisibilityOfTTImage();
        }

        
        /// <summary>
        /// Exactly one of the two height diagrams is visible. An unchecked or null box shows the
        /// do-not-subtract diagram. It runs after Load and on each click of the checkbox.
        /// </summary>
        private void SetVisibilityOfTTImage()
        {
            
                if (ComboBoxSubToolTouchDev.IsChecked == true)
                {
                    dontSubTTHeightImg.Visibility = System.Windows.Visibility.Collapsed;
                    subTTHeightImg.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    dontSubTTHeightImg.Visibility = System.Windows.Visibility.Visible;
                    subTTHeightImg.Visibility = System.Windows.Visibility.Collapsed;
                }
            
            
        }

        private void ComboBoxInputType_Click(object sender, RoutedEventArgs e)
        {
            // While the probe input is being copied, the touch-off input type must equal the
            // probe's. A click that breaks this shows a warning and restores the probe's value.
            if (MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) == true && displayingCopyProbeInput && ComboBoxCopyProbeInput.IsChecked.Value)
            {
                if (ComboBoxInputType.IsChecked.Value != (data.Probing.ProbeInputType == InputType.NormallyOpen))
                {
                    MessageUtils.ShowWarningMessage("Tool Touch Off Input Type must match Touch Probe Input Type when using Touch Probe Input");
                    ComboBoxInputType.IsChecked = data.Probing.ProbeInputType == InputType.NormallyOpen;
                }
            }
        }
    }
}
