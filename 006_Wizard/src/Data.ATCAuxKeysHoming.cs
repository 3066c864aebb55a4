/*
 * Moves the wizard's tool changer, aux key, homing and axis pairing, and axis config settings
 * between the controller's parameters and the page data objects. Each page class fills its
 * properties in Load, from parameters, G30 reference points and machine state, and writes them
 * back in Save. ATCSetupData turns two parameter codes into one AtcType on Load and turns it back
 * into the same codes on Save. When no custom tool change macro is chosen, its Save also copies or
 * deletes M6 macro files. AuxKeysData.Save reads MainWindow.data.AxisHoming, so that homing data
 * must already be loaded.
 */
using System;
using System.IO;
using static MivoLor.CNCPipe;
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        #region PERSONAL DATA
        public partial class ATCSetupData : IPageData
        {
            /// <summary>
            /// Load copies this value into RackMount.HoleSpeed, so it must be set before Load runs;
            /// no code here writes it to a parameter.
            /// </summary>
            public double HoleSpeed { get; set; }

            /// <summary>
            /// Keeps the owning Data so Load can read its Axis1 to Axis6 and SaveM6Func can read
            /// FixedCarousel. It also creates every per-type object here, because Load assigns
            /// their properties without creating them.
            /// </summary>
            public ATCSetupData(Data data)
            {
                this.data = data;
                RackMount = new RackMountData();
                Carousel = new CarouselData();
                AxisDrivenTurret = new AxisDrivenTurrentData();
                CounterTurret = new CounterTurretData();
                TimeTurret = new TimeTurretData();
                GreyCode = new GreyCodeData();
                ElectricTurret = new ElectricTurretData();
            }

            public void Load()
            {
                // A fresh array is made on every Load and filled at the end of Load. Save's
                // grey-code branches index it up to Constants.ToolBitCount, so it must hold at
                // least that many entries.
                ToolBits = new int[Constants.RackMountBins];
                // Parameters come back as doubles, and Convert.ToBoolean turns any nonzero value
                // into true.
                RackMount.HoldingConfig = Convert.ToBoolean(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_HOLDING_CONFIG));
                RackMount.ToolLengthMethod = (RackMountToolLengthMethod)Convert.ToInt32(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_TOOL_LENGTH_METHOD));
                // Axis slots 1, 2 and 3 of the G30 reference point fill the carousel X, Y and Z
                // positions.
                Carousel.CarouselXPOS = Utility.GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G30, 1);
                Carousel.CarouselYPOS = Utility.GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G30, 2);
                // Rack-mount flyover height and carousel Z both come from the same G30 slot 3.
                // Save writes that slot back from whichever of the two the active ATC type uses.
                RackMount.ZHeightFlyover = Carousel.CarouselZPOS = Utility.GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G30, 3);
                // The raw type code is kept so the switch further down can decode it into AtcType.
                atctypes = Convert.ToInt32(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ATC_TYPE));
                CounterTurret.WaitTime = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.TIME_DELAY_TO_START);
                // One parameter seeds three separate objects. Save writes it back only from the
                // object of the active type, so editing one copy does not change the others.
                GreyCode.TimetoReverse = ElectricTurret.TimetoReverse = CounterTurret.TimetoReverse = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE);
                TimeTurret.TimeperPos = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.TIME_PER_TOOL_POSITION);
                // The fault and reverse times are shared between the grey-code and electric turret
                // objects in the same way as the reverse delay above.
                GreyCode.FaultTime = ElectricTurret.FaultTime = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.TIME_TO_FAULT);
                GreyCode.ReverseTime = ElectricTurret.ReverseTime = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.TIME_TO_REVERSE);
                // This flag comes from the wizard settings, not from a parameter. Save stores it
                // back there and uses it to skip the installed-flag writes and the macro file
                // copy.
                CustomToolChangeMacro = MainWindow.wizardSettings.CustomToolChangeMacro;

                Carousel.SkipFirstCount = Convert.ToBoolean(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.SKIP_FIRST_COUNT_CAROUSEL_REVERSAL));
                // The enhanced value is used only when the ATC type code is 1, where it tells
                // carousel apart from swingarm.
                int enhancedATCParam = Convert.ToInt32(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM));
                AxisDrivenTurret.TravelPastDistance = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_PAST_DISTANCE);
                AxisDrivenTurret.TravelBehindDistance = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_BEHIND_DISTANCE);


                // The index of the axis labelled A picks which of Axis1 to Axis6 to test. Any
                // result outside 0 to 5 sets HideAxisFromDRO to false.
                var aIndex = GeneralUtils.FindAxiswithLabel('A');

                switch (aIndex)
                {
                    case 0:
                        // The double parameter value is cast to int, which drops any fraction,
                        // before bit 9 is tested.
                        AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis1.AxisParamValue, 9);
                        break;
                    case 1:
                        AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis2.AxisParamValue, 9);
                        break;
                    case 2:
                        AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis3.AxisParamValue, 9);
                        break;
                    case 3:
                        AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis4.AxisParamValue, 9);
                        break;
                    case 4:
                        AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis5.AxisParamValue, 9);
                        break;
                    case 5:
                        AxisDrivenTurret.HideAxisFromDRO = GeneralUtils.IsBitSet((int)data.Axis6.AxisParamValue, 9);
                        break;
                    default:
                        AxisDrivenTurret.HideAxisFromDRO = false;
                        break;
                }

                // Speeds are copied from the outer properties into the rack-mount and carousel
                // objects, so the outer values must be set before Load. Save does not write any
                // speed to a parameter.
                RackMount.EngageSpeed = EngageSpeed;
                RackMount.DisengageSpeed = DisengageSpeed;
                RackMount.HoleSpeed = HoleSpeed;
                Carousel.EngageSpeed = EngageSpeed;
                Carousel.DisengageSpeed = DisengageSpeed;

                // Codes map as follows: 0 is NONE, 1 is carousel or swingarm, 2 is CounterTurret,
                // 3 is GreyCode2, 4 is GreyCode1, 5 is TimeTurret, 6 is AxisDrivenTurret, 7 is
                // RackMount and 8 is ElectricTurret. A code outside 0 to 8 leaves AtcType at its
                // previous value.
                switch (atctypes)
                {
                    case 0:
                        AtcType = ATCTypes.NONE;
                        break;
                    case 1:
                        // For example, ATC_TYPE 1 with enhanced value 2 gives Swingarm. An
                        // enhanced value other than 1 or 2 leaves AtcType unchanged.
                        switch (enhancedATCParam)
                        {
                            case 1:
                                AtcType = ATCTypes.Carousel;
                                break;
                            case 2:
                                AtcType = ATCTypes.Swingarm;
                                break;
                        }
                        break;
                    case 2:
                        AtcType = ATCTypes.CounterTurret;
                        break;
                    case 3:
                        AtcType = ATCTypes.GreyCode2;
                        break;
                    case 4:
                        AtcType = ATCTypes.GreyCode1;
                        break;
                    case 5:
                        AtcType = ATCTypes.TimeTurret;
                        break;
                    case 6:
                        AtcType = ATCTypes.AxisDrivenTurret;
                        break;
                    case 7:
                        AtcType = ATCTypes.RackMount;
                        break;
                    case 8:
                        AtcType = ATCTypes.ElectricTurret;
                        break;
                }

                // The bin count is read separately from the type, and Save writes it back first in
                // every case.
                NumberofBins = Convert.ToInt32(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ATC_MAX_BINS_PARM));
                // Tool parameters are treated as consecutive numbers starting at LI_TOOL_1. This
                // loop reads Constants.RackMountBins of them, while Save writes back
                // Constants.ToolBitCount.
                for (int i = 0; i < Constants.RackMountBins; i++)
                {
                    ToolBits[i] = Convert.ToInt32(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.LI_TOOL_1 + i));
                }

            }

            /// <summary>
            /// The order is: bin count, then the installed flag, then the settings of the active
            /// type, then the custom-macro setting and M6 files. Each branch below writes the
            /// ATC_TYPE code that Load decodes back into the same AtcType.
            /// </summary>
            public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_MAX_BINS_PARM, Convert.ToDouble(NumberofBins));
                // With a custom tool change macro, neither the installed-flag block nor the
                // clearing block runs, but the type-specific branch below still writes its
                // parameters.
                if (AtcType != ATCTypes.NONE)
                {
                    if (!CustomToolChangeMacro)
                    {
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_CHANGER_INSTALLED_PARM, 1d);
                        MainWindow.wizardSettings.ATCWritten = true;
                    }
                }
                else
                {
                    if (!CustomToolChangeMacro)
                    {
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_CHANGER_INSTALLED_PARM, 0d);
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 0d);
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM , 0d);
                    }
                }

                // Rack mount writes code 7 and sets the G30 Z slot from the flyover height. For
                // the two ENHANCED_ATC_PARM values, see the comments on the following lines.
                if (AtcType == ATCTypes.RackMount)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 7d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_HOLDING_CONFIG, Convert.ToDouble(RackMount.HoldingConfig));
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.RTC_RACK_MOUNT_TOOL_LENGTH_METHOD, Convert.ToDouble(RackMount.ToolLengthMethod));
                    Utility.GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 3, RackMount.ZHeightFlyover);
                    if (RackMount.ToolLengthMethod == RackMountToolLengthMethod.NONE)
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1); // This param is used to tell ATC macro processing to treat backwards compatable as enhanced mode.
                    else
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 0);  // This parameter is set to 0 enhanced mode ATC init is processed with ATC, ATCSTS and mount/unmount macros
                }
                else if (AtcType == ATCTypes.Carousel || AtcType == ATCTypes.Swingarm)
                {
                    // The boolean is stored as 1 or 0 so that Load's Convert.ToBoolean reads it
                    // back unchanged.
                    if (Carousel.SkipFirstCount)
                    {
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.SKIP_FIRST_COUNT_CAROUSEL_REVERSAL, 1d);
                    }
                    else
                    {
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.SKIP_FIRST_COUNT_CAROUSEL_REVERSAL, 0d);
                    }
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 1d);
                    // Carousel writes 1 and Swingarm writes 2, the pair that Load uses to split
                    // ATC type code 1.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, AtcType == ATCTypes.Carousel ? 1 : 2);
                    // These write back the G30 slots 1 to 3 that Load read into the carousel
                    // position.
                    Utility.GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 1, Carousel.CarouselXPOS);
                    Utility.GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 2, Carousel.CarouselYPOS);
                    Utility.GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G30, 3, Carousel.CarouselZPOS);
                }
                else if (AtcType == ATCTypes.AxisDrivenTurret)
                {
                    // Only the two travel distances are stored. HideAxisFromDRO, which Load reads
                    // from the A axis, is not written here.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 6d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_PAST_DISTANCE, AxisDrivenTurret.TravelPastDistance);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_DRIVEN_TURRET_TRAVEL_BEHIND_DISTANCE, AxisDrivenTurret.TravelBehindDistance);
                }
                else if (AtcType == ATCTypes.CounterTurret)
                {
                    // The counter turret writes code 2 along with its start delay and its reverse
                    // delay.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 2d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_TO_START, CounterTurret.WaitTime);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, CounterTurret.TimetoReverse);
                }
                else if (AtcType == ATCTypes.TimeTurret)
                {
                    // The time turret writes code 5 and one time-per-position value.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 5d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_PER_TOOL_POSITION, TimeTurret.TimeperPos);
                }
                else if (AtcType == ATCTypes.GreyCode1)
                {
                    // GreyCode1 writes the fault time and reverse delay but not TIME_TO_REVERSE,
                    // which the GreyCode2 branch also writes.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 4d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1);  //Always used modern control even though atctypes equals 4
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_FAULT, GreyCode.FaultTime);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, GreyCode.TimetoReverse);
                    // Writes Constants.ToolBitCount consecutive tool parameters from ToolBits,
                    // starting at LI_TOOL_1.
                    for (int i = 0; i < Constants.ToolBitCount; i++)
                    {
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.LI_TOOL_1 + i, ToolBits[i]);
                    }
                }
                else if (AtcType == ATCTypes.GreyCode2)
                {
                    // GreyCode2 writes code 3, the same enhanced value and the same tool bits as
                    // GreyCode1, and adds TIME_TO_REVERSE.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 3d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ENHANCED_ATC_PARM, 1);  //Always used modern control even though atctypes equals 3.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_REVERSE, GreyCode.ReverseTime);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_FAULT, GreyCode.FaultTime);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, GreyCode.TimetoReverse);

                    for (int i = 0; i < Constants.ToolBitCount; i++)
                    {
                        Utility.GeneralUtils.SetParameterValue(CNC12Parameters.LI_TOOL_1 + i, ToolBits[i]);
                    }
                }
                else if (AtcType == ATCTypes.ElectricTurret)
                {
                    // The electric turret writes the same three timing parameters as GreyCode2,
                    // but from its own object, and writes neither tool bits nor the enhanced
                    // value.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ATC_TYPE, 8d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_REVERSE, ElectricTurret.ReverseTime);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_TO_FAULT, ElectricTurret.FaultTime);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.TIME_DELAY_BEFORE_REVERSE, ElectricTurret.TimetoReverse);
                }


                /** New Wizard ATC Macro Processing Code **/
                MainWindow.wizardSettings.CustomToolChangeMacro = CustomToolChangeMacro;
                // M6 files are written only when the user has not chosen a custom tool change
                // macro.
                if (CustomToolChangeMacro != true)
                {
                    SaveM6Func();
                }
                /** End **/
            }

            /// <summary>
            /// Picks the M6 macro file from AtcType. NONE deletes the mill or router M6 and, on a
            /// lathe, copies the default lathe M6 back in. Mill tool changers copy the universal or
            /// fixed-carousel template over the mill or router M6. Every turret type copies the
            /// universal lathe M6. Copies overwrite the target, and an AtcType not listed changes
            /// no file.
            /// </summary>
            private void SaveM6Func()
            {
                switch (AtcType)
                {
                    case ATCTypes.NONE:
                        // File.Delete raises no error when the file is already absent.
                        File.Delete(MillRouterM6);
                        if (MainWindow.mainWindow.IsLathe) File.Copy(LatheDefaultM6, LatheM6, true);
                        return;

                    case ATCTypes.Carousel:
                    case ATCTypes.Swingarm:
                    case ATCTypes.RackMount:
                        // The fixed-carousel flag from the owning Data object picks which template
                        // goes in.
                        if (!data.FixedCarousel.IsFixedCarousel) File.Copy(MillRouterUniversalM6, MillRouterM6, true);
                        else File.Copy(MillRouterFixedCarouselM6, MillRouterM6, true);
                        return;

                    case ATCTypes.AxisDrivenTurret:
                    case ATCTypes.GreyCode1:
                    case ATCTypes.GreyCode2:
                    case ATCTypes.CounterTurret:
                    case ATCTypes.TimeTurret:
                    case ATCTypes.ElectricTurret:
                        File.Copy(LatheUniversalM6, LatheM6, true);
                        return;
                }
            }

            /// <summary>
            /// Load fills all six values. Save stores only the holding config, the tool length
            /// method and the flyover height.
            /// </summary>
            public class RackMountData
            {
                public bool HoldingConfig { get; set; }
                public RackMountToolLengthMethod ToolLengthMethod { get; set; }
                public double ZHeightFlyover { get; set; }
                public double EngageSpeed { get; set; }
                public double DisengageSpeed { get; set; }
                public double HoleSpeed { get; set; }
            }
            /// <summary>
            /// One instance serves both Carousel and Swingarm. Its position is held in G30 slots 1
            /// to 3.
            /// </summary>
            public class CarouselData
            {
                public bool SkipFirstCount { get; set; }
                public double CarouselXPOS { get; set; }
                public double CarouselYPOS { get; set; }
                public double CarouselZPOS { get; set; }
                public double EngageSpeed { get; set; }
                public double DisengageSpeed { get; set; }
            }
            /// <summary>
            /// Travel distances come from and go back to their own parameters. HideAxisFromDRO is
            /// taken from bit 9 of the A axis parameter.
            /// </summary>
            public class AxisDrivenTurrentData
            {
                public double TravelPastDistance { get; set; }
                public double TravelBehindDistance { get; set; }
                public bool HideAxisFromDRO { get; set; }
            }
            public class CounterTurretData
            {
                public double WaitTime { get; set; }
                public double TimetoReverse { get; set; }

            }
            public class TimeTurretData
            {
                public double TimeperPos { get; set; }
            }
            /// <summary>
            /// One instance serves both GreyCode1 and GreyCode2. Load seeds its three times from
            /// the same parameters as ElectricTurretData.
            /// </summary>
            public class GreyCodeData
            {
                public double TimetoReverse { get; set; }
                public double ReverseTime { get; set; }
                public double FaultTime { get; set; }
            }
            /// <summary>
            /// Has the same fields as GreyCodeData but is a separate instance, so edits on one page
            /// do not reach the other.
            /// </summary>
            public class ElectricTurretData
            {
                public double TimetoReverse { get; set; }
                public double ReverseTime { get; set; }
                public double FaultTime { get; set; }
            }
        }
        /// <summary>
        /// Holds sixteen aux key function values, one per parameter. Save routes the tenth one
        /// differently from the rest.
        /// </summary>
        public class AuxKeysData : IPageData
        {
            public double Aux1 { get; set; }
            public double Aux2 { get; set; }
            public double Aux3 { get; set; }
            public double Aux4 { get; set; }
            public double Aux5 { get; set; }
            public double Aux6 { get; set; }
            public double Aux7 { get; set; }
            public double Aux8 { get; set; }
            public double Aux9 { get; set; }
            public double Aux10 { get; set; }
            public double Aux11 { get; set; }
            public double Aux12 { get; set; }
            public double Aux13 { get; set; }
            public double Aux14 { get; set; }
            public double Aux15 { get; set; }
            public double Aux16 { get; set; }
            /// <summary>
            /// Aux1 is read from the base parameter and each of the others from its own numbered
            /// parameter.
            /// </summary>
            public void Load()
            {
                Aux1 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM);
                Aux2 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM);
                Aux3 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM);
                Aux4 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM);
                Aux5 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM);
                Aux6 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM);
                Aux7 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM);
                Aux8 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM);
                Aux9 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM);
                Aux10 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_10_KEY_FUNC_PARM);
                Aux11 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM);
                Aux12 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM);
                Aux13 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM);
                Aux14 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM);
                Aux15 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM);
                Aux16 = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM);
            }
            public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM, Aux1);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM, Aux2);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM, Aux3);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM, Aux4);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM, Aux5);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM, Aux6);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM, Aux7);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM, Aux8);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM, Aux9);
                // When 4th axis pairing is enabled on the homing data, the fixed value 7511 is
                // written in place of Aux10. This depends on AxisHoming having been loaded first.
                var value = MainWindow.data.AxisHoming.Is4thAxisPairingEnabled ? 7511 : Aux10;
                // This slot is written directly as machine parameter 197 through the skin, not
                // through GeneralUtils.
                MainWindow.skin.parameter.SetMachineParameter(197, value);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM, Aux11);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM, Aux12);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM, Aux13);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM, Aux14);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM, Aux15);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM, Aux16);
                
            }
        }

        public class AxisHomingData : IPageData
        {
            public bool UseParkMacro { get; set; }
            public double Distance { get; set; }
            public double MasterAxisPairingValue { get; set; }
            public double MasterInput { get; set; }
            public bool FourthAxisDirectionReversed { get; set; }
            public bool FifthAxisDirectionReversed { get; set; }
            public bool IsAutoSquaringSelected { get; set; }
            public bool Is4thAxisPairingEnabled { get; set; }
            public bool Is5thAxisPairingEnabled { get; set; }
            public int FourthAxisPairedTo { get; set; }
            public int FifthAxisPairedTo { get; set; }
            /// <summary>
            /// The control's power-up homing mode: home switches, or anything else read as jog.
            /// </summary>
            public HomeType HomingType
            {
                // Every read asks the control again instead of caching. After
                // SaveMachineHomingType sets REFMARKHS for a Simple home file, this returns Jog,
                // because only HOMESWITCH maps to Switch.
                get
                {
                    MainWindow.skin.state.GetMachineHomeAtPowerUp(out State.HomingType homingType);
                    return homingType == State.HomingType.HOMESWITCH ? HomeType.Switch : HomeType.Jog;
                }
            }
            public double SlaveAxisPairingValue { get; set; }
            public double SlaveInput { get; set; }
            
            /// <summary>
            /// Load reads park and squaring settings, then the two pairing parameters, then sets
            /// the pairing-enabled flags. Finally SetReversals works out direction reversal from
            /// the per-axis reversal state.
            /// </summary>
            public void Load()
            {
                UseParkMacro = Convert.ToBoolean(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.PARK_BUTTON_FUNC_PARM));
               
                IsAutoSquaringSelected = Convert.ToBoolean(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_AUTO_OR_MAN_PARM));
                Distance = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DISTANCE_PARM);
                SlaveInput = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_INPUT);
                MasterInput = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_INPUT);

                FourthAxisPairedTo = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_4_MASTER_SLAVE_PAIRING_PARM);
                FifthAxisPairedTo = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_5_MASTER_SLAVE_PAIRING_PARM);
                // Acorn Six and Hickory can pair both the 4th and 5th axes, while other boards
                // only check the 4th. Load only sets these flags to true, so a true left from an
                // earlier state stays true if the parameter now reads unpaired.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    if (FourthAxisPairedTo != AxisHome.Unpaired)
                    {
                        Is4thAxisPairingEnabled = true;
                    }
                    if (FifthAxisPairedTo != AxisHome.Unpaired)
                    {
                        Is5thAxisPairingEnabled = true;
                    }
                }
                else
                {
                    if (FourthAxisPairedTo != AxisHome.Unpaired)
                    {
                        Is4thAxisPairingEnabled = true;
                    }
                }
                
                MasterAxisPairingValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_AXIS_VALUE);
                // SetReversals re-reads the same pairing parameters and assigns FourthAxisPairedTo
                // and FifthAxisPairedTo again.
                SetReversals();
            }
            /// <summary>
            /// The pairing-enabled flags are not saved, because Load derives them from the
            /// paired-to values written below.
            /// </summary>
            public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.PARK_BUTTON_FUNC_PARM, Convert.ToDouble(UseParkMacro));
                // Sets the power-up homing mode from the wizard's home file type, which changes
                // what HomingType returns afterward.
                SaveMachineHomingType();

                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_AUTO_OR_MAN_PARM, Convert.ToDouble(IsAutoSquaringSelected));
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DISTANCE_PARM, Distance);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_INPUT, SlaveInput);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_INPUT, MasterInput);
              
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_AXIS_VALUE, MasterAxisPairingValue);
                // A master value of exactly 4 stores the 4th axis pairing as the slave value. Any
                // other value, such as 5, stores the 5th.
                if (MasterAxisPairingValue == 4)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_AXIS_VALUE, FourthAxisPairedTo);
                }
                else
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_AXIS_VALUE, FifthAxisPairedTo);
                }

                // Acorn Six and Hickory write both per-axis pairing parameters. Other boards write
                // the 4th pairing to both ACORN_PAIRING_4_PARM and the axis 4 parameter, and leave
                // the 5th untouched.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_4_MASTER_SLAVE_PAIRING_PARM, FourthAxisPairedTo);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_5_MASTER_SLAVE_PAIRING_PARM, FifthAxisPairedTo);
                }
                else
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PAIRING_4_PARM, FourthAxisPairedTo);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_4_MASTER_SLAVE_PAIRING_PARM, FourthAxisPairedTo);
                }
            }

            /// <summary>
            /// Maps each home file type to a power-up homing mode. Automatic, Custom,
            /// ClearPathHardStop and RefMark_HS all map to HOMESWITCH. A type not listed returns
            /// early and leaves the control unchanged.
            /// </summary>
            private void SaveMachineHomingType()
            {
                switch (MainWindow.wizardSettings.HomingFileType)
                {
                    default:
                        return;
                    case HomeFileType.Automatic:
                    case HomeFileType.Custom:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.HOMESWITCH);
                        return;
                    case HomeFileType.Simple:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.REFMARKHS);
                        return;
                    case HomeFileType.ClearPathHardStop:
                    case HomeFileType.RefMark_HS:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.HOMESWITCH);
                        return;
                    case HomeFileType.AbsoluteEncoder:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.ABSOLUTEHOME);
                        return;
                    case HomeFileType.NoHome:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.HOMEINPLACE);
                        return;
                }
            }

            /// <summary>
            /// Reads the reversal flag of axes 1 to 5 into an array indexed by the Axes value cast
            /// to int. The fixed master indexes 3 and 4 below take the 4th and 5th entries of that
            /// array.
            /// </summary>
            private void SetReversals()
            {
                var reversed = new bool[5];
                for (var i = MivoLor.CNCPipe.Axes.AXIS_1; i <= MivoLor.CNCPipe.Axes.AXIS_5; i++)
                { 
                    MainWindow.skin.axis.GetAxisReversal(i, out reversed[(int)i]);
                }
                
                var enc4Pairingval = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_4_MASTER_SLAVE_PAIRING_PARM);
                var master4Val = 3; // index value is master
                if (enc4Pairingval != AxisHome.Unpaired)
                {
                    // The pairing value is a 1-based axis number, so 1 is subtracted to index the
                    // array. The axis counts as reversed when its flag differs from the master's.
                    // For example, pairing 2 with reversed[1] true and reversed[3] false gives
                    // true.
                    FourthAxisDirectionReversed = !(reversed[enc4Pairingval - 1] == reversed[master4Val]);
                }
                else
                {
                    FourthAxisDirectionReversed = false;
                }
                FourthAxisPairedTo = enc4Pairingval;

                var enc5Pairingval = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_5_MASTER_SLAVE_PAIRING_PARM);
                var master5Val = 4; // index value is master
                if (enc5Pairingval != AxisHome.Unpaired)
                {
                    // Works the same way for the 5th axis, compared against master index 4. Two
                    // matching flags give false.
                    FifthAxisDirectionReversed = !(reversed[enc5Pairingval - 1] == reversed[master5Val]);
                }
                else
                {
                    FifthAxisDirectionReversed = false;
                }
                FifthAxisPairedTo = enc5Pairingval;
            }
        }

        public partial class AxisConfigData : IPageData
        {
            public double driveDelay { get; set; }
            public double linearJogIncrement { get; set; }
            public double rotaryJogIncrement { get; set; }
            public double chargePump { get; set; }

            /// <summary>
            /// Reads the rotary jog increment, the drive power-on delay, the linear jog increment
            /// and the charge pump value, each from its own parameter.
            /// </summary>
            public void Load()
            {
                rotaryJogIncrement = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM);
                driveDelay = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.DRIVE_POWER_ON_DELAY_PARM);
                linearJogIncrement = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.BASIC_JOG_INCREMENT_PARM);//For Routers
                chargePump = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.CHARGE_PUMP_PARM);//For Lathes
            }
        }
        #endregion
    }
}
