/*
 * Backs a wizard page for virtual control panel options: slow or fast and incremental or
 * continuous jogging on start, a skin, a custom mode with rapid override and rapid feed link, and
 * whether a VCP, a jog panel or both are used. The constructor fills the skin list and copies
 * values from the shared Data and MainWindow.wizardSettings into the controls. It then hides rows
 * that don't apply to the board, since IsAcorn selects a single checkbox in place of three panel
 * choices. Handlers keep the rapid options consistent with the chosen skin as the user changes
 * them, and Save writes the control states back to both stores.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Wizard.Pages;
using Wizard.Vcp;

namespace Wizard.Pages.Views
{
    // Token: 0x02000153 RID: 339
    public partial class VCPConfig : Page, IWizardPage
    {
        // Token: 0x06001495 RID: 5269 RVA: 0x000C9FB0 File Offset: 0x000C81B0
        public VCPConfig(Data data)
        {
            InitializeComponent();
            SetBindings();
            // The skin list is filled before Load, because Load selects the saved skin by its
            // position in this list.
            LoadComboBox();
            Load(data);
            // HideItems runs last and depends only on IsAcorn, so which rows show does not depend
            // on the loaded values.
            HideItems();
        }

        // Token: 0x06001496 RID: 5270 RVA: 0x000C9FE8 File Offset: 0x000C81E8
        public void Load(Data data)
        {
            // Kept so that Save writes back into the same VCPConfig object this page was loaded
            // from.
            this.data = data;
            ComboBoxSlowFastJogging.IsChecked = new bool?(data.VCPConfig.FastJogEnabledOnStart);
            ComboBoxIncrementalContinuousJoggingCombobox.IsChecked = new bool?(data.VCPConfig.ContinuousJogEnabledOnStart);
            if (!ComboBoxIncrementalContinuousJoggingCombobox.IsChecked.Value)
            {
                // Setting true then false makes the control go through a change to unchecked, so
                // anything reacting to that change runs even when the saved value was already
                // false.
                ComboBoxIncrementalContinuousJoggingCombobox.IsChecked = new bool?(true);
                ComboBoxIncrementalContinuousJoggingCombobox.IsChecked = new bool?(false);
            }
            ComboboxCustomVCP.IsChecked = new bool?(MainWindow.wizardSettings.CustomVCP);
            enableRapidOverrideComboBox.IsChecked = new bool?(data.VCPConfig.EnableRapidOverride);
            enableRapidFeedLinkComboBox.IsChecked = new bool?(data.VCPConfig.EnableRapidFeedLink);
			
            // If ComboBoxVCPSkin_SelectionChanged is attached, this assignment runs HandleVCPSkin,
            // which reads ComboboxCustomVCP; setting custom mode first makes that call see the
            // saved state.
            ComboBoxVCPSkin.SelectedIndex = MainWindow.wizardSettings.VCPSkinIndex;

			// Matches EnableRapidOverrideComboBox_Click: the feed link can only be changed while
			// rapid override is on.
			if (!enableRapidOverrideComboBox.IsChecked.Value)
			{
				enableRapidFeedLinkComboBox.IsEnabled = false;
			}

            // Each stored choice checks exactly one of the three panel options, and the Acorn
            // checkbox is on whenever a VCP is used. Any other stored value leaves the controls as
            // they were.
            if (MainWindow.wizardSettings.VCPorJogPanel == JogPanelorVCP.VCPOnly)
            {
                VCPonly.IsChecked = new bool?(true);
                Panelonly.IsChecked = new bool?(false);
                VCPwithPanel.IsChecked = new bool?(false);
                ComboBoxVirtualControlPanel.IsChecked = new bool?(true);
            }
            else if (MainWindow.wizardSettings.VCPorJogPanel == JogPanelorVCP.JogPanelOnly)
            {
                VCPonly.IsChecked = new bool?(false);
                Panelonly.IsChecked = new bool?(true);
                VCPwithPanel.IsChecked = new bool?(false);
                ComboBoxVirtualControlPanel.IsChecked = new bool?(false);
            }
            else if (MainWindow.wizardSettings.VCPorJogPanel == JogPanelorVCP.Both)
            {
                VCPonly.IsChecked = new bool?(false);
                Panelonly.IsChecked = new bool?(false);
                VCPwithPanel.IsChecked = new bool?(true);
                ComboBoxVirtualControlPanel.IsChecked = new bool?(true);
            }
        }

        // Token: 0x06001497 RID: 5271 RVA: 0x000CA118 File Offset: 0x000C8318
        public bool Save()
        {
            MainWindow.wizardSettings.CustomVCP = ComboboxCustomVCP.IsChecked.Value;
            // A change to either start-up jog flag marks the PLC program for rewriting. The
            // comparison must come before the assignments below, or it would always see equal
            // values; for example stored false with the box now checked sets ForcePlcWrite.
            if (data.VCPConfig.FastJogEnabledOnStart != ComboBoxSlowFastJogging.IsChecked.Value || data.VCPConfig.ContinuousJogEnabledOnStart != ComboBoxIncrementalContinuousJoggingCombobox.IsChecked.Value)
            {
                MainWindow.wizardSettings.ForcePlcWrite = true;
            }
            data.VCPConfig.FastJogEnabledOnStart = ComboBoxSlowFastJogging.IsChecked.Value;
            data.VCPConfig.ContinuousJogEnabledOnStart = ComboBoxIncrementalContinuousJoggingCombobox.IsChecked.Value;
            data.VCPConfig.EnableRapidOverride = enableRapidOverrideComboBox.IsChecked.Value;
            data.VCPConfig.EnableRapidFeedLink = enableRapidFeedLinkComboBox.IsChecked.Value;
            MainWindow.wizardSettings.VCPSkinIndex = ComboBoxVCPSkin.SelectedIndex;
            // Vcp.Save writes the diagonal skin when XYJogging is set, read from the skin's name as
            // HandleVCPSkin reads the rapid flags.
            if (ComboBoxVCPSkin.SelectedItem != null)
            {
                MainWindow.wizardSettings.XYJogging = ComboBoxVCPSkin.SelectedItem.ToString().Contains("diagonal");
            }
            // Non-Acorn boards use the three options, and if none is checked the stored value
            // stays as it was. Acorn boards only have the single checkbox, mapped to VCPOnly or
            // JogPanelOnly, so Both is not chosen there.
            if (!MainWindow.mainWindow.IsAcorn)
            {
                if (VCPonly.IsChecked.Value)
                {
                    MainWindow.wizardSettings.VCPorJogPanel = JogPanelorVCP.VCPOnly;
                }
                else if (Panelonly.IsChecked.Value)
                {
                    MainWindow.wizardSettings.VCPorJogPanel = JogPanelorVCP.JogPanelOnly;
                }
                else if (VCPwithPanel.IsChecked.Value)
                {
                    MainWindow.wizardSettings.VCPorJogPanel = JogPanelorVCP.Both;
                }
            }
            else
            {
                MainWindow.wizardSettings.VCPorJogPanel = (ComboBoxVirtualControlPanel.IsChecked.Value ? JogPanelorVCP.VCPOnly : JogPanelorVCP.JogPanelOnly);
            }
            // Always reports success; nothing here rejects the input.
            return true;
        }

        // Token: 0x06001498 RID: 5272 RVA: 0x0000CBD9 File Offset: 0x0000ADD9
        public void LoadComboBox()
        {
            ComboBoxVCPSkin.ItemsSource = Wizard.Vcp.Vcp.VCPSkinComboBoxItems;
        }

        // Token: 0x06001499 RID: 5273 RVA: 0x000CA1E4 File Offset: 0x000C83E4
        private void HideItems()
        {
            servoParmVis.MillVisibility = Visibility.Visible;
            acornParmVis.MillVisibility = Visibility.Visible;
            // Both groups start visible and one is collapsed: Acorn boards keep the single
            // checkbox and hide the three panel options, other boards do the reverse.
            if (MainWindow.mainWindow.IsAcorn)
            {
                servoParmVis.MillVisibility = Visibility.Collapsed;
                VCPorPanelTextBlock.Visibility = Visibility.Hidden;
                VCPonly.Visibility = Visibility.Hidden;
                VCPwithPanel.Visibility = Visibility.Hidden;
                Panelonly.Visibility = Visibility.Hidden;
                return;
            }
            acornParmVis.MillVisibility = Visibility.Collapsed;
            ComboBoxVirtualControlPanel.Visibility = Visibility.Hidden;
            vcpControlPanelTextBlock.Visibility = Visibility.Hidden;
        }

        // Token: 0x0600149A RID: 5274 RVA: 0x0000CBF0 File Offset: 0x0000ADF0
        private void HandleCustomVCP()
        {
            // Leaving custom mode reapplies the rapid flags implied by the current skin; entering
            // it keeps the current flags and only shows the rapid controls. HandleVCPSkin also
            // calls HandleHiddenCustomSliders, so in the unchecked case it runs twice.
            if (!ComboboxCustomVCP.IsChecked.Value)
            {
                HandleVCPSkin();
            }
            HandleHiddenCustomSliders();
        }

        // Token: 0x0600149B RID: 5275 RVA: 0x0000CC0A File Offset: 0x0000AE0A
        private void ComboboxCustomVCP_Click(object sender, RoutedEventArgs e)
        {
            HandleCustomVCP();
        }

		private void EnableRapidOverrideComboBox_Click(object sender, RoutedEventArgs e)
		{
			// Unchecking override clears and locks the feed link; checking it again only unlocks
			// the link and does not restore its check.
			if (!enableRapidOverrideComboBox.IsChecked.Value)
			{
				enableRapidFeedLinkComboBox.IsEnabled = false;
				enableRapidFeedLinkComboBox.IsChecked = false;
			}
			else
			{
				enableRapidFeedLinkComboBox.IsEnabled = true;
			}
		}

		private void HandleHiddenCustomSliders()
		{
			// The rapid controls and, through customParmVis, their parameter values are shown only
			// in custom mode; Hidden rather than Collapsed keeps their layout space.
			if (ComboboxCustomVCP.IsChecked.Value)
			{
				enableRapidOverrideComboBox.Visibility = Visibility.Visible;
				enableRapidOverrideTextBlock.Visibility = Visibility.Visible;
				enableRapidFeedLinkComboBox.Visibility = Visibility.Visible;
				enableRapidFeedLinkTextBlock.Visibility = Visibility.Visible;
				customParmVis.MillVisibility = Visibility.Visible;
				return;
			}
			enableRapidOverrideComboBox.Visibility = Visibility.Hidden;
			enableRapidOverrideTextBlock.Visibility = Visibility.Hidden;
			enableRapidFeedLinkComboBox.Visibility = Visibility.Hidden;
			enableRapidFeedLinkTextBlock.Visibility = Visibility.Hidden;
			customParmVis.MillVisibility = Visibility.Collapsed;
		}

		private void HandleVCPSkin()
        {
            if (ComboBoxVCPSkin.SelectedItem != null)
            {
                string text = ComboBoxVCPSkin.SelectedItem.ToString();
                // Outside custom mode the rapid flags come only from the skin's name: both are
                // cleared, then "rapid" turns override on and unlocks the link, and "link" turns
                // the link on. A name containing both words ends with both checked, one with
                // neither ends with both cleared. In custom mode the user's flags are left alone.
                if (!ComboboxCustomVCP.IsChecked.Value)
                {
                    enableRapidOverrideComboBox.IsChecked = new bool?(false);
                    enableRapidFeedLinkComboBox.IsChecked = new bool?(false);
                }
                if (text.Contains("rapid") && !ComboboxCustomVCP.IsChecked.Value)
                {
                    enableRapidOverrideComboBox.IsChecked = new bool?(true);
                    enableRapidFeedLinkComboBox.IsEnabled = true;
                }
                if (text.Contains("link") && !ComboboxCustomVCP.IsChecked.Value)
                {
                    enableRapidFeedLinkComboBox.IsChecked = new bool?(true);
                }
            }
            HandleHiddenCustomSliders();
        }
        // Token: 0x0600149D RID: 5277 RVA: 0x0000CC1B File Offset: 0x0000AE1B
        private void ComboBoxVCPSkin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleVCPSkin();
        }

        public void Refresh()
        {
            // Writes the global parameter visibility into the same four objects SetBindings uses
            // as binding sources, so no rebinding is done here.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            servoParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            customParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            acornParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }


        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            servoParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            customParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            acornParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            // The four option values shown on every board bind to
            // parmVisibility.ParameterVisibility; the panel-choice, Acorn checkbox and rapid
            // values bind to MillParmVisibility of their own group object, whose MillVisibility
            // HideItems and HandleHiddenCustomSliders switch.
            Binding bindingParm = new Binding("ParameterVisibility");
            Binding bindingServo = new Binding("MillParmVisibility");
            Binding bindingCustom = new Binding("MillParmVisibility");
            Binding bindingAcorn = new Binding("MillParmVisibility");
            bindingParm.Source = parmVisibility;
            bindingServo.Source = servoParmVis;
            bindingCustom.Source = customParmVis;
            bindingAcorn.Source = acornParmVis;
            customVCPParmValue.SetBinding(TextBlock.VisibilityProperty, bindingParm);
        slowFastJoggingParmValue.SetBinding(TextBlock.VisibilityProperty, bindingParm);
            incrementalContinuousJoggingParmValue.SetBinding(TextBlock.VisibilityProperty, bindingParm);
            VCPSkinParmValue.SetBinding(TextBlock.VisibilityProperty, bindingParm);
            vcpOrPanelParmValue.SetBinding(TextBlock.VisibilityProperty, bindingServo);
            vcpControlPanelParmValue.SetBinding(TextBlock.VisibilityProperty, bindingAcorn);
            enableRapidOverrideParmValue.SetBinding(TextBlock.VisibilityProperty, bindingCustom);
            enableRapidFeedLinkParmValue.SetBinding(TextBlock.VisibilityProperty, bindingCustom);
        }

        // Token: 0x04000D3F RID: 3391
        private Data data;

		// Token: 0x04000D40 RID: 3392
		private readonly ParmVisibility parmVisibility = new ParmVisibility();

		// Token: 0x04000D41 RID: 3393
		private readonly ParmVisibility servoParmVis = new ParmVisibility();

		/// <summary>
		/// Group objects for the rapid options and for the Acorn checkbox; like servoParmVis, each
		/// holds the global parameter visibility plus its own MillVisibility.
		/// </summary>
		private readonly ParmVisibility customParmVis = new ParmVisibility();

		private readonly ParmVisibility acornParmVis = new ParmVisibility();
	}
}
