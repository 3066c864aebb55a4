/*
 * Edits the PWM output settings and an output preset on a wizard page, and rewrites PLC output
 * assignments when a preset is clicked. Load copies data.PWMSetup into the controls and picks the
 * preset radio from MainWindow.wizardSettings.JTechON. Save reads the controls back, works out the
 * PWM enabled flag from the frequency text, and writes JTechON. The preset click handlers change
 * data.Plc.Definitions at once, not at Save time. The frequency text they set is stored only when
 * Save runs. Load must run before any handler or Save, since they all use the data field it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Plc;
using Wizard.Plc.Function;
using Wizard.Utility.Validation;
using Wizard.WizardData.Settings;

namespace Wizard.Pages.Views
{
    public partial class PWMSetup : IWizardPage
    {
        /// <summary>
        /// Set by Load. The handlers and Save change this object's PWMSetup and Plc definitions in
        /// place.
        /// </summary>
        private Data data;

        public PWMSetup(Data data)
        {
            this.InitializeComponent();
            this.Load(data);

			// Load has already run, so on plasma the preset radios are hidden but keep the checked
			// state Load gave them, and Save still reads that state into JTechON.
			if (MainWindow.mainWindow.IsPlasma)
            {
                userControlConfigLabel_Copy.Visibility = Visibility.Hidden;
                buttonTitle.Visibility = Visibility.Hidden;
                defaultTextBlock.Visibility = Visibility.Hidden;
                defaultRadio.Visibility = Visibility.Hidden;
                jtechTextBlock.Visibility = Visibility.Hidden;
                jtechRadio.Visibility = Visibility.Hidden;
                BLDCTextBlock.Visibility = Visibility.Hidden;
                BLDCRadio.Visibility = Visibility.Hidden;
                VFDTextBlock.Visibility = Visibility.Hidden;
                VFDRadio.Visibility = Visibility.Hidden;
            }
        }

        public void Load(Data data)
        {
            this.data = data;
            this.pwmEnableBox.IsChecked = this.data.PWMSetup.isPWMEnabled;
            this.inverseEnableBox.IsChecked = this.data.PWMSetup.isinverseEnabled;
            // rangeEnableBox shows the inverse of PWMVelcoity100, and Save inverts it back.
            this.rangeEnableBox.IsChecked = !this.data.PWMSetup.PWMVelcoity100;
            this.fequencyInput.Text = this.data.PWMSetup.PWMFrequency.ToString();
            this.MinSInput.Text = this.data.PWMSetup.minimums.ToString();

            // Default is checked only when PWM is enabled and JTechON is 0. JTechON 0 with PWM
            // disabled, or any JTechON other than 0 to 3, leaves no preset checked.
            if ((this.data.PWMSetup.isPWMEnabled == true) && MainWindow.wizardSettings.JTechON == 0 )
            {
                this.defaultRadio.IsChecked = true;
            }

            // JTechON 1, 2 and 3 select jtechRadio, BLDCRadio and VFDRadio, and Save writes the
            // same numbers back.
            if (MainWindow.wizardSettings.JTechON == 1)
            {
                this.jtechRadio.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.JTechON == 2)
            {
                this.BLDCRadio.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.JTechON == 3)
            {
                this.VFDRadio.IsChecked = true;
            }
        }

        public bool Save()
        {
            if (Convert.ToDouble(fequencyInput.Text) == 0)
            {
                this.data.PWMSetup.isPWMEnabled = false;
            }
            else
            {
                this.data.PWMSetup.isPWMEnabled = true;
            }

            this.data.PWMSetup.isinverseEnabled = this.inverseEnableBox.IsChecked.Value;
            this.data.PWMSetup.PWMVelcoity100 = !this.rangeEnableBox.IsChecked.Value;
            // Frequency and minimum are parsed here. The LostFocus handlers only reset text that
            // fails the limit check; they never store it.
            this.data.PWMSetup.PWMFrequency = Convert.ToDouble(this.fequencyInput.Text);
            this.data.PWMSetup.minimums = Convert.ToDouble(this.MinSInput.Text);

            // JTechON is set from the checked preset; with nothing checked the previous value is
            // kept.
            if (jtechRadio.IsChecked.Value)
            {
                MainWindow.wizardSettings.JTechON = 1;
            }
            else if (BLDCRadio.IsChecked.Value)
            {
                MainWindow.wizardSettings.JTechON = 2;
            }
            else if (VFDRadio.IsChecked.Value == true)
            {
                MainWindow.wizardSettings.JTechON = 3;
            }
            else if (defaultRadio.IsChecked.Value == true)
            {
                MainWindow.wizardSettings.JTechON = 0;
            }

            // Returns true whenever it gets this far. A parse failure above throws instead of
            // returning false.
            return true;
        }

        #region UI events

        /// <summary>
        /// Checks the typed frequency with Limit.CheckLimitValue using the bounds 24000 and 0. If
        /// the check fails, the text reverts to the stored PWMFrequency. This page changes that
        /// value only in Save, so it is the value from the last Load or Save.
        /// </summary>
        private void frequencyInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = ((TextBox)sender).Text;

            bool valueNotOutOfBounds = Limit.CheckLimitValue(24000, 0, input);

            if (valueNotOutOfBounds == false)
            {
                ((TextBox)sender).Text = this.data.PWMSetup.PWMFrequency.ToString();
            }
        }

        /// <summary>
        /// Checking sets the frequency to 1000 and puts every definition whose DisplayName is "PWM
        /// Output" on IO 2 as selected. Unchecking sets "0", which Save turns into PWM disabled,
        /// and leaves that PLC assignment as it is.
        /// </summary>
        private void pwmEnableBox_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value == true)
            {
                this.fequencyInput.Text = "1000";

                foreach (Plc.Definition d in this.data.Plc.Definitions.All)
                {
                    if (d.Function.DisplayName == "PWM Output")
                    {
                        d.IONumber = 2;
                        d.IsSelected = true;
                    }
                }
            }
            else if (((CheckBox)sender).IsChecked.Value == false)
            {
                this.fequencyInput.Text = "0";
            }
        }

        /// <summary>
        /// The four presets are kept mutually exclusive by hand: checking one unchecks the other
        /// three. Unchecking a preset does nothing. The default preset sets PWM on at 1000 and
        /// leaves the PLC assignments alone.
        /// </summary>
        private void defaultRadio_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value == true)
            {
                this.jtechRadio.IsChecked = false;
                this.VFDRadio.IsChecked = false;
                this.BLDCRadio.IsChecked = false;

                this.pwmEnableBox.IsChecked = true;
                this.fequencyInput.Text = "1000";
            }
        }

        /// <summary>
        /// jtech preset: turns PWM on at 5000 and clears outputs 1 to 8. It then puts NoFaultOut on
        /// 1, PWMOutput on 2, LaserEnable on 4 and LaserReset on 7, leaving 3, 5, 6 and 8 free.
        /// </summary>
        private void jtechRadio_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value == true)
            {
                this.defaultRadio.IsChecked = false;
                this.VFDRadio.IsChecked = false;
                this.BLDCRadio.IsChecked = false;

                this.pwmEnableBox.IsChecked = true;
                this.fequencyInput.Text = "5000";

                // Only definitions whose Function is an Output are cleared. Inputs on the same
                // numbers keep them.
                List<Definition> outputSearch = this.data.Plc.Definitions.All.FindAll(x => x.Function is Output);

                // Each output on IO 1 to 8 is moved to 0 and deselected; for example, an output on
                // 3 ends on 0, unselected. Outputs on 0 or above 8 are not touched. Each check
                // reads the current IONumber, so once a value is set to 0 it matches none of the
                // later checks.
                foreach (Definition d in outputSearch)
                {
                    if(d.IONumber == 1)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 2)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 3)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 4)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 5)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 6)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 7)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 8)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                }

                // Assignment runs after the clearing so the preset numbers are not wiped. It scans
                // all definitions, not only outputs. It matches by DisplayName, except PWMOutput,
                // which matches Function.Name.
                foreach (Definition d in this.data.Plc.Definitions.All)
                {
                    if (d.Function.DisplayName == "NoFaultOut")
                    {
                        d.IONumber = 1;
                        d.IsSelected = true;
                    }
                    if (d.Function.Name == "PWMOutput")
                    {
                        d.IONumber = 2;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "LaserEnable")
                    {
                        d.IONumber = 4;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "LaserReset")
                    {
                        d.IONumber = 7;
                        d.IsSelected = true;
                    }
                }


            }
        }

        /// <summary>
        /// BLDC preset: same clearing as the jtech preset, with frequency 1000. It adds SpinFWD on
        /// 5, SpinREV on 6 and PWMSelect on 8 to the jtech assignments, so only 3 stays free.
        /// </summary>
        private void BLDCRadio_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value == true)
            {
                this.defaultRadio.IsChecked = false;
                this.jtechRadio.IsChecked = false;
                this.VFDRadio.IsChecked = false;

                this.pwmEnableBox.IsChecked = true;
                this.fequencyInput.Text = "1000";

                List<Definition> outputSearch = this.data.Plc.Definitions.All.FindAll(x => x.Function is Output);

                foreach (Definition d in outputSearch)
                {
                    if (d.IONumber == 1)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 2)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 3)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 4)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 5)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 6)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 7)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 8)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                }

                foreach (Definition d in this.data.Plc.Definitions.All)
                {
                    if (d.Function.DisplayName == "NoFaultOut")
                    {
                        d.IONumber = 1;
                        d.IsSelected = true;
                    }
                    if (d.Function.Name == "PWMOutput")
                    {
                        d.IONumber = 2;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "LaserEnable")
                    {
                        d.IONumber = 4;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "SpinFWD")
                    {
                        d.IONumber = 5;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "SpinREV")
                    {
                        d.IONumber = 6;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "LaserReset")
                    {
                        d.IONumber = 7;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "PWMSelect")
                    {
                        d.IONumber = 8;
                        d.IsSelected = true;
                    }
                }
            }

        }

        /// <summary>
        /// VFD preset: like BLDC, but 5, 6 and 8 go to VFDEnable, VFDDirection and VFDResetOut.
        /// </summary>
        private void VFDRadio_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value == true)
            {
                this.defaultRadio.IsChecked = false;
                this.jtechRadio.IsChecked = false;
                this.BLDCRadio.IsChecked = false;

                this.pwmEnableBox.IsChecked = true;
                this.fequencyInput.Text = "1000";

                List<Definition> outputSearch = this.data.Plc.Definitions.All.FindAll(x => x.Function is Output);

                foreach (Definition d in outputSearch)
                {
                    if (d.IONumber == 1)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 2)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 3)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 4)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 5)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 6)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 7)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                    if (d.IONumber == 8)
                    {
                        d.IONumber = 0;
                        d.IsSelected = false;
                    }
                }

                foreach (Definition d in this.data.Plc.Definitions.All)
                {
                    if (d.Function.DisplayName == "NoFaultOut")
                    {
                        d.IONumber = 1;
                        d.IsSelected = true;
                    }
                    if (d.Function.Name == "PWMOutput")
                    {
                        d.IONumber = 2;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "LaserEnable")
                    {
                        d.IONumber = 4;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "VFDEnable")
                    {
                        d.IONumber = 5;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "VFDDirection")
                    {
                        d.IONumber = 6;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "LaserReset")
                    {
                        d.IONumber = 7;
                        d.IsSelected = true;
                    }
                    if (d.Function.DisplayName == "VFDResetOut")
                    {
                        d.IONumber = 8;
                        d.IsSelected = true;
                    }
                }
            }


        }

        /// <summary>
        /// Checks the minimum with the bounds 50 and 0. If the check fails, the text reverts to the
        /// stored minimums, which this page changes only in Save.
        /// </summary>
        private void MinSInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = ((TextBox)sender).Text;

            bool valueNotOutOfBounds = Limit.CheckLimitValue(50, 0, input);

            if (valueNotOutOfBounds == false)
            {
                ((TextBox)sender).Text = this.data.PWMSetup.minimums.ToString();
            }
        }

        #endregion
    }
}
