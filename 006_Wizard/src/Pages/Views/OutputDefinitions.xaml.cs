/*
 * Builds the output-assignment page, where output functions from Data.Plc.Definitions.Available
 * are sorted into tabbed list views that act as drag sources, and I/O definition containers for
 * the integrated board and any expansion boards show and collect the chosen outputs. The
 * constructor creates the lists, fills the category combo box and title for the detected
 * controller and machine type, then calls Load. Load builds the containers, refills the lists and
 * hands every container the configured outputs. Save gathers the definitions from each container
 * and passes them back through UpdateSelectedOutputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Plc.Function;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for OutputDefinitions.xaml
	/// </summary>
	public partial class OutputDefinitions : IODefinitionPage, IWizardPage
	{
		/// <summary>
		/// Tab sources, in the same order as the category names below: regular, safety, machine,
		/// then ATC when present, then custom.
		/// </summary>
		private List<ListView> ListViews;
		private ListView ListViewRegular;
		private ListView ListViewSafety;
		private ListView ListViewMachine;
		/// <summary>
		/// Stays null on plasma and laser machines, where SetUpListViews does not create it; both
		/// places that use it check the same condition.
		/// </summary>
		private ListView ListViewATC;
		private ListView ListViewCustom;

		private readonly string[] OutputDefinitionsTypesMill = new string[] { "All", "Safety", "Mill", "ATC", "Custom" };
		private readonly string[] OutputDefinitionsTypesLathe = new string[] { "All", "Safety", "Lathe", "ATC", "Custom" };
		private readonly string[] OutputDefinitionsTypesRouter = new string[] { "All", "Safety", "Router", "ATC", "Custom" };
		/// <summary>
		/// Plasma and laser have no ATC entry, matching the four list views built for them.
		/// </summary>
		private readonly string[] OutputDefinitionsTypesPlasma = new string[] { "All", "Safety", "Plasma", "Custom" };
		private readonly string[] OutputDefinitionsTypesLaser = new string[] { "All", "Safety", "Laser", "Custom" };

		public OutputDefinitions(Data data)
		{
			InitializeComponent();

			// Must run before Load, since RefreshDefinitionListboxes assigns into these list
			// views.
			SetUpListViews();

			controlVersion = Plc.Controls.IODefinitionContainer.Version.Output;

			// If none of the machine flags is set, the combo box gets no items and no selection.
			if (MainWindow.mainWindow.IsMill)
			{
				ComboBoxOutputDefinitions.ItemsSource = OutputDefinitionsTypesMill;
				ComboBoxOutputDefinitions.SelectedItem = "Mill";
			}
			else if (MainWindow.mainWindow.IsLathe)
			{
				ComboBoxOutputDefinitions.ItemsSource = OutputDefinitionsTypesLathe;
				ComboBoxOutputDefinitions.SelectedItem = "Lathe";
			}
			else if (MainWindow.mainWindow.IsRouter)
			{
				ComboBoxOutputDefinitions.ItemsSource = OutputDefinitionsTypesRouter;
				ComboBoxOutputDefinitions.SelectedItem = "Router";
			}
			else if (MainWindow.mainWindow.IsPlasma)
			{
				ComboBoxOutputDefinitions.ItemsSource = OutputDefinitionsTypesPlasma;
				ComboBoxOutputDefinitions.SelectedItem = "Plasma";
			}
			else if (MainWindow.mainWindow.IsLaser)
			{
				ComboBoxOutputDefinitions.ItemsSource = OutputDefinitionsTypesLaser;
				ComboBoxOutputDefinitions.SelectedItem = "Laser";
			}

			if (MainWindow.mainWindow.IsHickory)
			{
				TitleLabel.Content = "Hickory Integrated Outputs 1-32";
				HickoryExpandedIO.Visibility = Visibility.Visible;
				// On Hickory the stack panel spans two grid columns to make room for the expanded
				// I/O panel shown above.
				stackPanel.SetValue(Grid.ColumnSpanProperty, 2);
			}
			else if (MainWindow.mainWindow.IsAcornSix)
			{
				TitleLabel.Content = "Acorn Integrated Outputs 1-16";
			}
			else
			{
				TitleLabel.Content = "Acorn Integrated Outputs 1-8";
			}

			Load(data);
		}

		public void Load(Data data)
		{
			// DataContext points at the output definitions only, while Data keeps the whole object
			// for the list filters and Save.
			DataContext = data.OutputDefinitions;
			Data = data;

			// Setup Integrated Outputs
			SetupIntegratedContainer(GridIntegratedIO);

			// Always load Ether1616/ECAT1616 containers, they are hidden if needed
			if (MainWindow.mainWindow.IsHickory)
			{
				expansionboardLabel.Content = "ECAT1616 Expansions";

				// On Hickory the expanded container is set up, the integrated grid is narrowed to
				// one column and the expansion border is moved to column 3 beside it.
				SetupExpandedContainer(HickoryExpandedIO);
				GridIntegratedIO.SetValue(Grid.ColumnSpanProperty, 1); // All outputs left aligned
				BorderEther1616.SetValue(Grid.ColumnProperty, 3);
				BorderEther1616.SetValue(Grid.ColumnSpanProperty, 1);
				NoEther1616Control.Visibility = Visibility.Hidden;
				// The ECAT1616 placeholder stays visible until at least one such board is
				// attached, at which point the expansion panel replaces it.
				NoEcat1616Control.Visibility = Visibility.Visible;

				if (MainWindow.mainWindow.NumberOfECAT1616Attached > 0)
				{
					StackPanelEther1616.Visibility = Visibility.Visible;
					NoEcat1616Control.Visibility = Visibility.Hidden;
					SetupECAT1616s(StackPanelEther1616);
				}
			}

			if (MainWindow.mainWindow.IsAcornSix)
			{
				expansionboardLabel.Content = "PLCEXP1616 Expansions";
				NoEther1616Control.Visibility = Visibility.Collapsed;
				// Same pattern for Acorn Six with PLCEXP1616 boards; the Ether1616 placeholder is
				// collapsed rather than hidden so it takes no space.
				NoPLCEXP1616Control.Visibility = Visibility.Visible;

				if (MainWindow.mainWindow.NumberOfPLCEXP1616Attached > 0)
				{
					StackPanelEther1616.Visibility = Visibility.Visible;
					NoPLCEXP1616Control.Visibility = Visibility.Hidden;
					SetupPLCEXP1616s(StackPanelEther1616);
				}
			}

			// Setup Ether1616 containers if Ether1616's are used
			if (data.System.NumEther1616 != 0)
			{
				// A nonzero Ether1616 count adds its containers to the same stack panel used
				// above, whatever the controller type.
				NoEther1616Control.Visibility = Visibility.Collapsed;
				StackPanelEther1616.Visibility = Visibility.Visible;
				SetupEther1616s(StackPanelEther1616);
			}

			// The lists refresh first; LoadConfiguration then runs after all the setup calls, so
			// each container in ioDefinitionContainers at that point receives the stored outputs.
			RefreshDefinitionListboxes();
			LoadConfiguration(data.Plc.Configuration);

			// Align Ether1616 containers to left, if only support 1 or 2
			if (data.System.NumEther1616 < 3)
			{
				// Also applies when the count is 0, so ECAT1616 or PLCEXP1616 panels are left
				// aligned too.
				StackPanelEther1616.HorizontalAlignment = HorizontalAlignment.Left;
			}

		}

		public override void RefreshDefinitionListboxes()
		{
			// Each list is a fresh filtered copy of the available definitions. Only functions
			// whose exact runtime type is Output match, since a subclass would fail the GetType
			// comparison. Regular excludes custom and hidden functions.
			ListViewRegular.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && !x.Function.Hidden);
			// Safety keeps custom functions as long as they carry the safety flag.
			ListViewSafety.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && x.Function.Safety && !x.Function.Hidden);
			if (MainWindow.mainWindow.IsMill)
			{
				// A function shows under the machine tab when its machine list names this machine
				// type or All. If more than one machine flag were set, the later assignment would
				// replace this one.
				ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Mill) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
			}
			if (MainWindow.mainWindow.IsLathe)
			{
				ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Lathe) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
			}
			if (MainWindow.mainWindow.IsRouter)
			{
				ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Router) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
			}
			if (MainWindow.mainWindow.IsPlasma)
			{
				ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Plasma) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
			}
			if (MainWindow.mainWindow.IsLaser)
			{
				ListViewMachine.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && (x.Function.Machine.ToList().Contains(MachineType.Laser) || x.Function.Machine.ToList().Contains(MachineType.All)) && !x.Function.Hidden);
			}
			if (!MainWindow.mainWindow.IsPlasma && !MainWindow.mainWindow.IsLaser)
			{
				// Skipped on plasma and laser, where the ATC list view does not exist.
				ListViewATC.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && !x.Function.IsCustom && x.Function.IsATC);
			}
			ListViewCustom.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Output) && x.Function.IsCustom && !x.Function.Hidden);
		}

		public bool Save()
		{
			// Always returns true after storing the selection.
			UpdateSelectedDefinitions();
			return true;
		}

		protected override void LoadConfiguration(Plc.Configuration.Manager configuration)
		{
			foreach (Plc.Controls.IODefinitionContainer component in ioDefinitionContainers)
			{
				// ToList gives each container its own list, so changes a container makes to that
				// list do not reach configuration.Outputs.
				component.SetDefinitions(configuration.Outputs.ToList());
			}
		}

		protected override void UpdateSelectedDefinitions()
		{
			List<Plc.Definition> definitions = new List<Plc.Definition>();
			foreach (Plc.Controls.IODefinitionContainer component in ioDefinitionContainers)
			{
				// Definitions are joined in container order into one list for
				// UpdateSelectedOutputs.
				definitions.AddRange(component.GetDefinitions());
			}
			Data.Plc.Definitions.UpdateSelectedOutputs(definitions);
		}

		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			// Opens the link's address with the system's default handler; marking the event
			// handled stops the hyperlink from navigating the page itself.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		public void Refresh()
		{
			// Recomputes column widths of the tab control's list views each time the wizard
			// refreshes this page.
			UpdateListViewWidths(OutputDefinitionsTabControl);
		}

		private void SetUpListViews()
		{
			ListViewRegular = new ListView();
			ListViewRegular.DisplayMemberPath = "Function.DisplayName";
			ListViewRegular.FontSize = 16;
			// Each list view gets the same mouse and GiveFeedback handlers, which drive dragging a
			// definition out of the list.
			ListViewRegular.PreviewMouseDown += OnPreviewMouseDown;
			ListViewRegular.MouseMove += OnMouseMove;
			ListViewRegular.GiveFeedback += DoListGiveFeedback;
			ListViewRegular.MaxHeight = 750;

			ListViewSafety = new ListView();
			ListViewSafety.DisplayMemberPath = "Function.DisplayName";
			ListViewSafety.FontSize = 16;
			ListViewSafety.PreviewMouseDown += OnPreviewMouseDown;
			ListViewSafety.MouseMove += OnMouseMove;
			ListViewSafety.GiveFeedback += DoListGiveFeedback;
			ListViewSafety.MaxHeight = 750;

			ListViewMachine = new ListView();
			ListViewMachine.DisplayMemberPath = "Function.DisplayName";
			ListViewMachine.FontSize = 16;
			ListViewMachine.PreviewMouseDown += OnPreviewMouseDown;
			ListViewMachine.MouseMove += OnMouseMove;
			ListViewMachine.GiveFeedback += DoListGiveFeedback;
			ListViewMachine.MaxHeight = 750;

			ListViewCustom = new ListView();
			ListViewCustom.DisplayMemberPath = "Function.DisplayName";
			ListViewCustom.FontSize = 16;
			ListViewCustom.PreviewMouseDown += OnPreviewMouseDown;
			ListViewCustom.MouseMove += OnMouseMove;
			ListViewCustom.GiveFeedback += DoListGiveFeedback;
			ListViewCustom.MaxHeight = 750;

			// ATC, when created, is added before Custom so the tab order matches the category
			// arrays.
			ListViews = new List<ListView>() { ListViewRegular, ListViewSafety, ListViewMachine };

			if (!MainWindow.mainWindow.IsPlasma && !MainWindow.mainWindow.IsLaser)
			{
				ListViewATC = new ListView();
				ListViewATC.DisplayMemberPath = "Function.DisplayName";
				ListViewATC.FontSize = 16;
				ListViewATC.PreviewMouseDown += OnPreviewMouseDown;
				ListViewATC.MouseMove += OnMouseMove;
				ListViewATC.GiveFeedback += DoListGiveFeedback;
				ListViewATC.MaxHeight = 750;
				ListViews.Add(ListViewATC);
			}
			ListViews.Add(ListViewCustom);

			OutputDefinitionsTabControl.ItemsSource = ListViews;
		}

		private void AdvIOConfigClick(object o, RoutedEventArgs e)
		{
			// Leaves this page for the I/O presets page through the main navigator.
			MainWindow.NavigatorMain.Navigate(PageType.IOPresets);
			e.Handled = true;
		}

		private void IODefinitionPage_Loaded(object sender, RoutedEventArgs e)
		{
			//col width not updating without this
			UpdateListViewWidths(OutputDefinitionsTabControl);
		}
	}
}
