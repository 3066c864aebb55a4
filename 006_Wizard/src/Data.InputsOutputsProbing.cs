/*
 * Page-data objects for a setup wizard carry CNC parameters between the controller and the
 * wizard's pages: Load reads parameters into properties and Save writes them back, all through
 * GeneralUtils.GetParameterValue and SetParameterValue. Input definitions are not kept in
 * properties; they live in the shared Plc.Manager, and Save turns each selected PLC input into a
 * parameter value (IO number plus 50000, or 0 when unselected). Probing and tool touch-off share
 * PROBE_INHIBIT_PARM, which InputDefinitionsData builds from ProbingData.ProbeInhibit and
 * ToolTouchOffData.TTInhibit through MainWindow.data, so those two pages must hold their current
 * values before it saves. Several bit-field parameters are read, changed one bit at a time and
 * written back, so bits owned by other pages survive.
 */
using MivoLor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Wizard.Plc;
using Wizard.Utility;

namespace Wizard
{
  public partial class Data
  {
    
    #region CncControlPreferencesData

    public partial class CncControlPreferencesData : IPageData
    {
      /// <summary>
      /// Each bit flag is merged through ModifyBitOfParameter, which is given the flag, the
      /// parameter number and the bit index, and the returned whole value is then written to that
      /// same parameter.
      /// </summary>
      public void Save()
      {
        // Enabled USB startup menu
        USB_Startup_param = Utility.GeneralUtils.ModifyBitOfParameter(USBStartup, (int)CNC12Parameters.MISC_JOGGING_OPTIONS, 2);
        // The USB startup flag is bit 2 of MISC_JOGGING_OPTIONS, and USB_Startup_param holds the
        // merged value that is written here.
        GeneralUtils.SetParameterValue( CNC12Parameters.MISC_JOGGING_OPTIONS, USB_Startup_param);
        // Parameters and Configurations Password Support Support
        GeneralUtils.SetParameterValue( CNC12Parameters.CONFIG_PASSWORD_PARM, cnc12ReturnedPassword);

        // DisplayMachineCoordinates
        distanceToGoValue = Utility.GeneralUtils.ModifyBitOfParameter(DisplayMachineCoordinates, (int)CNC12Parameters.DRO_PROPERTIES_PARM, 6);
        // Bits 6 and 3 of DRO_PROPERTIES_PARM are merged and written one after the other, and
        // distanceToGoValue is reused for both writes.
        GeneralUtils.SetParameterValue( CNC12Parameters.DRO_PROPERTIES_PARM, distanceToGoValue);

        // Display Distance To Go
        distanceToGoValue = Utility.GeneralUtils.ModifyBitOfParameter(DisplayDistToGo, (int)CNC12Parameters.DRO_PROPERTIES_PARM, 3);
        // This second write, for bit 3, comes after the bit 6 write on the same parameter, so the
        // bit 6 change is already stored when this merge runs.
        GeneralUtils.SetParameterValue( CNC12Parameters.DRO_PROPERTIES_PARM, distanceToGoValue);

        // Worklight
        PLC_Output_Features = Utility.GeneralUtils.ModifyBitOfParameter(Worklight, (int)CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, 0);
        // The work light is bit 0 and the next flag is bit 1 of PLC_OUTPUT_FEATURE_PARM, written
        // in sequence in the same way as the DRO bits.
        GeneralUtils.SetParameterValue( CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, PLC_Output_Features);

        // Poppins 
        PLC_Output_Features = Utility.GeneralUtils.ModifyBitOfParameter(Poppins, (int)CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, 1);
        GeneralUtils.SetParameterValue( CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, PLC_Output_Features);

        // Arc Diameter
        GeneralUtils.SetParameterValue( CNC12Parameters.THC_ARC_DIAMETER_PARM, ArcDiameter);

        // Active G-CODES Display
        if (MainWindow.mainWindow.IsLathe)
          GeneralUtils.SetParameterValue(CNC12LatheParameters.ACTIVE_G_CODES_DISPLAY_PARM, (double)DisplayActiveGCodes);
        else
          GeneralUtils.SetParameterValue(CNC12Parameters.ACTIVE_G_CODES_DISPLAY_PARM, (double)DisplayActiveGCodes);

        // Filter Usage Date
        GeneralUtils.SetParameterValue( CNC12Parameters.CLEAN_FILTER_MESSAGE_PARAM, FilterDate);

        // Wizard Password
        GeneralUtils.SetParameterValue( CNC12Parameters.WIZARD_PASSWORD_PARM, Convert.ToDouble(MainWindow.wizardSettings.Password));

        //Feedrate Override Max
        GeneralUtils.SetParameterValue( CNC12Parameters.FEEDRATE_KNOB_MAX_PARM, (double)FeedrateOverrideMax);

        //Feedrate Override Min
        GeneralUtils.SetParameterValue( CNC12Parameters.MIN_OVERRIDE_FEED_HOLD_PARM, (double)FeedrateOverrideMin);

        //DRO RunTime Graphics
        GeneralUtils.SetParameterValue( CNC12Parameters.RUN_TIME_GRAPHICS_PARM, runtimeGraphicsValue);

        // Sticky Last Job State
        GeneralUtils.SetParameterValue( CNC12Parameters.STICKY_LAST_JOB_STATE, ForgetLastJob ? (double)0 : (double)1);

        // Enter Key
        GeneralUtils.SetParameterValue( CNC12Parameters.ENTER_AS_CYCLE_START, Convert.ToInt32(SetEnterKey));

        // Cycle start in Run Menu disable button/Status
        GeneralUtils.SetParameterValue( CNC12Parameters.RUN_MENU_PARAMETERS_CYCLE_START_ENABLED, allowCycleStartInRunMenuValue);
        
        // Keyboard jogging legend
        GeneralUtils.SetParameterValue( CNC12Parameters.DISABLE_KEYBOARD_JOGGING_LEGEND_PARM, displayKeyboardJogging == 1 ? (double)0 : (double)1 );
        
        // Default onso Simple PLC mainstatus screen
        GeneralUtils.SetParameterValue( CNC12Parameters.DEFAULT_SIMPLE_PLC_DIAGNOSTICS_PARAM, DefaultSimplePLCDiagnostics ? (double)0 : (double)1);
        
        // Preview G-CODE 
        GeneralUtils.SetParameterValue( CNC12Parameters.PREVIEW_GCODE, PreviewGcode == false ? (double)0 : (double)1);
        // DRO Display Precision
        GeneralUtils.SetParameterValue( CNC12Parameters.DRO_DISPLAY_PRECISION_PARAM, (double)DroPrecision);
        // DRO Display Units
        GeneralUtils.SetDROUnits( DroDisplayUnit );

        // The value is built from 0 rather than read from the parameter, so only bits 0 and 1 can
        // be set and every other bit of UNHOME_AFTER_ESTOP_PARAM is cleared; for example, estop
        // true and reset false gives 1, and both true gives 3.
        var paramValue = 0;
        paramValue = Wizard.Utility.GeneralUtils.ModifyBit(paramValue, 0, UnhomeAfterEstop);
        paramValue = Wizard.Utility.GeneralUtils.ModifyBit(paramValue, 1, UnhomeAfterReset);
        GeneralUtils.SetParameterValue(CNC12Parameters.UNHOME_AFTER_ESTOP_PARAM, (double)paramValue);

        // HIDE_MENUS_PARM is read first, unlike the block above, so only bit 3 changes and the
        // other menu bits keep their stored state.
        var paramVal = GeneralUtils.GetParameterValue((int)CNC12Parameters.HIDE_MENUS_PARM);
        paramVal = Wizard.Utility.GeneralUtils.ModifyBit((int)paramVal, 3, HideHelpMessage );
        GeneralUtils.SetParameterValue(CNC12Parameters.HIDE_MENUS_PARM, paramVal);
      }
    }

