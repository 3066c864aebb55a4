/*
 * Backs a wizard page that edits probe settings: probe type, input polarity, probing distances and
 * rates, and per-axis probe jog rates. The constructor fills the controls from the shared Data
 * object through Load, and Save copies them back, including the touch-off input type and the
 * wizardSettings reference-tool flag. Some edits bypass Save: the slow and fast probe rate boxes
 * write to data when they lose focus, and jog rate boxes send their value straight to the CNC
 * axis. Probe type changes re-run HandleProbeType, which locks and defaults the polarity checkbox
 * for non-mechanical probes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Wizard.Resources.Strings;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
  /// <summary>
  /// Interaction logic for Probing.xaml
  /// </summary>
  public partial class Probing : Page, IWizardPage
  {
    /// <summary>
    /// Order must match the numeric values of ProbeType, since Load, Save and HandleProbeType
    /// convert directly between SelectedIndex and ProbeType.
    /// </summary>
    readonly string[] ProbeTypeComboBoxItems =
      {"Mechanical", "Conductive", "DP-4", "KP-3", "KP-1"};

    private Data data;
    /// <summary>
    /// Inch defaults; UpdateUnitLabels replaces both limits before any jog rate box can be edited,
    /// and ProbeJogRate_LostFocus checks against them.
    /// </summary>
    private double probeJoggingRateMin = 0.5;
    private double probeJoggingRateMax = 50.0;
    /// <summary>
    /// Shared source for the parameter-value visibility bindings made in SetBindings and updated by
    /// Refresh.
    /// </summary>
    private readonly ParmVisibility parmVisibility = new ParmVisibility();

    /// <summary>
    /// Order matters: UpdateUnitLabels sets the jog limits first, and LoadAcornSix must follow Load
    /// because it reads this.data, which stays null until Load assigns it.
    /// </summary>
    public Probing(Data data)
    {
      InitializeComponent();
      SetBindings();
      LoadComboBoxContents();
      UpdateUnitLabels();
      LoadToolTips();
      Load(data); // Load in extended part of the constructor. Sets empty fields with data.
      LoadAcornSix();
    }

    /// <summary>
    /// Public so the page can be refilled from another Data instance; every later handler and Save
    /// act on the instance last passed here.
    /// </summary>
    public void Load(Data data)
    {
      this.data = data;

      // Loads all data into the user input fields.
      ComboBoxProbeProtection.IsChecked = this.data.Probing.ProbeProtection;
      slowProbeRateInput.Text = this.data.Probing.SlowProbeRate.ToString();
      fastProbeRateInput.Text = this.data.Probing.FastProbeRate.ToString();
      probingDistanceTextBox.Text = this.data.Probing.ProbingDistance.ToString();
      TextboxProbeToolNum.Text = this.data.Probing.ProbeToolNum.ToString();
      TextBoxRecoveryDistance.Text = this.data.Probing.ProbeRecoveryDistance.ToString();
      ComboBoxProbeInputType.IsChecked = this.data.Probing.ProbeInputType == InputType.NormallyOpen;
      // Clamps to the last list item: a stored ProbeType of 6 selects index 4 ("KP-1"), and Save
      // then writes 4 back.
      ProbeTypeComboBox.SelectedIndex = Math.Min((int) this.data.Probing.ProbeType, 4);
      ComboBoxProbeInhibit.IsChecked = this.data.Probing.ProbeInhibit;
      ComboBoxProbeWarning.IsChecked = this.data.Probing.ProbeWarning;
      ComboBoxProbeProtectionToolNumber.IsChecked = this.data.Probing.ProbeProtectionBasedOnToolNumber;

      // HandleProbeType runs after the polarity checkbox is set, so for any non-mechanical type
      // the loaded polarity is replaced by that type's default.
      HandleProbePlcInput(data);
      HandleProbeType();

      // Load datasets into jogging rate fields, where dataset count == field count
      axis1SlowJogRate.Text = this.data.Probing.ProbeSlowJog[0].ToString();
      axis2SlowJogRate.Text = this.data.Probing.ProbeSlowJog[1].ToString();
      axis3SlowJogRate.Text = this.data.Probing.ProbeSlowJog[2].ToString();
      axis4SlowJogRate.Text = this.data.Probing.ProbeSlowJog[3].ToString();
      axis5SlowJogRate.Text = this.data.Probing.ProbeSlowJog[4].ToString();
      axis6SlowJogRate.Text = this.data.Probing.ProbeSlowJog[5].ToString();

      axis1FastJogMinusRate.Text = this.data.Probing.ProbeFastMinusJog[0].ToString();
      axis2FastJogMinusRate.Text = this.data.Probing.ProbeFastMinusJog[1].ToString();
      axis3FastJogMinusRate.Text = this.data.Probing.ProbeFastMinusJog[2].ToString();
      axis4FastJogMinusRate.Text = this.data.Probing.ProbeFastMinusJog[3].ToString();
      axis5FastJogMinusRate.Text = this.data.Probing.ProbeFastMinusJog[4].ToString();
      axis6FastJogMinusRate.Text = this.data.Probing.ProbeFastMinusJog[5].ToString();

      axis1FastJogPlusRate.Text = this.data.Probing.ProbeFastPlusJog[0].ToString();
      axis2FastJogPlusRate.Text = this.data.Probing.ProbeFastPlusJog[1].ToString();
      axis3FastJogPlusRate.Text = this.data.Probing.ProbeFastPlusJog[2].ToString();
      axis4FastJogPlusRate.Text = this.data.Probing.ProbeFastPlusJog[3].ToString();
      axis5FastJogPlusRate.Text = this.data.Probing.ProbeFastPlusJog[4].ToString();
      axis6FastJogPlusRate.Text = this.data.Probing.ProbeFastPlusJog[5].ToString();

      // The reference-tool checkbox is loaded only when the measurement reference method is off;
      // otherwise its section is hidden by LoadAcornSix. A null setting shows as unchecked.
      if (!data.ToolTouchOff.ToolMeasurementReferenceMethod)
      {
        ComboBoxTouchProbeDevZRef.IsChecked = MainWindow.wizardSettings.ProbeAsReferenceTool ?? false;
      }
    }

    public void LoadComboBoxContents()
    {
      ProbeTypeComboBox.ItemsSource = ProbeTypeComboBoxItems;
    }

    public bool Save()
    {
      data.Probing.ProbeProtection = ComboBoxProbeProtection.IsChecked;
      // An indeterminate (null) checkbox is saved as NormallyClosed.
      data.Probing.ProbeInputType =
        (ComboBoxProbeInputType.IsChecked ?? false) ? InputType.NormallyOpen : InputType.NormallyClosed;

      data.Probing.ProbeType = (ProbeType) ProbeTypeComboBox.SelectedIndex;

      // Only set the touch off page values if the tool setter input is not in use and the probe input is.
      if (!MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.TTTripped) &&
          MainWindow.data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped))
      {
        if (MainWindow.data.Probing.ProbeType == ProbeType.KP3)
          MainWindow.data.ToolTouchOff.ToolTouchOffType = ToolTouchOffType.Machine;
        MainWindow.data.ToolTouchOff.ToolTouchOffInputType = MainWindow.data.Probing.ProbeInputType;
      }

      data.Probing.ProbingDistance = Convert.ToDouble(probingDistanceTextBox.Text);
      data.Probing.ProbeToolNum = Convert.ToDouble(TextboxProbeToolNum.Text);
      data.Probing.ProbeRecoveryDistance = Convert.ToDouble(TextBoxRecoveryDistance.Text);
      // Convert.ToBoolean turns a null IsChecked into false.
      data.Probing.ProbeInhibit = Convert.ToBoolean(ComboBoxProbeInhibit.IsChecked);
      data.Probing.ProbeWarning = Convert.ToBoolean(ComboBoxProbeWarning.IsChecked);

      // Save all the values in the XAML datagrid, count on the data having at least the same amount of value as fields.
      data.Probing.ProbeSlowJog[0] = Convert.ToDouble(axis1SlowJogRate.Text);
      data.Probing.ProbeSlowJog[1] = Convert.ToDouble(axis2SlowJogRate.Text);
      data.Probing.ProbeSlowJog[2] = Convert.ToDouble(axis3SlowJogRate.Text);
      data.Probing.ProbeSlowJog[3] = Convert.ToDouble(axis4SlowJogRate.Text);
      data.Probing.ProbeSlowJog[4] = Convert.ToDouble(axis5SlowJogRate.Text);
      data.Probing.ProbeSlowJog[5] = Convert.ToDouble(axis6SlowJogRate.Text);

      data.Probing.ProbeFastMinusJog[0] = Convert.ToDouble(axis1FastJogMinusRate.Text);
      data.Probing.ProbeFastMinusJog[1] = Convert.ToDouble(axis2FastJogMinusRate.Text);
      data.Probing.ProbeFastMinusJog[2] = Convert.ToDouble(axis3FastJogMinusRate.Text);
      data.Probing.ProbeFastMinusJog[3] = Convert.ToDouble(axis4FastJogMinusRate.Text);
      data.Probing.ProbeFastMinusJog[4] = Convert.ToDouble(axis5FastJogMinusRate.Text);
      data.Probing.ProbeFastMinusJog[5] = Convert.ToDouble(axis6FastJogMinusRate.Text);

      data.Probing.ProbeFastPlusJog[0] = Convert.ToDouble(axis1FastJogPlusRate.Text);
      data.Probing.ProbeFastPlusJog[1] = Convert.ToDouble(axis2FastJogPlusRate.Text);
      data.Probing.ProbeFastPlusJog[2] = Convert.ToDouble(axis3FastJogPlusRate.Text);
      data.Probing.ProbeFastPlusJog[3] = Convert.ToDouble(axis4FastJogPlusRate.Text);
      data.Probing.ProbeFastPlusJog[4] = Convert.ToDouble(axis5FastJogPlusRate.Text);
      data.Probing.ProbeFastPlusJog[5] = Convert.ToDouble(axis6FastJogPlusRate.Text);

      data.Probing.ProbeProtectionBasedOnToolNumber = ComboBoxProbeProtectionToolNumber.IsChecked.Value;


      // When the measurement reference method is on, the setting is cleared to null, which Load
      // later reads back as false.
      if (!data.ToolTouchOff.ToolMeasurementReferenceMethod)
      {
        MainWindow.wizardSettings.ProbeAsReferenceTool = ComboBoxTouchProbeDevZRef.IsChecked;
      }
      else
      {
        MainWindow.wizardSettings.ProbeAsReferenceTool = null;
      }

      return true;
    }

    /// <summary>
    /// Out-of-range text is left in the box and data keeps its previous rate; in range, TryParse
    /// stores the value at once. A failed parse stores 0.
    /// </summary>
    private void FastProbeRateInput_LostFocus(object sender, RoutedEventArgs e)
    {
      var fastProbeRateValue = ((TextBox) sender).Text;

      if (Limit.CheckLimitValue(1000000, 0, fastProbeRateValue
        , true, false))
      {
        Double.TryParse(fastProbeRateValue, out var fastProbeRateValue_double);
        data.Probing.FastProbeRate = fastProbeRateValue_double;
      }
    }

    /// <summary>
    /// Each PLC lookup is recomputed from the definitions on every Load, so the read-only boxes
    /// show "Input N" for an assigned function and stay empty otherwise.
    /// </summary>
    private void HandleProbePlcInput(Data data)
    {
      if (data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped))
      {
        TextboxProbePLCInput.Text = "Input " + data.Plc.Definitions.FindIONumber(DefinitionTypes.ProbeTripped);
      }
      else
      {
        TextboxProbePLCInput.Text = String.Empty;
      }

      // Probe inhibit can be set only when a ProbeDetected input is assigned; its checked state is
      // still saved when disabled.
      if (!data.Plc.Definitions.IsSelected(DefinitionTypes.ProbeDetected))
      {
        ComboBoxProbeInhibit.IsEnabled = false;
      }
      else
      {
        ComboBoxProbeInhibit.IsEnabled = true;
      }

      if (data.Plc.Definitions.IsSelected(DefinitionTypes.DSPProbeTripped))
      {
        TextboxDSPProbePLCInput.Text =
          "Input " + data.Plc.Definitions.FindIONumber(DefinitionTypes.DSPProbeTripped);
      }
      else
      {
        TextboxDSPProbePLCInput.Text = String.Empty;
      }
    }

    /// <summary>
    /// Called from Load and whenever the type dropdown closes. Only the mechanical probe lets the
    /// user choose polarity; other types get the checkbox disabled and overwritten.
    /// </summary>
    private void HandleProbeType()
    {
      bool mechanicalSelected = ProbeTypeComboBox.SelectedIndex == (int)ProbeType.Mechanical;
      bool kp3Selected = ProbeTypeComboBox.SelectedIndex == (int)ProbeType.KP3;
      // For a non-mechanical type the polarity works out to hickory || !kp3Selected. It is normally
      // open on a Hickory, and on other machines for every type except KP-3.
      bool hickory = MainWindow.mainWindow.IsHickory;
      // Disabling the checkbox keeps its value, so Save still stores whatever polarity was last
      // set.
      ComboBoxProbeInputType.IsEnabled = mechanicalSelected;
      // When a non-mechanical type is selected, set the polarity to the default for that type.
      if (!mechanicalSelected)
        ComboBoxProbeInputType.IsChecked = (!hickory && !kp3Selected) || hickory;
    }

    /// <summary>
    /// Opens the link in the system default handler; marking the event handled keeps the page's
    /// navigation host from also navigating.
    /// </summary>
    private void LabelProbeSetupHyper_RequestNavigate(object sender,
      RequestNavigateEventArgs e)
    {
      Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
      e.Handled = true;
    }

    private void LoadToolTips()
    {
      TextboxProbePLCInput.ToolTip = ToolTips.Probing_TextboxProbePLCInputToolTip;
      ProbeTypeComboBox.ToolTip = ToolTips.Probing_ProbeTypeComboBoxToolTip;
      ComboBoxProbeInputType.ToolTip = ToolTips.Probing_ComboBoxProbeInputTypeToolTip;
      TextboxProbeToolNum.ToolTip = ToolTips.Probing_TextboxProbeToolNumToolTip;
      fastProbeRateInput.ToolTip = ToolTips.Probing_FastProbeRateInputToolTip;
      slowProbeRateInput.ToolTip = ToolTips.Probing_SlowProbeRateInputToolTip;
      TextBoxRecoveryDistance.ToolTip = ToolTips.Probing_TextBoxRecoveryDistanceToolTip;
      probingDistanceTextBox.ToolTip = ToolTips.Probing_ProbingDistanceTextBoxToolTip;
    }

    /// <summary>
    /// Uses DropDownClosed rather than a selection-changed event, so the polarity default is
    /// applied once the list closes.
    /// </summary>
    private void ProbeTypeComboBox_DropDownClosed(object sender, EventArgs e)
    {
      HandleProbeType();
    }

    /// <summary>
    /// Same check and write-through as FastProbeRateInput_LostFocus, but for the slow rate.
    /// </summary>
    private void SlowProbeRateInput_LostFocus(object sender, RoutedEventArgs e)
    {
      var slowProbeRateValue = ((TextBox) sender).Text;

      if (Limit.CheckLimitValue(1000000, 0, slowProbeRateValue
        , true, false))
      {
        Double.TryParse(slowProbeRateValue, out var slowProbeRateValue_double);
        data.Probing.SlowProbeRate = slowProbeRateValue_double;
      }
    }
    /// <summary>
    /// Axis 5 and 6 jog boxes are only hidden on an Acorn; their loaded values are still read back
    /// and saved by Save.
    /// </summary>
    private void LoadAcornSix()
    {
      if (MainWindow.mainWindow.IsAcorn)
      {

        axis5Label.Visibility = axis6Label.Visibility = Visibility.Collapsed;
        axis5SlowJogRate.Visibility = axis6SlowJogRate.Visibility = Visibility.Collapsed;
        axis5FastJogMinusRate.Visibility = axis6FastJogMinusRate.Visibility = Visibility.Collapsed;
        axis5FastJogPlusRate.Visibility = axis6FastJogPlusRate.Visibility = Visibility.Collapsed;
      }
      // Hides the reference-tool section whenever the measurement reference method is on, matching
      // the cases Load and Save skip.
      if (data.ToolTouchOff.ToolMeasurementReferenceMethod)
      {
        touchProbeWithTTBorder.Visibility = Visibility.Collapsed;
      }
    }
    /// <summary>
    /// Metric limits are the inch limits times 25.4: 0.5 in/min becomes 12.7 mm/min and 50 in/min
    /// becomes 1270 mm/min.
    /// </summary>
    private void UpdateUnitLabels()
    {
      if (MainWindow.data.Units == Unit.Metric)
      {
        SlowJogUnitTextBlock.Text = "(mm/min)";
        FastJogMinusUnitTextBlock.Text = "(mm/min)";
        FastJogPlusUnitTextBlock.Text = "(mm/min)";
        probeJoggingRateMin = 12.7;
        probeJoggingRateMax = 1270.0;
      }
      else
      {
        SlowJogUnitTextBlock.Text = "(in/min)";
        FastJogMinusUnitTextBlock.Text = "(in/min)";
        FastJogPlusUnitTextBlock.Text = "(in/min)";
        probeJoggingRateMin = 0.5;
        probeJoggingRateMax = 50.0;
      }
    }
    private void ProbeJogRate_LostFocus(object sender, RoutedEventArgs e)
    {
      // Should not allow for input above or below limits.
      var jogRate = ((TextBox) sender).Text; 

      // On failure the box is set to "0" and nothing goes to the CNC, but Save later stores that 0
      // into the matching jog array entry.
      if (!Limit.CheckLimitValue(probeJoggingRateMax, probeJoggingRateMin
        , jogRate, true, false))
      {
        ((TextBox) sender).Text = "0";
      }
      else
      {
        // Write the value immediately to the CNC axis. The box's grid column is its axis number, and
        // its row picks the probe rate: 1 slow, 2 fast minus, 3 fast plus.
        int row = Grid.GetRow((TextBox) sender);
        // Any row other than 1 or 2 falls through to the fast-plus rate.
        var rate = row == 1 ? MivoLor.CNCPipe.Axis.Rate.SLOW_JOG_PROBE
          : row == 2 ? MivoLor.CNCPipe.Axis.Rate.FAST_JOG_MINUS_PROBE : MivoLor.CNCPipe.Axis.Rate.FAST_JOG_PLUS_PROBE;
        // Worked example: a box in column 3, row 2 sends Axes value 2 with FAST_JOG_MINUS_PROBE,
        // so columns must start at 1 for axis 1.
        MainWindow.skin.axis.SetRate((MivoLor.CNCPipe.Axes)(Grid.GetColumn((TextBox) sender) - 1), rate, Convert.ToDouble(jogRate));
      }
    }

    /// <summary>
    /// Re-reads the main window's parameter-visibility flag into the shared source that the
    /// bindings from SetBindings read.
    /// </summary>
    public void Refresh()
    {
      parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
    }

    private void SetBindings()
    {
      // Seeds the source before binding so the labels start in the current visibility state.
      parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
      // One Binding object, reused for each parameter-value label, all reading ParameterVisibility
      // from the same source.
      var visiblilityBinding = new System.Windows.Data.Binding("ParameterVisibility") {Source = parmVisibility};
      probeTypeParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probeInputTypeParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probeToolNumParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      fastProbeRateParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      slowProbeRateParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      recoveryDistanceParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probingDistanceParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probeProtectionParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probeInhibitParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probeWarningParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      probeProtectionToolNumberParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
      setZRefParmValue.SetBinding(VisibilityProperty, visiblilityBinding);
    }

  }
}
