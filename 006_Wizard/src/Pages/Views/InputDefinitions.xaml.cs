/*
 * Lets the user assign PLC input definitions to the controller's integrated inputs and any
 * expansion boards, as one page of the wizard. The constructor picks the category list for the
 * combo box and the title from the machine and board flags on mainWindow, then calls Load. Load
 * binds the page to the input data, sets up the integrated container and, where flags or counts
 * allow, the expansion containers, fills the definition lists, and finally pushes the configured
 * inputs into every container. Save does the reverse, gathering each container's definitions into
 * the selected inputs and then copying axis homing directions onto home functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

using Wizard.Plc;
using Wizard.Plc.Configuration;
using Wizard.Plc.Function;
using Wizard.Plc.Controls;
using static Wizard.MainWindow;
using Wizard.Resources.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for InputDefinitions.xaml
    /// </summary>

    public partial class InputDefinitions : IODefinitionPage, IWizardPage
    {
        /// <summary>
        /// Set only by the constructor; Load assigns the base Data property from its own parameter
        /// and leaves this field alone, so AssignAxisHomingDirections reads axes from the
        /// constructor's data.
        /// </summary>
        Data data;

        /// <summary>
        /// Category names shown in ComboBoxInputDefinitions, one array per machine type; the
        /// constructor selects the entry matching the machine, so each string picked there must
        /// appear in its array.
        /// </summary>
        readonly string[] InputDefinitionsTypesMill = new string[] { "All", "Limit", "Home", "HomeLimit", "Probe", "Safety", "Mill", "ATC" };
        readonly string[] InputDefinitionsTypesLathe = new string[] { "All", "Limit", "Home", "HomeLimit", "Probe", "Safety", "Lathe", "ATC" };
        readonly string[] InputDefinitionsTypesRouter = new string[] { "All", "Limit", "Home", "HomeLimit", "Probe", "Safety", "Router", "ATC" };
        /// <summary>
        /// Plasma and laser lists have no "ATC" entry, unlike mill, lathe and router.
        /// </summary>
        readonly string[] InputDefinitionsTypesPlasma = new string[] { "All", "Limit", "Home", "HomeLimit", "Probe", "Safety", "Plasma" };
        readonly string[] InputDefinitionsTypesLaser = new string[] { "All", "Limit", "Home", "HomeLimit", "Probe", "Safety", "Laser" };


        public InputDefinitions(Data data)
        {
            InitializeComponent();
            this.data = data;

            controlVersion = IODefinitionContainer.Version.Input;

            // The first matching flag wins; if none is set, ItemsSource and SelectedItem are left
            // as the XAML defines them.
            if (mainWindow.IsMill)
            {
                ComboBoxInputDefinitions.ItemsSource = InputDefinitionsTypesMill;
                ComboBoxInputDefinitions.SelectedItem = "Mill";
            }
            else if (mainWindow.IsLathe)
            {
                ComboBoxInputDefinitions.ItemsSource = InputDefinitionsTypesLathe;
                ComboBoxInputDefinitions.SelectedItem = "Lathe";
            }
            else if (mainWindow.IsRouter)
            {
                ComboBoxInputDefinitions.ItemsSource = InputDefinitionsTypesRouter;
                ComboBoxInputDefinitions.SelectedItem = "Router";
            }
            else if (mainWindow.IsPlasma)
            {
                ComboBoxInputDefinitions.ItemsSource = InputDefinitionsTypesPlasma;
                ComboBoxInputDefinitions.SelectedItem = "Plasma";
            }
            else if (mainWindow.IsLaser)
            {
                ComboBoxInputDefinitions.ItemsSource = InputDefinitionsTypesLaser;
                ComboBoxInputDefinitions.SelectedItem = "Laser";
            }

            // Only the title text depends on the board: Hickory, then AcornSix, with any other
            // board falling through to the 1-8 label.
            if (mainWindow.IsHickory)
            {
                TitleLabel.Content = "Hickory Integrated Inputs 1-32";
            }
            else if (mainWindow.IsAcornSix)
            {
                TitleLabel.Content = "Acorn Integrated Inputs 1-16";
            }
            else
            {
                TitleLabel.Content = "Acorn Integrated Inputs 1-8";
            }

            Load(this.data);
        }

        public void Load(Data data)
        {
            DataContext = data.InputDefinitions;
            this.Data = data;

            SetupIntegratedContainer(GridIntegratedIO);

            RefreshDefinitionListboxes();

            // Hickory moves the expansion border to column 3 and narrows the integrated grid so
            // its expanded IO container can show beside it; the ECAT placeholder stays visible
            // until at least one ECAT1616 is attached.
            if (mainWindow.IsHickory)
            {
                expansionboardLabel.Content = "ECAT1616 Expansions";
                SetupExpandedContainer(HickoryExpandedIO);
                HickoryExpandedIO.Visibility = Visibility.Visible;
                ioGrid.SetValue(Grid.ColumnSpanProperty, 2);
                GridIntegratedIO.SetValue(Grid.ColumnSpanProperty, 1);
                BorderEther1616.SetValue(Grid.ColumnProperty, 3);
                BorderEther1616.SetValue(Grid.ColumnSpanProperty, 1);
                NoEther1616Control.Visibility = Visibility.Hidden;
                NoEcat1616Control.Visibility = Visibility.Visible;

                if (mainWindow.NumberOfECAT1616Attached > 0)
                {
                    StackPanelEther1616.Visibility = Visibility.Visible;
                    NoEcat1616Control.Visibility = Visibility.Hidden;
                    SetupECAT1616s(StackPanelEther1616);
                }
            }
            // For AcornSix the Ether1616 placeholder is collapsed in favour of the PLCEXP1616 one,
            // which is hidden once at least one board is attached.
            if (mainWindow.IsAcornSix)
            {
                expansionboardLabel.Content = "PLCEXP1616 Expansions";
                NoEther1616Control.Visibility = Visibility.Collapsed;
                NoPLCEXP1616Control.Visibility = Visibility.Visible;

                if (mainWindow.NumberOfPLCEXP1616Attached > 0)
                {
                    StackPanelEther1616.Visibility = Visibility.Visible;
                    NoPLCEXP1616Control.Visibility = Visibility.Hidden;
                    SetupPLCEXP1616s(StackPanelEther1616);
                }
            }

            // Checked independently of the board type, so Ether1616 panels can be added to the
            // same StackPanelEther1616 that the Hickory or AcornSix block already filled.
            if (data.System.NumEther1616 != 0)
            {
                NoEther1616Control.Visibility = Visibility.Collapsed;
                StackPanelEther1616.Visibility = Visibility.Visible;
                SetupEther1616s(StackPanelEther1616);
            }
            // Runs after every setup call above; it pushes the inputs into whatever containers
            // ioDefinitionContainers holds at this point.
            LoadConfiguration(data.Plc.Configuration);
            // With 0, 1 or 2 Ether1616 boards the panel is left-aligned; with 3 or more it keeps
            // its XAML alignment.
            if (data.System.NumEther1616<3)
            {
                StackPanelEther1616.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Rebuilds one list per tab from Data.Plc.Definitions.Available. Types are matched with
        /// GetType() ==, so a function only counts if its runtime type is exactly one of Probe,
        /// Home, HomeLimit, Limit or Input; for example a HomeLimit appears under HomeLimits but
        /// not under Homes or Limits. Every list excludes Hidden functions.
        /// </summary>
        public override void RefreshDefinitionListboxes()
        {
            ListViewRegular.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                   (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                   (x.Function.GetType() == typeof(Input))) && !x.Function.IsCustom && !x.Function.Hidden);

            ListViewLimits.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  (x.Function.GetType() == typeof(Limit)) && !x.Function.IsCustom && !x.Function.Hidden);

            ListViewHomeLimits.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  (x.Function.GetType() == typeof(HomeLimit)) && !x.Function.IsCustom && !x.Function.Hidden);

            ListViewHomes.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  (x.Function.GetType() == typeof(Home)) && !x.Function.IsCustom && !x.Function.Hidden);

            ListViewProbe.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  (x.Function.GetType() == typeof(Probe)) && !x.Function.IsCustom && !x.Function.Hidden);

            // Safety omits the IsCustom filter, so custom functions with Safety set appear here as
            // well as in the custom list.
            ListViewSafety.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                   (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                   (x.Function.GetType() == typeof(Input))) && x.Function.Safety && !x.Function.Hidden);

            // ListViewMachine takes functions whose Machine list contains the current machine type
            // or MachineType.All; if no machine flag is set, it keeps its previous ItemsSource.
            if (mainWindow.IsMill)
            {
                ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Mill) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
            }

            if (mainWindow.IsLathe)
            {
                ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Lathe) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
            }

            if (mainWindow.IsRouter)
            {
                ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Router) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
            }

            // Default ATC list: exact Input type with IsATC, custom or not.
            ListViewATC.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  (x.Function.GetType() == typeof(Input) && x.Function.IsATC) && !x.Function.Hidden);

            if (mainWindow.IsPlasma)
            {
                ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Plasma) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);

                // For plasma, the ATC list is overwritten with the same custom-function filter
                // that ListViewCustom uses below.
                ListViewATC.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && x.Function.IsCustom && !x.Function.Hidden);
            }

            if (mainWindow.IsLaser)
            {
                ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Laser) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);

                // Laser replaces the ATC list the same way as plasma.
                ListViewATC.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                    ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                     (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                     (x.Function.GetType() == typeof(Input))) && x.Function.IsCustom && !x.Function.Hidden);
            }

            ListViewCustom.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x =>
                  ((x.Function.GetType() == typeof(Probe)) || (x.Function.GetType() == typeof(Home)) ||
                   (x.Function.GetType() == typeof(HomeLimit)) || (x.Function.GetType() == typeof(Limit)) ||
                   (x.Function.GetType() == typeof(Input))) && x.Function.IsCustom && !x.Function.Hidden);
        }

        /// <summary>
        /// Definitions are pushed back before homing directions are assigned; the method always
        /// reports success.
        /// </summary>
        public bool Save()
        {
            UpdateSelectedDefinitions();
            AssignAxisHomingDirections();
            return true;
        }

        /// <summary>
        /// Every container receives the same full list of configured inputs.
        /// </summary>
        protected override void LoadConfiguration(Plc.Configuration.Manager configuration)
        {
            foreach (var container in ioDefinitionContainers)
            {
                container.SetDefinitions(configuration.Inputs.ToList());
            }
        }

        /// <summary>
        /// Concatenates the definitions from all containers in container order and hands the
        /// combined list to UpdateSelectedInputs in a single call.
        /// </summary>
        protected override void UpdateSelectedDefinitions()
        {
            List<Definition> definitions = new List<Definition>();

            foreach (IODefinitionContainer container in ioDefinitionContainers)
            {
                definitions.AddRange(container.GetDefinitions());
            }

            Data.Plc.Definitions.UpdateSelectedInputs(definitions);
        }

        /// <summary>
        /// Copies each axis's homing direction onto home and home-limit inputs in the
        /// configuration. Axis is 1-based with 0 meaning no axis: Axis 2 reads data.Axes[1], while
        /// Axis 0 is skipped and keeps its direction.
        /// </summary>
        private void AssignAxisHomingDirections()
        {
            IEnumerable<Definition> homes = this.Data.Plc.Configuration.Inputs.Where(x => x.Function is Home || x.Function is HomeLimit);

            foreach (Definition home in homes)
            {
                Boundary h = home.Function as Boundary;
                if (h.Axis > 0)
                {
                    h.Direction = data.Axes[h.Axis - 1].HomingDirection;
                }
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI with the system; marking the event handled stops the
            // hyperlink from navigating within the page itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Called through IWizardPage; recalculates list view widths for the tab control, as the
        /// Loaded handler also does.
        /// </summary>
        public void Refresh()
        {
            UpdateListViewWidths(InputDefinitionsTabControl);
        }

        private void AdvIOConfigClick(object sender, RoutedEventArgs e)
        {
            // Jumps to the IO presets page; handling the event stops it from bubbling further.
            NavigatorMain.Navigate(PageType.IOPresets);
            e.Handled = true;
        }
        /// <summary>
        /// Widths are recomputed once the page is laid out, since sizes are not final before
        /// Loaded.
        /// </summary>
        private void IODefinitionPage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateListViewWidths(InputDefinitionsTabControl);
        }
    }
}