    #endregion

    #region InputDefinitionsData

    /// <summary>
    /// InputDefinitionsData turns the PLC input definitions held by the shared Plc.Manager into CNC
    /// input-number parameters. Load is empty because the edits live in Plc itself.
    /// </summary>
    public class InputDefinitionsData : IPageData
    {
      #region Constants
      /// <summary>
      /// This offset is added to a PLC IO number before it is stored in an input parameter, so
      /// input 12 is written as 50012, while 0 is written when no input is selected.
      /// </summary>
      private const int InputOffset = 50000;
      #endregion

      #region Properties



      public List<string> SortBy { get; set; } = new List<string> { "Name", "Most Common" };
      public Plc.Manager Plc { get; set; }
      #endregion

      public InputDefinitionsData(Plc.Manager plc)
      {
        this.Plc = plc;
      }

      public void Load()
      {
      }

      /// <summary>
      /// Nothing is written when Plc.Definitions is null. Order matters: the tool touch-off setters
      /// run first, and OverCorrectTT may then overwrite the same TT1 parameters with the probe
      /// inputs.
      /// </summary>
      public void Save()
      {
        if (Plc.Definitions != null)
        {

          // current edits
          SetToolTouchOffTriggered();
          SetProbeTripped();
          SetProbeDetect();
          SetToolTouchOffDetect();
          SetTouchPlateDetectAndTripped();

          // OverCorrectTT must stay after SetToolTouchOffTriggered and SetToolTouchOffDetect, or
          // its copied probe inputs would be overwritten by the plain tool touch-off values.
          OverCorrectTT();

          // Acorn homeAll
          if (MainWindow.mainWindow.IsAcorn || MainWindow.mainWindow.IsAcornSix)
            SetHomeAll();
        }
      }

