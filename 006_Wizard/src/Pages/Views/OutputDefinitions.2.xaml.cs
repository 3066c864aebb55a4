/*
 * Lets the user assign PLC output definitions to the integrated IO grid and to any Ether1616
 * module panels. The constructor sets the container version to Output, fills the category combo
 * box and preselects the machine type from the main window, then calls Load. Load builds the
 * containers, fills one list view per category from the available definitions, and pushes the
 * configured outputs into every container. Save gathers the definitions from all containers in
 * order and hands them to Data.Plc.Definitions as the selected outputs.
 */
namespace Wizard.Pages.Views
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using Wizard.Plc;
    using Wizard.Plc.Configuration;
    using Wizard.Plc.Controls;
    using static Data;

    public partial class OutputDefinitions : IODefinitionPage, IWizardPage
    {
        /// <summary>
        /// The constructor preselects an entry by matching these exact strings. Safety, All and
        /// Custom are never preselected.
        /// </summary>
        private readonly string[] OutputDefinitionsTypes = new string[] { "All", "Safety", "Mill", "Lathe", "Router", "Plasma", "Custom" };

        public OutputDefinitions(Data data)
        {
            InitializeComponent();

            controlVersion = IODefinitionContainer.Version.Output;
            ComboBoxOutputDefinitions.ItemsSource = OutputDefinitionsTypes;
            // When none of the four machine flags is set, no item is preselected.
            if (MainWindow.mainWindow.IsMill)
            {
                ComboBoxOutputDefinitions.SelectedItem = "Mill";
            }
            else if(MainWindow.mainWindow.IsLathe)
            {
                ComboBoxOutputDefinitions.SelectedItem = "Lathe";
            }
            else if(MainWindow.mainWindow.IsRouter)
            {
                ComboBoxOutputDefinitions.SelectedItem = "Router";
            }
            else if (MainWindow.mainWindow.IsPlasma)
            {
                ComboBoxOutputDefinitions.SelectedItem = "Plasma";
            }
            Load(data);
        }

        public void Load(Data data)
        {
            DataContext = data.OutputDefinitions;
            // The Data property is what RefreshDefinitionListboxes and UpdateSelectedDefinitions
            // read, so it must be set before they run.
            Data = data;

            SetupIntegratedContainer(GridIntegratedIO);

            // With no Ether1616 modules, the helper and the panel keep their XAML visibility and
            // no module containers are set up.
            if (data.System.NumEther1616 != 0)
            {
                NoEther1616Control.Visibility = System.Windows.Visibility.Collapsed;   // Eth modules present? Hide helper
                StackPanelEther1616.Visibility = System.Windows.Visibility.Visible; // Show eth container
                SetupEther1616s(StackPanelEther1616);
            }

            RefreshDefinitionListboxes();
            // This comes after the container setup calls because LoadConfiguration only reaches
            // containers already in ioDefinitionContainers.
            LoadConfiguration(data.Plc.Configuration);

            // When there are less than 3 (thats the max spot we richt now that can show 3 columns)
            // we stack our pannel to left
            if (data.System.NumEther1616 < 3)
            {
                StackPanelEther1616.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            }
        }

        public override void RefreshDefinitionListboxes()
        {
            // Every list keeps only definitions whose function is exactly Function.Output, since
            // GetType() excludes subclasses, and drops hidden ones. One definition can appear in
            // several lists.
            ListViewRegular.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Function.Output) && !x.Function.IsCustom && !x.Function.Hidden);
            // Unlike the other category lists, Safety does not filter out custom functions.
            ListViewSafety.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Function.Output) && x.Function.Safety && !x.Function.Hidden);
            // A function tagged MachineType.All shows up in every machine list. The Mill, Lathe,
            // Router and Plasma lists differ only in the machine type tested.
            ListViewMill.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(y => y.Function.GetType() == typeof(Function.Output) && !y.Function.IsCustom && (y.Function.Machine.ToList().Contains(MachineType.Mill) || y.Function.Machine.ToList().Contains(MachineType.All)) && !y.Function.Hidden);
            ListViewLathe.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(z => z.Function.GetType() == typeof(Function.Output) && !z.Function.IsCustom && (z.Function.Machine.ToList().Contains(MachineType.Lathe) || z.Function.Machine.ToList().Contains(MachineType.All)) && !z.Function.Hidden);
            ListViewRouter.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Function.Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Router) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
            ListViewPlasma.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Function.Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Plasma) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
            ListViewCustom.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Function.Output) && x.Function.IsCustom && !x.Function.Hidden);
        }

        public bool Save()
        {
            UpdateSelectedDefinitions();
            return true;
        }

        protected override void LoadConfiguration(Manager configuration)
        {
            foreach (IODefinitionContainer container in ioDefinitionContainers)
            {
                // Each container receives the full list of configured outputs as a fresh list of
                // its own.
                container.SetDefinitions(configuration.Outputs.ToList());
            }
        }

        protected override void UpdateSelectedDefinitions()
        {
            List<Definition> definitions = new List<Definition>();
            foreach (IODefinitionContainer container in ioDefinitionContainers)
            {
                // Definitions are appended in container order, and duplicates across containers
                // are kept.
                definitions.AddRange(container.GetDefinitions());
            }

            Data.Plc.Definitions.UpdateSelectedOutputs(definitions);
        }
    }
}
