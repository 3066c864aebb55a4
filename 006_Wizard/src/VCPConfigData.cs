/*
 * Holds virtual control panel options: the rapid override and rapid-feed link flags, and two
 * startup jog flags stored as bits 0 and 1 of one integer.
 */
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public partial class VCPConfigData : IPageData
        {
            /// <summary>
            /// Bitfield behind the two jog properties: bit 0 is continuous jog and bit 1 is fast
            /// jog.
            /// </summary>
            private int joggingOptionsOnStartup = 0;

            public bool EnableRapidOverride { get; set; }
            public bool EnableRapidFeedLink { get; set; }

            public bool ContinuousJogEnabledOnStart
            {
                get => GeneralUtils.IsBitSet(joggingOptionsOnStartup, 0);
                // Setting one property changes only its own bit, so the two flags do not overwrite
                // each other.
                set => joggingOptionsOnStartup = GeneralUtils.ModifyBit(joggingOptionsOnStartup, 0, value);
            }

            public bool FastJogEnabledOnStart
            {
                get => GeneralUtils.IsBitSet(joggingOptionsOnStartup, 1);
                set => joggingOptionsOnStartup = GeneralUtils.ModifyBit(joggingOptionsOnStartup, 1, value);
            }
        }
    }
}
