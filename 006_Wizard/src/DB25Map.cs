using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Class defines the DB25 pin mapping of the motion controller
    /// </summary>
    public class DB25Map
    {
        /// <summary>
        /// Loops index outMap up to this count, so it must equal the number of entries built in the
        /// constructor.
        /// </summary>
        public const int MAX_DB25_OUTPUTS = 12;
        public List<DB25Pin> outMap;
        public int mapEnable;

        /// <summary>
        /// Constructor, all outputs are unmapped
        /// </summary>
        public DB25Map()
        {
            mapEnable = 0;
            // PinNumber 0 marks a signal as unmapped.
            outMap = new List<DB25Pin>()
            {
                new DB25Pin() { Name="Step 1", ParamNumber=801, PinNumber=0 },
                new DB25Pin() { Name="Step 2", ParamNumber=802, PinNumber=0 },
                new DB25Pin() { Name="Step 3", ParamNumber=803, PinNumber=0 },
                new DB25Pin() { Name="Step 4", ParamNumber=804, PinNumber=0 },
                new DB25Pin() { Name="Dir 1", ParamNumber=805, PinNumber=0 },
                new DB25Pin() { Name="Dir 2", ParamNumber=806, PinNumber=0 },
                new DB25Pin() { Name="Dir 3", ParamNumber=807, PinNumber=0 },
                new DB25Pin() { Name="Dir 4", ParamNumber=808, PinNumber=0 },
                new DB25Pin() { Name="Out 1", ParamNumber=809, PinNumber=0 },
                new DB25Pin() { Name="Out 2", ParamNumber=810, PinNumber=0 },
                new DB25Pin() { Name="Out 3", ParamNumber=811, PinNumber=0 },
                new DB25Pin() { Name="Out 4", ParamNumber=812, PinNumber=0 },
            };
        }

        /// <summary>
        /// Default DB25 Mapping
        /// </summary>
        public static int[] DefaultMap { get; } = new int[] { 2, 4, 6, 8, 3, 5, 7, 9, 1, 14, 16, 17 };

        /// <summary>
        /// Set all of the pin outputs
        /// </summary>
        /// <param name="newMap">Array of pin locations defined starting
        /// with step then dir then outs 1-4 is ex 2,4,6,7,3,5,7,9,... 
        /// with 2=step 1, 4=step 2, etc</param>
        public void SetOutMap(int[] newMap)
        {
            // newMap is applied by position after this sort, so its order must match outMap's
            // sorted order. It needs at least MAX_DB25_OUTPUTS entries or the indexing throws.
            outMap.Sort();

            for (int i = 0; i < MAX_DB25_OUTPUTS; i++)
            {
                outMap[i].PinNumber = newMap[i];
            }
        }

        /// <summary>
        /// Set the pin map for a single pin
        /// </summary>
        /// <param name="pinNum">Pin number for the signal</param>
        /// <param name="signalNumber">Signal number, 0 = Step 1, 1 = Step 2, etc...</param>
        public void SetPinMap(int pinNum, int signalNumber)
        {
            // Frees pinNum from any signal that already holds it, so one pin drives at most one
            // signal.
            for (int index = 0; index < MAX_DB25_OUTPUTS; index++)
            {
                if (outMap[index].PinNumber == pinNum)
                {
                    outMap[index].PinNumber = 0;
                }
            }

            // signalNumber indexes outMap directly and must be 0 to 11, else
            // ArgumentOutOfRangeException.
            outMap[signalNumber].PinNumber = pinNum;
        }

        /// <summary>
        /// Clear a DB25 pin
        /// </summary>
        /// <param name="pinNum">Pin number to clear</param>
        public void ClearPin(int pinNum)
        {
            for (int index = 0; index < MAX_DB25_OUTPUTS; index++)
            {
                if (outMap[index].PinNumber == pinNum)
                {
                    outMap[index].PinNumber = 0;
                }
            }
        }

        /// <summary>
        /// Get the output signal by name
        /// </summary>
        /// <param name="name">Name of the output signal, Step 1, etc... </param>
        /// <returns>DB25 signal</returns>
        public DB25Pin GetDB25Signal(string name)
        {
            foreach (DB25Pin pin in outMap)
            {
                if (pin.Name == name)
                {
                    return pin;
                }
            }
            // Unmatched names get a fresh unmapped placeholder, never null; editing it leaves the
            // map unchanged. Matching is exact and case-sensitive.
            return new DB25Pin() { Name = "NULL", ParamNumber = 0, PinNumber = 0 };
        }
    }
}
