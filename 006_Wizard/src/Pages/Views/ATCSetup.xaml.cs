/*
* Description: WPF Page for setting up the ATCTypes and its parameters.
*/
using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility;
using Wizard.Resources.Strings;
using System.Windows.Markup;

namespace Wizard.Pages.Views
{
    public partial class ATCSetup : Page, IWizardPage
    {
        /// <summary>
        /// Lets the user pick an automatic tool changer type for the current machine kind, shows
        /// the settings panel for that type, and writes the choice back into the shared Data
        /// object. The constructor picks a combobox list from the mill/router, lathe and Hickory
        /// flags and rewords the macro labels. It then calls Load to copy Data into the
        /// sub-controls and the combobox index, binds the parameter labels' visibility, and calls
        /// HandleSettings to show the matching panel. The combobox index is the key shared by Load,
        /// HandleSettings and Save, and its meaning changes with IsLathe and IsHickory. Save writes
        /// through the data reference that Load stores.
        /// </summary>
        private Data data;
        /// <summary>
        /// Positions matter because Load, HandleSettings and Save work on indexes: 0 is None, 1 is
        /// RackMount and 2 is Carousel.
        /// </summary>
        private readonly String[] atcTypesMill = {
            "None",
            "RackMount",
            "Carousel"
        };
        /// <summary>
        /// Swingarm is index 3, which only this Hickory mill list offers; Save maps index 3 on a
        /// non-lathe to Swingarm.
        /// </summary>
        private readonly String[] atcTypesMillHickory = {
            "None",
            "RackMount",
            "Carousel",
            "Swingarm"
        };
        /// <summary>
        /// On a lathe, Save maps indexes 1 to 5 to CounterTurret, TimeTurret, AxisDrivenTurret,
        /// GreyCode1 and GreyCode2.
        /// </summary>
        private readonly String[] atcTypesLathe = {
            "None",
            "Counter Turret",
            "Time Turret",
            "Axis Driven Turret",
            "Grey Code 1",
            "Grey Code 2"
        };
        /// <summary>
        /// On a Hickory lathe, Save maps index 1 to ElectricTurret.
        /// </summary>
        private readonly String[] atcTypesLatheHickory = {
            "None",
            "Electric Turret"
        };
        /// <summary>
        /// This text is assigned to ATCLicenseNote only on non-Acorn machines; Acorn machines keep
        /// the note's markup text.
        /// </summary>
        private readonly String nonAcornRequirements = "* Requires a Pro, Ultimate, or Ultimate Plus License\n" +
            "with ATC plugin";
        /// <summary>
        /// Source object for the visibility binding of the parameter labels; Refresh updates its
        /// ParameterVisibility value.
        /// </summary>
        private readonly ParmVisibility parmVis = new ParmVisibility();

        public ATCSetup(Data data)
        {
            InitializeComponent();

            // Items Source for ATCTypeCombobox
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                // If the machine is neither mill, router nor lathe, ItemsSource is not set here.
                atcTypeCombobox.ItemsSource = MainWindow.mainWindow.IsHickory ? atcTypesMillHickory : atcTypesMill;
                customMacroInUseTextBlock.Text = "Custom Tool Change Macro (M6) in use";
                // Replace swaps the macro name in the existing label text, so the same label text
                // reads correctly for either machine kind; if the text lacks the searched name, it
                // stays unchanged.
                customM6Message1Label.Text = customM6Message1Label.Text.Replace("cnctch.mac", "M6");
                customM6Message2Label.Text = customM6Message2Label.Text.Replace("cnctch.mac", "M6");
            }
            else if (MainWindow.mainWindow.IsLathe)
            {
                atcTypeCombobox.ItemsSource = MainWindow.mainWindow.IsHickory ? atcTypesLatheHickory : atcTypesLathe;
                customMacroInUseTextBlock.Text = "Custom Tool Change Macro (cnctch.mac) in use";
                customM6Message1Label.Text = customM6Message1Label.Text.Replace("M6", "cnctch.mac");
                customM6Message2Label.Text = customM6Message2Label.Text.Replace("M6", "cnctch.mac");
            }
            if(!MainWindow.mainWindow.IsAcorn)
            {
                ATCLicenseNote.Text = nonAcornRequirements;
            }