      #region Set methods

      /// <summary>
      /// The home-all input is stored as the raw IO number with no InputOffset added, or as 0 when
      /// no HomeAll definition is selected.
      /// </summary>
      private void SetHomeAll()
      {
        if (Plc.Definitions.IsSelected(DefinitionTypes.HomeAll))
        {
          var itemVal = Plc.Definitions.FindIONumber(DefinitionTypes.HomeAll);
          GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_HOME_ALL_INPUT, (double)itemVal);
        }
        else
          GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_HOME_ALL_INPUT, (double)0.0);
      }

      private void SetProbeDetect()
      {
        // Both inhibit flags are packed into one value: both on gives 1, probe only gives 3, tool
        // touch-off only gives 2, and neither gives 0. ProbingData.Load reads 1 or 3 as probe
        // inhibited, and ToolTouchOffData.Load reads 1 or 2 as tool touch-off inhibited.
        int probeInhibitValue = 0;
        if (MainWindow.data.Probing.ProbeInhibit == true && MainWindow.data.ToolTouchOff.TTInhibit == true)
          probeInhibitValue = 1;
        else if (MainWindow.data.Probing.ProbeInhibit == true && MainWindow.data.ToolTouchOff.TTInhibit == false)
          probeInhibitValue = 3;
        else if (MainWindow.data.Probing.ProbeInhibit == false && MainWindow.data.ToolTouchOff.TTInhibit == true)
          probeInhibitValue = 2;
        else if (MainWindow.data.Probing.ProbeInhibit == false && MainWindow.data.ToolTouchOff.TTInhibit == false)
          probeInhibitValue = 0;
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM, probeInhibitValue);

