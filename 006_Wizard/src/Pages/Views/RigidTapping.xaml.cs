using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
    public partial class RigidTapping : Page, IWizardPage
    {
        /// <summary>
        /// Wizard page for rigid tapping options; it reads and writes the shared Data object's
        /// SpindleSetup fields.
        /// </summary>
        Data data;
        public RigidTapping(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            this.data = data;
            rigidTappingEnableCheckBox.IsChecked = data.SpindleSetup.rigidTappingIsEnabled;
            rigidTappingDoNotWaitForIndexPulseCheckBox.IsChecked = data.SpindleSetup.doNotWaitForIndexPulse;
            rigidTappingAllowSpindleOverrideCheckBox.IsChecked = data.SpindleSetup.allowSpindleOverride;
            // The encoder box is disabled in the layout, so this page only displays the encoder
            // setting and Save never writes it back.
            rigidTappingSpindleEncoderEnabledCheckBox.IsChecked = data.SpindleSetup.isSpindleEncoderEnabled;
            rigidTappingMinRigidTappingSpinSpeedTextBox.Text = data.SpindleSetup.minimumRigidTappingRpm.ToString();
            rigidTappingDurationOfMinSpinSpeedTextBox.Text = data.SpindleSetup.durationforMinTappingRpm.ToString();
            rigidTappingSpindleDriftTextBox.Text = data.SpindleSetup.spindleDrift.ToString();
            rigidTappingSpindleAccelTextBox.Text = data.SpindleSetup.spindleDecelTime.ToString();
            rigidTappingAccelDistTextBox.Text = data.SpindleSetup.rigidTappingAccelDistance.ToString();
            rigidTappingZSyncDistTextBox.Text = data.SpindleSetup.rigidTappingSyncDistance.ToString();
            // M codes are shown with an "M" prefix; Save strips the first character, so the prefix
            // must stay the first character of the text.
            rigidTappingMFuncBottomOfHole84TextBox.Text = "M" + data.SpindleSetup.mfuncToRunBottomOfG84.ToString();
            rigidTappingMFuncBottomOfHole74TextBox.Text = "M" + data.SpindleSetup.mfuncToRunBottomOfG74.ToString();
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            // Save rigid tapping options in data
            if ((bool)rigidTappingEnableCheckBox.IsChecked)
            {
                data.SpindleSetup.rigidTappingIsEnabled = true;
            }
            else
            {
                data.SpindleSetup.rigidTappingIsEnabled = false;
            }
            data.SpindleSetup.minimumRigidTappingRpm = Convert.ToDouble(rigidTappingMinRigidTappingSpinSpeedTextBox.Text);
            data.SpindleSetup.durationforMinTappingRpm = Convert.ToDouble(rigidTappingDurationOfMinSpinSpeedTextBox.Text);
            data.SpindleSetup.spindleDrift = Convert.ToDouble(rigidTappingSpindleDriftTextBox.Text);
            data.SpindleSetup.spindleDecelTime = Convert.ToDouble(rigidTappingSpindleAccelTextBox.Text);
            data.SpindleSetup.rigidTappingAccelDistance = Convert.ToDouble(rigidTappingAccelDistTextBox.Text);
            data.SpindleSetup.rigidTappingSyncDistance = Convert.ToDouble(rigidTappingZSyncDistTextBox.Text);
            // Substring(1) drops the first character whatever it is, so an entry typed without the
            // leading "M" loses its first digit. An empty box throws here.
            data.SpindleSetup.mfuncToRunBottomOfG84 = Convert.ToDouble(rigidTappingMFuncBottomOfHole84TextBox.Text.Substring(1)); // Truncate "M" from input text
            data.SpindleSetup.mfuncToRunBottomOfG74 = Convert.ToDouble(rigidTappingMFuncBottomOfHole74TextBox.Text.Substring(1)); // Truncate "M" from input text
            data.SpindleSetup.doNotWaitForIndexPulse = (bool)rigidTappingDoNotWaitForIndexPulseCheckBox.IsChecked;
            data.SpindleSetup.allowSpindleOverride = (bool)rigidTappingAllowSpindleOverrideCheckBox.IsChecked;

            // Accumulate the settings bits
            data.SpindleSetup.rigidTappingEnabledBits = 0;
            // This reads the fields assigned above, so the flags must be packed after the checkbox
            // values are stored.
            if (data.SpindleSetup.rigidTappingIsEnabled) data.SpindleSetup.rigidTappingEnabledBits += 1;
            if (data.SpindleSetup.doNotWaitForIndexPulse) data.SpindleSetup.rigidTappingEnabledBits += 2;
            if (data.SpindleSetup.allowSpindleOverride) data.SpindleSetup.rigidTappingEnabledBits += 4;

            return true;
        }

    }
}
