/*
 * Reads and writes touch plate probing settings. These are the fast and slow rates, the maximum
 * and retract distances, the wall and bore dimensions, the input type and three option bits. Load
 * unpacks bits 0 to 2 of the attributes parameter into InsideTouch, BoreEnabled and SurfacePlate.
 * Save writes the numeric parameters and rebuilds that bitfield from zero. When a
 * TouchPlateTripped PLC input is selected, Save also sets that input's state to the opposite of
 * the chosen input type.
 */
using System;
using System.Linq;

using Wizard.Plc;
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public class TouchPlateData : IPageData
        {
            public TouchPlateTypes TouchPlateType { get; set; }
            
            public double FastRate { get; set; }
            public double SlowRate { get; set; }
            public double MaxDistance { get; set; }
            public double RetractDistance { get; set; }
            public double WallHeight { get; set; }
            public double WallThickness { get; set; }
            public double Diameter { get; set; }
            public bool InsideTouch { get; set; }
            public bool BoreEnabled { get; set; }
            public bool SurfacePlate { get; set; }
            public InputType TouchPlateInputType { get; set; }

            public void Load()
            {
                // Loads booleans
                double ParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_ATTRIBUTES_PARM);
                // Bits 0, 1 and 2 of the attributes value map to inside touch, bore enabled and
                // surface plate.
                InsideTouch = GeneralUtils.IsBitSet((Int32)ParmValue, 0);
                BoreEnabled = GeneralUtils.IsBitSet((Int32)ParmValue, 1);
                SurfacePlate = GeneralUtils.IsBitSet((Int32)ParmValue, 2);

                // Loads  parameter Values
                FastRate = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_FAST_RATE_PARM);
                SlowRate = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_SLOW_RATE_PARM);
                MaxDistance = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_MAX_DISTANCE_PARM);
                RetractDistance = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_RETRACT_DISTANCE_PARM);
                WallHeight = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_WALL_HEIGHT_PARM);
                WallThickness = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_WALL_THICKNESS_PARM);
                Diameter = GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_INTERNAL_DIAMETER_PARM);
                // The stored double is cast to Int32 and then to the InputType enum.
                TouchPlateInputType = (InputType)(Int32)GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_PLATE_INPUT_TYPE_PARM);
            }
            public void Save()
            {
                // Saves parameter Values
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_FAST_RATE_PARM, FastRate);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_SLOW_RATE_PARM, SlowRate);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_MAX_DISTANCE_PARM, MaxDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_RETRACT_DISTANCE_PARM, RetractDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_WALL_HEIGHT_PARM, WallHeight);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_WALL_THICKNESS_PARM, WallThickness);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_INTERNAL_DIAMETER_PARM, Diameter);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_INPUT_TYPE_PARM, (Double) TouchPlateInputType);

                // Saves the state of the TouchPlateTripped to false if it is selected
                if(MainWindow.plc.Definitions != null && MainWindow.plc.Definitions.IsSelected(DefinitionTypes.TouchPlateTripped))
                {
                    var inputNum = MainWindow.plc.Definitions.FindIONumber(DefinitionTypes.TouchPlateTripped);
                    // First throws if no configured input has the IONumber found for
                    // TouchPlateTripped.
                    var touchPlateTripped = MainWindow.plc.Configuration.Inputs.First(x => x.IONumber == inputNum);  
                    // The PLC input state is the opposite of the chosen type: a NormallyOpen plate
                    // sets the input to NormallyClosed, and any other type sets it to
                    // NormallyOpen.
                    touchPlateTripped.State = TouchPlateInputType == InputType.NormallyOpen ? InputType.NormallyClosed : InputType.NormallyOpen;
                }

                // Saves booleans
                int parValue = 0;
                parValue = GeneralUtils.ModifyBit(parValue, 0, InsideTouch);
                parValue = GeneralUtils.ModifyBit(parValue, 1, BoreEnabled);
                parValue = GeneralUtils.ModifyBit(parValue, 2, SurfacePlate);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_PLATE_ATTRIBUTES_PARM, parValue);
            }

        }
        
    }

}
