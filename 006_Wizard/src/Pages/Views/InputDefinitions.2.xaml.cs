/*
 * Builds the input-definition page of the wizard: it fills a preset combo box, filters the
 * available PLC definitions into one list per category, and passes the configured inputs to the
 * I/O definition containers. The constructor picks the preset that matches the machine type and
 * then calls Load. Load binds the page to the data, builds the integrated and Ether1616
 * containers, refreshes the lists and loads the current configuration into the containers. Save
 * gathers the definitions from every container, writes them back as the selected inputs, and then
 * copies each axis's homing direction onto the homing inputs.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Wizard.Plc;
using Wizard.Plc.Configuration;
using Wizard.Plc.Controls;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
  public partial class InputDefinitions : IODefinitionPage, IWizardPage

  {
    /// <summary>
    /// Set only in the constructor; AssignAxisHomingDirections reads the axes from this field,
    /// while the other methods go through the Data property that Load sets.
    /// </summary>
    private Data data;

    /// <summary>
    /// Preset names shown in the combo box; the constructor selects an entry by its text, so
    /// "Mill", "Lathe", "Router" and "Plasma" must stay spelled exactly as used there.
    /// </summary>
    private readonly string[] InputDefinitionsTypes =
           { "All" , "Limit" , "Home" , "HomeLimit" , "Probe" , "Safety" , "Mill" , "Lathe" , "Router" , "Plasma" , "Custom" };

    public InputDefinitions(Data data)
    {
      InitializeComponent();
      this.data = data;
      ComboBoxInputDefinitions.ItemsSource = InputDefinitionsTypes;
      controlVersion = IODefinitionContainer.Version.Input;

      // The first machine flag that is set decides the preset; if none is set, no preset is
      // selected here.
      if (MainWindow.mainWindow.IsMill)
        ComboBoxInputDefinitions.SelectedItem = "Mill";
      else if (MainWindow.mainWindow.IsLathe)
        ComboBoxInputDefinitions.SelectedItem = "Lathe";
      else if (MainWindow.mainWindow.IsRouter)
        ComboBoxInputDefinitions.SelectedItem = "Router";
      else if (MainWindow.mainWindow.IsPlasma)
        ComboBoxInputDefinitions.SelectedItem = "Plasma";

      Load(this.data);
    }

    public void Load(Data data)
    {
      // Bindings resolve against the input-definition settings, while the Data property gives the
      // filtering and container code the whole data object.
      DataContext = data.InputDefinitions;
      Data = data;

      // Containers are set up before LoadConfiguration runs, so they exist when the configured
      // inputs are handed out.
      SetupIntegratedContainer(GridIntegratedIO);
      RefreshDefinitionListboxes();

      // With no Ether1616 units the placeholder and panel keep their laid-out visibility and no
      // Ether1616 containers are built.
      if (data.System.NumEther1616 != 0)
      {
        NoEther1616Control.Visibility = Visibility.Collapsed;
        StackPanelEther1616.Visibility = Visibility.Visible;
        SetupEther1616s(StackPanelEther1616);
      }

      LoadConfiguration(data.Plc.Configuration);

      // Fewer than three units, including none, are left-aligned; three or more keep the alignment
      // from the layout.
      if (data.System.NumEther1616 < 3)
        StackPanelEther1616.HorizontalAlignment = HorizontalAlignment.Left;
    }

    /// <summary>
    /// Each list is a fresh filtered copy of Data.Plc.Definitions.Available, and hidden definitions
    /// are dropped from every list. The type tests compare exact runtime types, so a subclass of
    /// Probe, Home, HomeLimit, Limit or Input does not match.
    /// </summary>
    public override void RefreshDefinitionListboxes()
    {
      // General list: all five input function types, without custom definitions.
      ListViewRegular.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                               .FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                              x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                              x.Function.GetType() == typeof(Input))                                          &&
                                                                              !x.Function.IsCustom                                                            &&
                                                                              !x.Function.Hidden);

      ListViewLimits.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                              .FindAll(x => x.Function.GetType() == typeof(Limit) && !x.Function.IsCustom && !x.Function.Hidden);

      ListViewHomeLimits.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                                  .FindAll(x => x.Function.GetType() == typeof(HomeLimit) && !x.Function.IsCustom && !x.Function.Hidden);

      ListViewHomes.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => x.Function.GetType() == typeof(Home) && !x.Function.IsCustom && !x.Function.Hidden);

      ListViewProbe.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                             .FindAll(x => x.Function.GetType() == typeof(Probe) && !x.Function.IsCustom && !x.Function.Hidden);

      // The safety list tests the Safety flag instead of IsCustom, so custom definitions flagged
      // as safety appear here too.
      ListViewSafety.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                               .FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                              x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                              x.Function.GetType() == typeof(Input))                                          &&
                                                                              x.Function.Safety                                                               &&
                                                                              !x.Function.Hidden);

      // Machine lists keep definitions tagged with that machine or with MachineType.All; for
      // example, a Limit tagged only Lathe shows in the lathe list but not in the mill, router or
      // plasma lists.
      ListViewMill.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                           .FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                          x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                          x.Function.GetType() == typeof(Input))                                          &&
                                                                          !x.Function.IsCustom                                                            &&
                                                                          (x.Function.Machine.ToList().Contains(MachineType.Mill) || x.Function.Machine.ToList().Contains(MachineType.All)) &&
                                                                          !x.Function.Hidden);

      ListViewLathe.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                            .FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                           x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                           x.Function.GetType() == typeof(Input))                                          &&
                                                                           !x.Function.IsCustom                                                            &&
                                                                           (x.Function.Machine.ToList().Contains(MachineType.Lathe) || x.Function.Machine.ToList().Contains(MachineType.All)) &&
                                                                           !x.Function.Hidden);

      ListViewRouter.ItemsSource = Data.Plc.Definitions.Available.ToList().FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                                         x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                                         x.Function.GetType() == typeof(Input))                                          &&
                                                                                         !x.Function.IsCustom                                                            &&
                                                                                         (x.Function.Machine.ToList().Contains(MachineType.Router) || x.Function.Machine.ToList().Contains(MachineType.All)) &&
                                                                                         !x.Function.Hidden);

      ListViewPlasma.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                             .FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                            x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                            x.Function.GetType() == typeof(Input))                                          &&
                                                                            !x.Function.IsCustom                                                            &&
                                                                            (x.Function.Machine.ToList().Contains(MachineType.Plasma) || x.Function.Machine.ToList().Contains(MachineType.All)) &&
                                                                            !x.Function.Hidden);

      // The custom list is the reverse of the general list: only definitions marked IsCustom.
      ListViewCustom.ItemsSource = Data.Plc.Definitions.Available.ToList()
                                                              .FindAll(x => (x.Function.GetType() == typeof(Probe) || x.Function.GetType() == typeof(Home) ||
                                                                             x.Function.GetType() == typeof(HomeLimit) || x.Function.GetType() == typeof(Limit) ||
                                                                             x.Function.GetType() == typeof(Input))                                          &&
                                                                             x.Function.IsCustom                                                             &&
                                                                             !x.Function.Hidden);
    }

    /// <summary>
    /// Writes the container selection first and then sets homing directions on the configured
    /// inputs; it always reports success.
    /// </summary>
    public bool Save()
    {
      UpdateSelectedDefinitions();
      AssignAxisHomingDirections();
      return true;
    }

    /// <summary>
    /// Every container receives its own copy of the full configured input list, not a per-container
    /// subset.
    /// </summary>
    protected override void LoadConfiguration(Manager configuration)
    {
      foreach (IODefinitionContainer container in ioDefinitionContainers)
        container.SetDefinitions(configuration.Inputs.ToList());
    }

    /// <summary>
    /// Definitions are concatenated in container order, and nothing here removes duplicates across
    /// containers.
    /// </summary>
    protected override void UpdateSelectedDefinitions()
    {
      var selectedDefinitions = new List<Definition>();

      // get the definitions from the containers
      foreach (IODefinitionContainer container in ioDefinitionContainers)
        selectedDefinitions.AddRange(container.GetDefinitions());

      Data.Plc.Definitions.UpdateSelectedInputs(selectedDefinitions);
    }

    /// <summary>
    /// Home and HomeLimit inputs are treated as a Boundary and take the homing direction of their
    /// axis.
    /// </summary>
    private void AssignAxisHomingDirections()
    {
      var homeingInputs = Data.Plc.Configuration.Inputs.Where(x => x.Function is Home || x.Function is HomeLimit);

      foreach (Definition input in homeingInputs)
      {
        var boundary = input.Function as Boundary;
        // Axis numbers are 1-based and 0 means no axis: Axis 2 reads data.Axes[1], while Axis 0
        // leaves the direction unchanged.
        if (boundary.Axis > 0)
          boundary.Direction = data.Axes[boundary.Axis - 1].HomingDirection;
      }
    }
  }
}
