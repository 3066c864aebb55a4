namespace Wizard
{
    public partial class Data
    {
        /// <summary>
        /// Values of SpindleSetupData.LimitSpindleRange (PLC_ANALOG_PARM), the index of the analog
        /// range chosen on the spindle page.
        /// </summary>
        public static class SpindleSetupSection
        {
            public static class SpindleRange
            {
                public const double Zero = 0, One = 1, Two = 2, Three = 3;
            }
        }
    }
}
