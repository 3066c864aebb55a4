/*
 * Pairs a PLC function with an I/O number, an input state and a display name, and answers
 * questions about that function for the wizard. The Is... properties each test one bit of the
 * function's InputType against a PlcInputTypeMask value, so their answers change whenever Function
 * is replaced. Sorting goes by the function's display name. LicenseRequirementsMet decides whether
 * the installed license allows the function.
 */
using System;
using System.ComponentModel;

using Wizard.Plc.Function;
using Wizard.Pages;
using Wizard.Utility;

namespace Wizard.Plc
{
    public class Definition : IComparable<Definition>
    {
        /// <summary>
        /// Defaults to an Input function in the normally closed state, so a new definition has
        /// usable values before anything is assigned.
        /// </summary>
        public PlcFunction Function { get; set; } = new Input();
        public InputType State { get; set; } = InputType.NormallyClosed;
        public int IONumber { get; set; }
        public string DisplayName { get; set; } = string.Empty;
        public bool IsSelected { get; set; }

        /// <summary>
        /// Each of these reads Function.InputType on every access; several bits can be set in one
        /// value, so more than one of these may be true at once.
        /// </summary>
        public bool IsProbeTripped => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.TRIPPED );
        public bool IsProbeDetected => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.DETECTED );
        public bool IsTTTripped => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.TT_TRIPPED );
        public bool IsTTDetected => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.TT_DETECTED );
        public bool IsEStopOk => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.ESTOPOK );
        public bool IsDSPProbeTripped => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.DSP_PROBE_TRIP );
        public bool IsHomeAll => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.HOME_ALL );
        public bool IsLimitAll => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.LIMIT_ALL );
        public bool IsHomeLimitAll => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.HM_LMT_ALL );
        public bool IsTorchFloatSwitch => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.FLOAT_SWITCH );
        public bool IsTorchBreakawayOk => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.BREAKAWAY_OK );
        public bool IsAutoSquareRelay => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.AUTOSQUARE_RELAY );
        public bool IsTouchPlateTripped => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.TP_TRIPPED );
        public bool IsTouchPlateDetected => GeneralUtils.IsBitSet(Function.InputType, (int)PlcInputTypeMask.TP_DETECTED );

        public PlcFunction NestedPlcFunction => Function.NestedPlcFunction;

        public int SortByName(string name1, string name2)
        {
            return name1.CompareTo(name2);
        }

        /// <summary>
        /// Orders by Function.DisplayName, not by this object's own DisplayName; a null other sorts
        /// first, so this instance compares greater.
        /// </summary>
        public int CompareTo(Definition other)
        {
            if (other == null)
                return 1;

            return Function.DisplayName.CompareTo(other.Function.DisplayName);
        }

        public override string ToString()
        {
            return Function.ToString();
        }


        public bool LicenseRequirementsMet()
        {
            if (Function.RequiresPro || Function.RequiresUltimate)
            {
                // When a function requires both Pro and Ultimate, only the Pro license is checked.
                bool result1 = Function.RequiresPro ? GeneralUtils.HasProLicense() :
                    Function.RequiresUltimate ? GeneralUtils.HasUltimateLicense() : true;

                bool result2 = false;
                // Both versions are rounded to two places before comparing, so a required 5.1 is
                // met by a highest installed license that converts to 5.10 or more; result2 stays
                // false unless the required version rounds above 5.0.
                if (Math.Round(Function.RequiresVersion, 2) > 5.0)
                {
                    MivoLor.CNCPipe.Sys.LicenseVersion license;
                    MainWindow.skin.system.GetHighestLicenseVersion(out license);
                    result2 = Math.Round(MainWindow.skin.system.LicenseVersionToDouble(license), 2) >= Math.Round(Function.RequiresVersion, 2);
                }
                // The edition check and the version check must both pass.
                return result1 && result2;
            }
            return true;
        }
    }
}
