/*
 * Loads and saves the virtual control panel page: two switches kept in the wizard's own settings,
 * and two startup jogging bits in the JOGGING_OPTIONS word, bit 0 for continuous jog and bit 1 for
 * fast jog. The bit properties edit a copy of that word read at Load, so its other bits are
 * written back unchanged.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class VCPConfigData : IPageData {
            //--------------------------------------------//
            //  Variables  /////////////////////////////////
            //--------------------------------------------//
            public bool CustomVCP { get; set; }
            public bool XYJogging { get; set; }
            public bool ContinuousJogEnabledOnStart {
                get => GeneralUtils.IsBitSet(joggingOptionsOnStartup, 0);
                set => joggingOptionsOnStartup = GeneralUtils.ModifyBit(joggingOptionsOnStartup, 0, value);
            }
            public bool FastJogEnabledOnStart {
                get => GeneralUtils.IsBitSet(joggingOptionsOnStartup, 1);
                set => joggingOptionsOnStartup = GeneralUtils.ModifyBit(joggingOptionsOnStartup, 1, value);
            }

            /// <summary>
            /// Stays 0 until Load runs. Both bit properties read and modify it in place.
            /// </summary>
            private int joggingOptionsOnStartup;

            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public void Load() {
                CustomVCP = MainWindow.wizardSettings.CustomVCP;
                XYJogging = MainWindow.wizardSettings.XYJogging;
                joggingOptionsOnStartup = (int)GeneralUtils.GetParameterValue(CNC12Parameters.JOGGING_OPTIONS);
            }

            public void Save() {
                MainWindow.wizardSettings.CustomVCP = CustomVCP;
                MainWindow.wizardSettings.XYJogging = XYJogging;
                GeneralUtils.SetParameterValue(CNC12Parameters.JOGGING_OPTIONS, joggingOptionsOnStartup);
            }
        }
    }
}