        // FindIONumber is called even when the definition is not selected; its result is used only
        // when ProbeDetected is selected, and otherwise 0 is written.
        var itemVal = Plc.Definitions.FindIONumber(DefinitionTypes.ProbeDetected) + InputOffset;
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_DETECT_PARM, Plc.Definitions.IsSelected(DefinitionTypes.ProbeDetected) ? itemVal : (double)0);
      }

      private void SetProbeTripped()
      {
        if (Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped))
        {
          var itemVal = Plc.Definitions.FindIONumber(DefinitionTypes.ProbeTripped) + InputOffset;
          GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, (double)itemVal);
        }
        else
          GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, (double)0);
      }

      private void SetToolTouchOffDetect()
      {
        var itemValue = Plc.Definitions.FindIONumber(DefinitionTypes.TTDetected) + InputOffset;
        GeneralUtils.SetParameterValue(CNC12Parameters.TT1_DETECT_INPUT, Plc.Definitions.IsSelected(DefinitionTypes.TTDetected) ? itemValue : (double)0);
      }

      /// <summary>
      /// The TT1 input parameter differs by machine type: mill, router and plasma use the mill
      /// parameter, and every other type uses the lathe parameter.
      /// </summary>
      private void SetToolTouchOffTriggered()
      {
        var paramNumber = MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma ? (int)CNC12MillParameters.TT1_INPUT_NUMBER : (int)CNC12LatheParameters.TT1_INPUT_NUMBER;

        if (Plc.Definitions.IsSelected(DefinitionTypes.TTTripped))
        {
          var itemVal = Plc.Definitions.FindIONumber(DefinitionTypes.TTTripped) + InputOffset;
          GeneralUtils.SetParameterValue(paramNumber, (double)itemVal);
        }
        else
        {
          GeneralUtils.SetParameterValue(paramNumber, (double)0);
        }
      }

      /// <summary>
      /// Clears the probe warning display, removes any ProbeTripped selection by its enum name, and
      /// zeroes PROBE_NUMBER_AND_STATE_PARM, so no probe-tripped input stays set in the parameter
      /// or in the PLC definitions.
      /// </summary>
      private void SetClosedProbe()
      {
        GeneralUtils.SetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM, (double)0);

        //note: the 'internal' or original ProbeTripped/Protection has to be off in the PLC definitions so that it doesn't conflict with this probe protect input
        if (Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped))
          Plc.Definitions.Unselect(DefinitionTypes.ProbeTripped.ToString());

        GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, (double)0);
      }
      /// <summary>
      /// When the wizard setting asks for it, the probe inputs are copied into the tool touch-off
      /// parameters; for example, ProbeTripped on input 5 writes 50005 to the TT1 input number. The
      /// lathe or mill parameter here is chosen by IsLathe alone.
      /// </summary>
      private void OverCorrectTT()
      {
        //weird nuance of probing(1.7m) - overcorrect for tt adjustments - mill/lathe
        if (Plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) && MainWindow.wizardSettings.CopyProbeInput)
        {
          int itemValue = Plc.Definitions.FindIONumber(DefinitionTypes.ProbeTripped) + InputOffset;
          GeneralUtils.SetParameterValue( MainWindow.mainWindow.IsLathe ? (int)CNC12LatheParameters.TT1_INPUT_NUMBER : (int)CNC12MillParameters.TT1_INPUT_NUMBER, (double)itemValue);
        }

        // Probe detect is copied in the same way to TT1_DETECT_INPUT, replacing the value
        // SetToolTouchOffDetect wrote earlier in Save.
        if (Plc.Definitions.IsSelected(DefinitionTypes.ProbeDetected) && MainWindow.wizardSettings.CopyProbeDetect)
        {
          int itemValue = Plc.Definitions.FindIONumber(DefinitionTypes.ProbeDetected) + InputOffset;
          GeneralUtils.SetParameterValue(CNC12Parameters.TT1_DETECT_INPUT, (double)itemValue);
        }

      }

      /// <summary>
      /// Touch-plate tripped and detected are handled separately, and each is written as its offset
      /// input number, or 0 when that definition is not selected.
      /// </summary>
      private void SetTouchPlateDetectAndTripped()
      {
        if (Plc.Definitions.IsSelected(DefinitionTypes.TouchPlateTripped))
        {
          var itemVal = Plc.Definitions.FindIONumber(DefinitionTypes.TouchPlateTripped) + InputOffset;
          GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_INPUT_PARM, (double)itemVal);
        }
        else
          GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_INPUT_PARM, (double)0);

        if (Plc.Definitions.IsSelected(DefinitionTypes.TouchPlateDetected))
        {
          var itemVal = Plc.Definitions.FindIONumber(DefinitionTypes.TouchPlateDetected) + InputOffset;
          GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_DETECT_PARM, (double)itemVal);
        }
        else
          GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_DETECT_PARM, (double)0);
      }

      #endregion
    }

    #endregion

    #region InputDevicesData

    /// <summary>
    /// InputDevicesData holds operator-input settings read directly from parameters: the jog panel
    /// type, the touch screen flag and the laser X/Y offsets.
    /// </summary>
    public class InputDevicesData : IPageData
    {
      #region Properties
      public bool TouchScreenEnabled { get; set; }
      public USBOperatorControl USBOperatorControlType { get; set; }
      public double LaserXOffset { get; set; }
      public double LaserYOffset { get; set; }
      #endregion
      public void Load()
      {
        // The stored double is cast to the enum, so any fraction is dropped before the value is
        // matched to a USBOperatorControl member.
        USBOperatorControlType = (USBOperatorControl)GeneralUtils.GetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM);
        TouchScreenEnabled = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_SCREEN_OPTIONS_PARM));
        LaserXOffset = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_X_OFFSET);
        LaserYOffset = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_Y_OFFSET);
      }

      public void Save()
      {
        GeneralUtils.SetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM, (double)this.USBOperatorControlType);
        // For a PC keyboard the parameter is written a second time as 0, and this later write
        // replaces the enum value stored just above.
        if (this.USBOperatorControlType == USBOperatorControl.PCKeyboard)
          GeneralUtils.SetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM, 0);

        GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_SCREEN_OPTIONS_PARM, Convert.ToDouble(TouchScreenEnabled));
        GeneralUtils.SetParameterValue(CNC12Parameters.LASER_X_OFFSET, LaserXOffset);
        GeneralUtils.SetParameterValue(CNC12Parameters.LASER_Y_OFFSET, LaserYOffset);
      }
    }

    #endregion

    #region OutputDefinitionsData

    /// <summary>
    /// OutputDefinitionsData only exposes the shared PLC manager and the sort choices; Load and
    /// Save do nothing, so output edits are held in the Plc object.
    /// </summary>
    public class OutputDefinitionsData : IPageData
    {
      #region Properties
      public Plc.Manager Plc { get; set; }
      public List<string> SortBy { get; set; } = new List<string> { "Name", "Most Common" };
      #endregion

      public OutputDefinitionsData(Plc.Manager plc)
      {
        this.Plc = plc;
      }

      public void Load()
      {
      }

      public void Save()
      {
      }
    }

    #endregion

    #region ProbingData

    /// <summary>
    /// ProbingData holds probe type, rates, distances, protection flags and per-axis probe jog
    /// rates. It reads them from parameters and the axis rate store, and Save writes them back and
    /// updates the PLC input state.
    /// </summary>
    public class ProbingData : IPageData
    {
      #region Fields

      /// <summary>
      /// Raw PROBE_INHIBIT_PARM value from the last Load, used only to decode ProbeInhibit.
      /// </summary>
      int _probeinhibt;

      #endregion

      #region Properties

      public InputType ProbeInputType { get; set; }
      public ProbeType ProbeType { get; set; } = ProbeType.Conductive;
      public int ProbeSettings { get; set; }
      /// <summary>
      /// Each of these arrays holds one entry per axis index 0 to 7. Load fills them through out
      /// arguments and Save writes them back, with the index cast to CNCPipe.Axes.
      /// </summary>
      public double[] ProbeSlowJog { get; set; } = new double[8];
      public double[] ProbeFastMinusJog { get; set; } = new double[8];
      public double[] ProbeFastPlusJog { get; set; } = new double[8];
      public double SlowProbeRate { get; set; }
      public double FastProbeRate { get; set; }
      public double ProbingDistance { get; set; }
      public double ProbeToolNum { get; set; }
      public double ProbeRecoveryDistance { get; set; }
      public double ProbeInput { get; set; }
      public bool ProbeWarning { get; set; }
      public bool? ProbeProtection { get; set; }
      public bool ProbeProtectionBasedOnToolNumber { get; set; }
      public bool ProbeInhibit { get; set; }

      #endregion

      #region Methods

      public void Load()
      {
        ProbeInputType = (InputType)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INPUT_TYPE);

        ProbeSettings = (int)GeneralUtils.GetParameterValue(CNC12Parameters.DSP_PROBE_PARAMETER);

        // DSP_PROBE_PARAMETER takes priority: 1 means DSP, 2 means DP7, and any other value falls
        // back to PROBE_TYPE. Save writes the reverse, storing PROBE_TYPE only in the fallback
        // case.
        switch (ProbeSettings)
        {
          case 1:
            ProbeType = ProbeType.DSP;
            break;
          case 2:
            ProbeType = ProbeType.DP7;
            break;
          default:
            ProbeType = (ProbeType)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_TYPE);
            break;
        }

        SlowProbeRate = GeneralUtils.GetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM);
        FastProbeRate = GeneralUtils.GetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM);
        ProbingDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PROBING_MAX_SEARCH_DISTANCE_PARM);
        ProbeToolNum = GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_TOOL_NUMBER_PARM);
        ProbeRecoveryDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PROBING_RECOVERY_DISTANCE_PARM);
        // ProbeInput keeps the raw inhibit code, the same parameter decoded below; Save does not
        // write it back.
        ProbeInput = GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);
        ProbeProtection = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_PROTECTION_PARM));
        ProbeWarning = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM));

        // Decodes the shared inhibit code: 1 (both) or 3 (probe only) sets ProbeInhibit, while 0,
        // 2 or any other value clears it.
        _probeinhibt = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);
        if (_probeinhibt == 1)
        {
          ProbeInhibit = true;
        }
        else if (_probeinhibt == 3)
        {
          ProbeInhibit = true;
        }
        else
          ProbeInhibit = false;

        int paramValue;
        paramValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
        // Bit 4 of RESET_MODAL_TOOL_AND_LENGTH_PARM belongs to this page, and ToolTouchOffData
        // uses bit 1 of the same parameter. Both pages read and modify it, so neither clears the
        // other's bit.
        ProbeProtectionBasedOnToolNumber = GeneralUtils.IsBitSet(paramValue, 4);

        for (int i = 0; i < 8; ++i)
        {
          MainWindow.skin.axis.GetRate((MivoLor.CNCPipe.Axes)i, MivoLor.CNCPipe.Axis.Rate.SLOW_JOG_PROBE, out ProbeSlowJog[i]);
          MainWindow.skin.axis.GetRate((MivoLor.CNCPipe.Axes)i, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_MINUS_PROBE, out ProbeFastMinusJog[i]);
          MainWindow.skin.axis.GetRate((MivoLor.CNCPipe.Axes)i, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_PLUS_PROBE, out ProbeFastPlusJog[i]);
        }
      }
      public void Save()
      {
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_INPUT_TYPE, (double)ProbeInputType);

        if (ProbeType == ProbeType.DP7)
          GeneralUtils.SetParameterValue(CNC12Parameters.DSP_PROBE_PARAMETER, 2);
        else if (ProbeType == ProbeType.DSP)
          GeneralUtils.SetParameterValue(CNC12Parameters.DSP_PROBE_PARAMETER, 1);
        else
        {
          GeneralUtils.SetParameterValue(CNC12Parameters.DSP_PROBE_PARAMETER, 0);
          GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_TYPE, (double)ProbeType);
        }

        GeneralUtils.SetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM, SlowProbeRate);
        GeneralUtils.SetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM, FastProbeRate);
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBING_MAX_SEARCH_DISTANCE_PARM, ProbingDistance);
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_TOOL_NUMBER_PARM, ProbeToolNum);
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBING_RECOVERY_DISTANCE_PARM, ProbeRecoveryDistance);
        GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_PROTECTION_PARM, Convert.ToDouble(ProbeProtection));
        GeneralUtils.SetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM, Convert.ToDouble(ProbeWarning));
        // The PLC input wired as ProbeTripped gets the opposite state to ProbeInputType, so a
        // normally closed probe sets the input to NormallyOpen and any other type sets it to
        // NormallyClosed. First throws if no configured input has that IO number.
        if (MainWindow.plc.Definitions != null && MainWindow.plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped))
        {
          int inputNum = MainWindow.plc.Definitions.FindIONumber(DefinitionTypes.ProbeTripped);
          MainWindow.plc.Configuration.Inputs.First(x => x.IONumber == inputNum).State = ProbeInputType == InputType.NormallyClosed ? InputType.NormallyOpen : InputType.NormallyClosed;
        }

        //calculate the param value out of UI states for RESET_MODAL_TOOL_AND_LENGTH_PARM ...
        var resetModalToolAndLengthPramVal = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
        resetModalToolAndLengthPramVal = Wizard.Utility.GeneralUtils.ModifyBit(resetModalToolAndLengthPramVal, 4, ProbeProtectionBasedOnToolNumber);
        GeneralUtils.SetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM, (double)resetModalToolAndLengthPramVal);

        //set the rates!
        for (int i = 0; i < 8; ++i)
        {
          MainWindow.skin.axis.SetRate((MivoLor.CNCPipe.Axes)i, MivoLor.CNCPipe.Axis.Rate.SLOW_JOG_PROBE, ProbeSlowJog[i]);
          MainWindow.skin.axis.SetRate((MivoLor.CNCPipe.Axes)i, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_MINUS_PROBE, ProbeFastMinusJog[i]);
          MainWindow.skin.axis.SetRate((MivoLor.CNCPipe.Axes)i, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_PLUS_PROBE, ProbeFastPlusJog[i]);
        }

        //implement probe as reference tool logic if the current value has changed to on if it was off or off if it was on!
        if (MainWindow.wizardSettings.ProbeAsReferenceTool.HasValue && MainWindow.wizardSettings.ProbeAsReferenceTool != MainWindow.wizardSettings.ProbeAsReferenceToolBeginningState)
        {
          // Only a change from the state recorded at the start acts. Switching it on zeroes the
          // height offset of the probe tool number (truncated to int) and saves the tool table,
          // while switching it off changes nothing here.
          if (MainWindow.wizardSettings.ProbeAsReferenceTool.Value == true)
          {
            MainWindow.skin.tool.SetToolHeightOffsetAmount((int)ProbeToolNum, 0.0);
            MainWindow.skin.tool.Save();
          }

          // Recording the new state means a second Save without a further change does not zero the
          // offset again.
          MainWindow.wizardSettings.ProbeAsReferenceToolBeginningState = MainWindow.wizardSettings.ProbeAsReferenceTool;
        }
      }
      #endregion
    }

    #endregion

    #region ToolTouchOffData

    /// <summary>
    /// ToolTouchOffData holds tool touch-off and tool measurement settings. It has a lathe path
    /// (stylus sizes, safety clearance) and a mill-family path (option bits, fixed detector
    /// position, return point), and the two share RESET_MODAL_TOOL_AND_LENGTH_PARM and
    /// PROBE_INHIBIT_PARM with the probing page.
    /// </summary>
    public class ToolTouchOffData : IPageData
    {
      #region Constants
      /// <summary>
      /// These are bit positions inside touchOffOptions, which mirrors
      /// TOOL_MEASURE_PROPERTIES_PARM; for example, 3 makes both flags true, and then clearing
      /// SubtractTTDeviceHeight leaves 2.
      /// </summary>
      private const int subtractTTDeviceHeightBitNum = 0;
      private const int useTTDeviceForZRefBitNum = 1;
      #endregion

      #region Fields
      /// <summary>
      /// touchOffOptions is loaded only on the non-lathe path, so on a lathe the two bit properties
      /// read from 0 unless they have been set.
      /// </summary>
      int touchOffOptions;
      int _ttinhibit;
      #endregion

      #region Properties
      public bool SubtractTTDeviceHeight { get => Utility.GeneralUtils.IsBitSet(touchOffOptions, subtractTTDeviceHeightBitNum); set => touchOffOptions = Utility.GeneralUtils.ModifyBit(touchOffOptions, subtractTTDeviceHeightBitNum, value); }
      public bool UseTTDeviceForZRef { get => Utility.GeneralUtils.IsBitSet(touchOffOptions, useTTDeviceForZRefBitNum); set => touchOffOptions = Utility.GeneralUtils.ModifyBit(touchOffOptions, useTTDeviceForZRefBitNum, value); }

      public double ToolTouchOffHeight { get; set; }
      public InputType ToolTouchOffInputType { get; set; }
      public int ToolTouchOffType { get; set; }

      public bool TTInhibit { get; set; }

      public double FixedTTXPOS { get; set; }
      public double FixedTTYPOS { get; set; }

      public double FixedTTZPOS { get; set; }
      public bool DetectorLocationReturnPoint { get; set; }

      // Tool Measurement Reference Method 
      public bool ToolMeasurementReferenceMethod { get; set; }

      // Tool Measurement Safety Clearance 
      public double TTSafetyClearance { get; set; }

      // Tool Measurment Stylus width
      public double XStylusSize { get; set; }

      // Tool Measurment Stylus thickness
      public double ZStylusSize { get; set; }
      #endregion

      #region Methods
      public void Load()
      {
        ToolTouchOffInputType = (InputType)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE);
        ToolTouchOffType = (int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_TYPE);
        // The detector height is negated both when loaded and when saved, so a stored value of
        // -1.5 is shown as 1.5 and written back as -1.5.
        ToolTouchOffHeight = GeneralUtils.GetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM) * -1;


        int paramValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
        ToolMeasurementReferenceMethod = GeneralUtils.IsBitSet(paramValue, 1);

        // Load takes the mill branch for every non-lathe machine, while Save writes the mill
        // values only for mill, router and plasma.
        if (MainWindow.mainWindow.IsLathe)
        {
          //Lathe
          TTSafetyClearance = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM);
          XStylusSize = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_STYLUS_WIDTH_PARM);
          ZStylusSize = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_STYLUS_THICKNESS_PARM);
        }
        else
        { //Mill
          touchOffOptions = (int)GeneralUtils.GetParameterValue(CNC12MillParameters.TOOL_MEASURE_PROPERTIES_PARM);
          DetectorLocationReturnPoint = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.DETECTOR_REF_NUM_PARM));

          double temp;
          // Reference slot 3, entries 1, 2 and 3, fill the fixed X, Y and Z detector positions;
          // Save writes the same slot and entries.
          MainWindow.skin.wcs.GetWorkpieceReference(3, 1, out temp);
          FixedTTXPOS = temp;

          MainWindow.skin.wcs.GetWorkpieceReference(3, 2, out temp);
          FixedTTYPOS = temp;

          MainWindow.skin.wcs.GetWorkpieceReference(3, 3, out temp);
          FixedTTZPOS = temp;
        }
        // The same shared inhibit code as in ProbingData: 1 (both) or 2 (tool touch-off only) sets
        // TTInhibit, and any other value clears it.
        _ttinhibit = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);          
        if (_ttinhibit == 1)
        {
          TTInhibit = true;
        }
        else if (_ttinhibit == 2)
        {
          TTInhibit = true;
        }
        else 
          TTInhibit = false;
      }//e o load

      public void Save()
      {
        GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_TYPE, ToolTouchOffType);
        GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE, (double)ToolTouchOffInputType);
        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, -1 * ToolTouchOffHeight);


        // calculate the param value out of UI states for RESET_MODAL_TOOL_AND_LENGTH_PARM ...
        int resetModalToolAndLengthPramVal = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM);
        // Only bit 1 is changed; bit 4, which ProbingData owns, is kept because the value is read
        // first.
        resetModalToolAndLengthPramVal = GeneralUtils.ModifyBit(resetModalToolAndLengthPramVal, 1, ToolMeasurementReferenceMethod);
        GeneralUtils.SetParameterValue(CNC12Parameters.RESET_MODAL_TOOL_AND_LENGTH_PARM, (double)resetModalToolAndLengthPramVal);


        if (MainWindow.plc.Definitions != null && MainWindow.plc.Definitions.IsSelected(DefinitionTypes.TTTripped))
        {
              // The selected TTTripped definition gets the opposite state to
              // ToolTouchOffInputType, the same inversion ProbingData applies to the probe input.
              MainWindow.plc.Definitions.Selected.First(x => x.IsTTTripped).State = ToolTouchOffInputType == InputType.NormallyClosed ? InputType.NormallyOpen : InputType.NormallyClosed;
        }

        // lathe only data
        if (MainWindow.mainWindow.IsLathe)
        {
          // TOOL TOUCHOFF / TOOL MEASUREMENT
          GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM, TTSafetyClearance);
          GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_STYLUS_WIDTH_PARM, XStylusSize);
          GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_STYLUS_THICKNESS_PARM, ZStylusSize);
        }

        if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
        {
          GeneralUtils.SetParameterValue(CNC12MillParameters.TOOL_MEASURE_PROPERTIES_PARM, (double)touchOffOptions);
          // The return-point flag is stored as 3 or 0, and Load turns any nonzero value into true,
          // so 3 round-trips as true.
          GeneralUtils.SetParameterValue(CNC12Parameters.DETECTOR_REF_NUM_PARM,(double)( this.DetectorLocationReturnPoint ? 3 : 0));
                    
          MainWindow.skin.wcs.SetWorkpieceReference(3, 1, this.FixedTTXPOS);
          MainWindow.skin.wcs.SetWorkpieceReference(3, 2, this.FixedTTYPOS);
          MainWindow.skin.wcs.SetWorkpieceReference(3, 3, this.FixedTTZPOS);
        }

      }//e o save

      #endregion
    }

    #endregion



    #region WirelessMpgData

    public partial class WirelessMpgData : IPageData
    {
      #region Properties
      /// <summary>
      /// These are the wireless MPG settings; any loading or saving for them is done outside this
      /// partial class.
      /// </summary>
      public UsbMpgType UsbMpgType { get; set; }
      public bool LockOutZx100 { get; set; }
      public bool UseMacro1AsTorchOn { get; set; }
      public bool ShowWMPGShutOffReminder { get; set; }
      public UsbMpgPerformance UsbMpgPerformance { get; set; }
      #endregion
    }

    #endregion
  }
}