            // Load must run before HandleSettings, because HandleSettings reads the SelectedIndex
            // that Load sets.
            Load(data);
            SetBindings();
            HandleSettings();

            // Integer check on the bin count when the box loses focus.
            numberofbinsInput.LostFocus += Utility.Validation.Number.IsTextBoxTextInteger;
        }

        /// <summary>
        /// Load each parameter and visibility for each ATC Setup.
        /// </summary>
        /// <param name="data"></param>
        public void Load(Data data)
        {
            // Kept so that Save writes into the same object that was loaded.
            this.data = data;

            // Every sub-control is loaded, whatever the type, so changing the combobox selection
            // shows already filled panels.
            RackMountControl.Load(data);
            CarouselControl.Load(data);
            CounterTurretControl.Load(data);
            GreyCodeControl.Load(data);
            AxisDrivenTurretControl.Load(data);
            TimeTurretControl.Load(data);
            ElectricTurretControl.Load(data);

            numberofbinsInput.Text = data.ATCSetup.NumberofBins.ToString();
            customMacroInUseCheckbox.IsChecked = data.ATCSetup.CustomToolChangeMacro;
            // The same index serves several types, since only one list is shown at a time:
            // Carousel on a mill and TimeTurret on a lathe both give index 2. Unlisted values
            // leave SelectedIndex unchanged.
            switch (data.ATCSetup.AtcType)
            {
                default:
                    break;
                case ATCTypes.NONE:
                    atcTypeCombobox.SelectedIndex = 0;
                    break;
                case ATCTypes.RackMount:
                case ATCTypes.CounterTurret:
                case ATCTypes.ElectricTurret:
                    atcTypeCombobox.SelectedIndex = 1;
                    break;
                case ATCTypes.Carousel:
                case ATCTypes.TimeTurret:
                    atcTypeCombobox.SelectedIndex = 2;
                    break;
                case ATCTypes.AxisDrivenTurret:
                case ATCTypes.Swingarm:
                    atcTypeCombobox.SelectedIndex = 3;
                    break;
                case ATCTypes.GreyCode1:
                    atcTypeCombobox.SelectedIndex = 4;
                    break;
                case ATCTypes.GreyCode2:
                    atcTypeCombobox.SelectedIndex = 5;
                    break;
            }
        }

