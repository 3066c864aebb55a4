/*
 * Moves the rigid tapping settings of data.SpindleSetup into this page's check boxes and text
 * boxes and back again. Load keeps a reference to the Data object and fills the controls. Save
 * writes the controls into that same object, so it relies on Load having run first. Save also
 * folds three of the check boxes into RigidTappingEnabledBits, which it rebuilds from the stored
 * flags on every call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
    public partial class RigidTapping : Page, IWizardPage
    {
        Data data;
        public RigidTapping(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            // Kept so that Save writes into the object the controls were filled from; the
            // constructor calls Load, so this field is set before any Save.
            this.data = data;
            rigidTappingEnableCheckBox.IsChecked = data.SpindleSetup.RigidTappingIsEnabled;
            rigidTappingDoNotWaitForIndexPulseCheckBox.IsChecked = data.SpindleSetup.DoNotWaitForIndexPulse;
            rigidTappingAllowSpindleOverrideCheckBox.IsChecked = data.SpindleSetup.AllowSpindleOverride;
            rigidTappingSpindleEncoderEnabledCheckBox.IsChecked = data.SpindleSetup.IsSpindleEncoderEnabled;
            rigidTappingMinRigidTappingSpinSpeedTextBox.Text = data.SpindleSetup.MinimumRigidTappingRpm.ToString();
            rigidTappingDurationOfMinSpinSpeedTextBox.Text = data.SpindleSetup.DurationforMinTappingRpm.ToString();
            rigidTappingSpindleDriftTextBox.Text = data.SpindleSetup.SpindleDrift.ToString();
            rigidTappingSpindleAccelTextBox.Text = data.SpindleSetup.SpindleDecelTime.ToString();
            rigidTappingAccelDistTextBox.Text = data.SpindleSetup.RigidTappingAccelDistance.ToString();
            rigidTappingZSyncDistTextBox.Text = data.SpindleSetup.RigidTappingSyncDistance.ToString();
            // M codes are shown with an "M" prefix; Save takes the number with or without it.
            rigidTappingMFuncBottomOfHole84TextBox.Text = "M" + data.SpindleSetup.MfuncToRunBottomOfG84.ToString();
            rigidTappingMFuncBottomOfHole74TextBox.Text = "M" + data.SpindleSetup.MfuncToRunBottomOfG74.ToString();
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Always returns true, because a number that does not parse is skipped rather than
        /// reported, so no input makes the save fail.
        /// </summary>
        public bool Save()
        {
            // Save rigid tapping options in data
            if ((bool)rigidTappingEnableCheckBox.IsChecked)
            {
                data.SpindleSetup.RigidTappingIsEnabled = true;
            }
            else
            {
                data.SpindleSetup.RigidTappingIsEnabled = false;
            }
            // Text that does not parse as a number, including empty text, keeps the stored value.
            double minRpm, minRpmDuration, drift, decelTime, accelDistance, syncDistance, mfunc84, mfunc74;
            if (double.TryParse(rigidTappingMinRigidTappingSpinSpeedTextBox.Text, out minRpm))
                data.SpindleSetup.MinimumRigidTappingRpm = minRpm;
            if (double.TryParse(rigidTappingDurationOfMinSpinSpeedTextBox.Text, out minRpmDuration))
                data.SpindleSetup.DurationforMinTappingRpm = minRpmDuration;
            if (double.TryParse(rigidTappingSpindleDriftTextBox.Text, out drift))
                data.SpindleSetup.SpindleDrift = drift;
            if (double.TryParse(rigidTappingSpindleAccelTextBox.Text, out decelTime))
                data.SpindleSetup.SpindleDecelTime = decelTime;
            if (double.TryParse(rigidTappingAccelDistTextBox.Text, out accelDistance))
                data.SpindleSetup.RigidTappingAccelDistance = accelDistance;
            if (double.TryParse(rigidTappingZSyncDistTextBox.Text, out syncDistance))
                data.SpindleSetup.RigidTappingSyncDistance = syncDistance;
            // The leading "M" is optional, so "M5" and "5" both store 5.
            if (double.TryParse(rigidTappingMFuncBottomOfHole84TextBox.Text.TrimStart('M', 'm'), out mfunc84))
                data.SpindleSetup.MfuncToRunBottomOfG84 = mfunc84;
            // TrimStart removes every leading M or m, not just one, so "mM74" also stores 74.
            if (double.TryParse(rigidTappingMFuncBottomOfHole74TextBox.Text.TrimStart('M', 'm'), out mfunc74))
                data.SpindleSetup.MfuncToRunBottomOfG74 = mfunc74;
            // These two flags must be stored before the bits are built below, because the bits are
            // read back from data.SpindleSetup rather than from the check boxes.
            data.SpindleSetup.DoNotWaitForIndexPulse = (bool)rigidTappingDoNotWaitForIndexPulseCheckBox.IsChecked;
            data.SpindleSetup.AllowSpindleOverride = (bool)rigidTappingAllowSpindleOverrideCheckBox.IsChecked;

            // Accumulate the settings bits
            data.SpindleSetup.RigidTappingEnabledBits = 0;
            // Resetting to zero first drops the bits of an earlier Save. Each flag then adds its
            // own power of two: enabled plus spindle override gives 1 + 4 = 5, and all three flags
            // give 7.
            if (data.SpindleSetup.RigidTappingIsEnabled) data.SpindleSetup.RigidTappingEnabledBits += 1;
            if (data.SpindleSetup.DoNotWaitForIndexPulse) data.SpindleSetup.RigidTappingEnabledBits += 2;
            if (data.SpindleSetup.AllowSpindleOverride) data.SpindleSetup.RigidTappingEnabledBits += 4;

            return true;
        }

    }
}