        /// <summary>
        /// Save settings based on ATC Type selected.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        public bool Save()
        {
            // Cleared on every save; nothing in this method sets it to true.
            data.FixedCarousel.IsFixedCarousel = false;

            // Convert.ToInt32 parses the box text; empty or non-numeric text raises an exception
            // here instead of returning false.
            data.ATCSetup.NumberofBins = Convert.ToInt32(numberofbinsInput.Text);
            data.ATCSetup.CustomToolChangeMacro = customMacroInUseCheckbox.IsChecked.Value;
            if (atcTypeCombobox.SelectedIndex == 0)
            {
                data.ATCSetup.AtcType = ATCTypes.NONE;
            }
            else if (atcTypeCombobox.SelectedIndex == 1)
            {
                // Index 1 means RackMount on a non-lathe, CounterTurret on a lathe that is not
                // Hickory, and ElectricTurret on a Hickory lathe.
                if (!MainWindow.mainWindow.IsLathe)
                {
                    data.ATCSetup.AtcType = ATCTypes.RackMount;
                    // The sub-control saves first, so the rack's speeds are filled in before they
                    // are copied to the top-level ATCSetup speeds.
                    RackMountControl.Save();
                    data.ATCSetup.EngageSpeed = data.ATCSetup.RackMount.EngageSpeed;
                    data.ATCSetup.DisengageSpeed = data.ATCSetup.RackMount.DisengageSpeed;
                    data.ATCSetup.HoleSpeed = data.ATCSetup.RackMount.HoleSpeed;
                }
                else if (!MainWindow.mainWindow.IsHickory)
                {
                    data.ATCSetup.AtcType = ATCTypes.CounterTurret;
                    CounterTurretControl.Save();
                }
                else
                {
                    data.ATCSetup.AtcType = ATCTypes.ElectricTurret;
                    ElectricTurretControl.Save();
                }
            }
            else if (atcTypeCombobox.SelectedIndex == 2)
            {
                // Index 2 means Carousel on a non-lathe, whether Hickory or not, and TimeTurret on
                // a lathe.
                if (!MainWindow.mainWindow.IsLathe)
                {
                    data.ATCSetup.AtcType = ATCTypes.Carousel;
                    CarouselControl.Save();
                    data.ATCSetup.EngageSpeed = data.ATCSetup.Carousel.EngageSpeed;
                    data.ATCSetup.DisengageSpeed = data.ATCSetup.Carousel.DisengageSpeed;
                }
                else
                {
                    data.ATCSetup.AtcType = ATCTypes.TimeTurret;
                    TimeTurretControl.Save();
                }
            }
            else if (atcTypeCombobox.SelectedIndex == 3)
            {
                if (!MainWindow.mainWindow.IsLathe)
                {
                    data.ATCSetup.AtcType = ATCTypes.Swingarm;
                    // Swingarm settings are saved through CarouselControl, which HandleSettings
                    // also shows for index 3 on a non-lathe.
                    CarouselControl.Save();
                }
                else
                {
                    data.ATCSetup.AtcType = ATCTypes.AxisDrivenTurret;
                    AxisDrivenTurretControl.Save();
                }
            }
            else if (atcTypeCombobox.SelectedIndex == 4)
            {
                // Both grey code variants share GreyCodeControl; only AtcType records which
                // variant was picked.
                data.ATCSetup.AtcType = ATCTypes.GreyCode1;
                GreyCodeControl.Save();
            }
            else if (atcTypeCombobox.SelectedIndex == 5)
            {
                data.ATCSetup.AtcType = ATCTypes.GreyCode2;
                GreyCodeControl.Save();
            }

            // True is the only value this method returns.
            return true;
        }

        /// <summary>
        /// Handle visibility of each control based on the ATC type selected.
        /// </summary>
        private void HandleSettings()
        {
            // All panels are collapsed first so that only the one chosen below ends up visible.
            RackMountControl.Visibility = Visibility.Collapsed;
            CarouselControl.Visibility = Visibility.Collapsed;
            CounterTurretControl.Visibility = Visibility.Collapsed;
            GreyCodeControl.Visibility = Visibility.Collapsed;
            AxisDrivenTurretControl.Visibility = Visibility.Collapsed;
            TimeTurretControl.Visibility = Visibility.Collapsed;
            ElectricTurretControl.Visibility = Visibility.Collapsed;
            
            // When ATCWritten is false and a type other than None is selected, the M6 warnings are
            // shown and the custom macro checkbox is unchecked and locked; choosing index 0 below
            // hides them and re-enables the box.
            if (!MainWindow.wizardSettings.ATCWritten && atcTypeCombobox.SelectedIndex != 0)
            {
                customM6Message1Label.Visibility = Visibility.Visible;
                customM6Message2Label.Visibility = Visibility.Visible;

                // Force Custom Macro option to be unchecked when ATC Plugin is being used
                customMacroInUseCheckbox.IsChecked = false;
                customMacroInUseCheckbox.IsEnabled = false;
            }

            if (!MainWindow.mainWindow.IsLathe)
            {
                switch (atcTypeCombobox.SelectedIndex)
                {
                    case 0:
                        customM6Message1Label.Visibility = Visibility.Collapsed;
                        customM6Message2Label.Visibility = Visibility.Collapsed;
                        customMacroInUseCheckbox.IsEnabled = true;
                        break;
                    case 1:
                        try
                        {
                            // The rack panel is configured from the bin count; if the text does
                            // not parse, 1 is used instead.
                            RackMountControl.HandleSettings(Convert.ToInt32(numberofbinsInput.Text));
                        }
                        catch
                        {
                            RackMountControl.HandleSettings(1);
                        }
                        RackMountControl.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        CarouselControl.Visibility = Visibility.Visible;
                        // One control serves both carousel and swingarm, so it must be
                        // reconfigured for the mode shown.
                        CarouselControl.SetupCarouselSettings();
                        break;
                    case 3:
                        CarouselControl.Visibility = Visibility.Visible;
                        CarouselControl.SetupSwingarmSettings();
                        break;
                }
            }
            else
            {
                switch (atcTypeCombobox.SelectedIndex)
                {
                    case 0:
                        customM6Message1Label.Visibility = Visibility.Collapsed;
                        customM6Message2Label.Visibility = Visibility.Collapsed;
                        customMacroInUseCheckbox.IsEnabled = true;
                        break;
                    case 1:
                        if (MainWindow.mainWindow.IsHickory)
                        {
                            ElectricTurretControl.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            CounterTurretControl.Visibility = Visibility.Visible;
                        }
                        break;
                    case 2:
                        TimeTurretControl.Visibility = Visibility.Visible;
                        break;
                    case 3:
                        AxisDrivenTurretControl.Visibility = Visibility.Visible;
                        break;
                    case 4:
                    case 5:
                        GreyCodeControl.Visibility = Visibility.Visible;
                        // Index 4 configures variant 1 and index 5 configures variant 2.
                        if (atcTypeCombobox.SelectedIndex == 4)
                        {
                            GreyCodeControl.HandleSettings(1);
                        }
                        else
                        {
                            GreyCodeControl.HandleSettings(2);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// After the panels are refreshed, a non-None choice is checked against licensing. Acorn
        /// machines need only the pro license. Other machines need the pro license and
        /// IsATCUnlocked, which is called only when the pro license is present. A failed check
        /// shows an error but keeps the selection.
        /// </summary>
        private void ATCTypeCombobox_DropDownClosed(object sender, EventArgs e)
        {
            HandleSettings();
            if (atcTypeCombobox.SelectedIndex != 0)
            {
                Boolean hasProLicense = GeneralUtils.HasProLicense();
                Boolean hasATCPlugin = hasProLicense && GeneralUtils.IsATCUnlocked();
                if (MainWindow.mainWindow.IsAcorn)
                {
                    if (!hasProLicense)
                    {
                        MessageUtils.ShowErrorMessage(Messages.ATCProLicense);
                    }
                }
                else
                {
                    if (!hasATCPlugin)
                    {
                        MessageUtils.ShowErrorMessage(Messages.ATCPlugin);
                    }
                }
            }
        }

        /// <summary>
        /// The binding is created once, with parmVis as its source; later changes reach the labels
        /// only through parmVis.ParameterVisibility.
        /// </summary>
        private void SetBindings()
        {
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            var visibilitySettings = new System.Windows.Data.Binding("ParameterVisibility") { Source = parmVis };
            numberofbinsParmValue.SetBinding(VisibilityProperty, visibilitySettings);
            customMacroParmValue.SetBinding(VisibilityProperty, visibilitySettings);
            atcTypeParmValue.SetBinding(VisibilityProperty, visibilitySettings);
        }

        /// <summary>
        /// Pushes the current parameter visibility to this page's labels, then lets each
        /// sub-control refresh itself.
        /// </summary>
        public void Refresh()
        {
            // Visibility Binding
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            RackMountControl.Refresh();
            CarouselControl.Refresh();
            CounterTurretControl.Refresh();
            GreyCodeControl.Refresh();
            AxisDrivenTurretControl.Refresh();
            TimeTurretControl.Refresh();
            ElectricTurretControl.Refresh();
        }

        /// <summary>
        /// Reruns HandleSettings so the rack mount panel picks up the new bin count.
        /// </summary>
        private void NumberofbinsInput_LostFocus(object sender, RoutedEventArgs e)
        {
            HandleSettings();
        }
    }
}
