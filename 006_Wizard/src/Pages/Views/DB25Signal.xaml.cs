using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for DB25Signal.xaml
    /// </summary>
    public partial class DB25Signal : Page, IWizardPage
    {
        private Data data;
        private readonly string[] headerSelectionComboBoxItems = { "Screw Terminal", "DB25 Port" };
        /// <summary>
        /// Keyed by DB25 pin number and holding only the pins that can be mapped. The field is
        /// static, so each new page replaces the previous page's boxes.
        /// </summary>
        public static Dictionary<int, ComboBox> DB25PinBoxes;
        GridLength previousPinColumnWidth;
        GridLength previousSignalColumnWidth;

        public DB25Signal(Data data)
        {
            InitializeComponent();

            //Populate header combobox items from headerSelectionComboBoxItem array
            headerSelectionComboBox.ItemsSource = headerSelectionComboBoxItems;

            //Dictionary of all comboboxes for the DB25 pins
            DB25PinBoxes = new Dictionary<int, ComboBox>
            { 
                { 1, pin1MappingComboBox },
                { 2, pin2MappingComboBox },
                { 3, pin3MappingComboBox },
                { 4, pin4MappingComboBox },
                { 5, pin5MappingComboBox },
                { 6, pin6MappingComboBox },
                { 7, pin7MappingComboBox },
                { 8, pin8MappingComboBox },
                { 9, pin9MappingComboBox },
                { 14, pin14MappingComboBox },
                { 16, pin16MappingComboBox },
                { 17, pin17MappingComboBox }
            };

            Load(data);
        }

        /// <summary>
        /// Loads application data into GUI components
        /// </summary>
        /// <param name="data">application data</param>
        public void Load(Data data)
        {
            this.data = data;
            //Initialize pin mapping comboboxes
            InitializePinMappingComboBoxes();
            // The items must exist before SelectedIndex can be set, so this has to run after
            // InitializePinMappingComboBoxes.
            UpdatePinMappingComboBoxes();

            //Set selections for comboboxes
            headerSelectionComboBox.SelectedIndex = (int)data.DB25Signal.HeaderSelection;
            // Set the checkbox before DetermineHeaderType runs below, because it reads IsChecked
            // to decide whether the mapping columns are shown.
            pinMapEnableComboBox.IsChecked = data.DB25Signal.AcornDB25Table.mapEnable == 1;

            //Record the widths for the two collapsable columns
            // The two columns are always collapsed together. When an earlier Load left them at width
            // 0, the widths recorded then are kept.
            if (GridPinMapping.ColumnDefinitions[Grid.GetColumn(signalNameLabel)].Width.Value != 0)
            {
                previousSignalColumnWidth = GridPinMapping.ColumnDefinitions[Grid.GetColumn(signalNameLabel)].Width;
                // Record both widths before DetermineHeaderType can collapse the columns. The widths
                // read afterwards would be the collapsed ones and could not restore the layout.
                previousPinColumnWidth = GridPinMapping.ColumnDefinitions[Grid.GetColumn(db25PinConfigLabel)].Width;
            }

            // Runs last, after the checkbox and widths are set. For a screw terminal it overrides
            // the loaded mapEnable with 0.
            DetermineHeaderType(data.DB25Signal.HeaderSelection);
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Save GUI data to application
        /// </summary>
        /// <returns>false if unable to save, true if able to save data</returns>
        public bool Save()
        {
            // Every handler writes into data as soon as a value changes, so there is nothing left
            // to save here.
            return true;
        }

        /// <summary>
        /// Clears each pin mapping combobox and initializes it with an empty selection and the output map names
        /// </summary>
        private void InitializePinMappingComboBoxes()
        {
            //Clear each combobox and add "None" as an empty selection
            foreach (var box in DB25PinBoxes)
            {
                // Clearing first stops items from piling up when Load is called more than once.
                box.Value.Items.Clear();
                box.Value.Items.Add(new ComboBoxItem { Content = "None" });

                //Add data to comboboxes
                foreach (DB25Pin pinMap in data.DB25Signal.AcornDB25Table.outMap)
                {
                    // The item order here defines the index arithmetic used in
                    // UpdatePinMappingComboBoxes and Db25ComboBox_DropDownClosed.
                    box.Value.Items.Add(new ComboBoxItem { Content = pinMap.Name });
                }
            }
        }

        /// <summary>
        /// Event runs when a combo boxes drop down closes and the selection is changed
        /// </summary>
        /// <param name="sender">The combo box</param>
        /// <param name="e">An event</param>
        private void Db25ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            //Record combobox state
            var selectedBox = (ComboBox)sender;
            int selectedIndex = selectedBox.SelectedIndex;
            // 0 stays when the sender is not in DB25PinBoxes, since no pin 0 key exists. The table
            // is then left untouched.
            int pinNum = 0;

            //Match the sending combobox to a key in the combobox pin number
            foreach (var box in DB25PinBoxes)
            {
                if (box.Value == (ComboBox)sender)
                {
                    pinNum = box.Key;
                }
            }

            //If the combobox is a valid pin number, set the pin map, else clear the pin map
            if (pinNum != 0)
            {
                if (selectedIndex > 0)
                {
                    // Shift back by one to skip the "None" item. Item 3 stores outMap index 2.
                    data.DB25Signal.AcornDB25Table.SetPinMap(pinNum, selectedIndex - 1);
                }
                else
                {
                    data.DB25Signal.AcornDB25Table.ClearPin(pinNum);
                }
            }
        }

        /// <summary>
        /// Update pin mapping comboboxes with existing pin mapping values
        /// </summary>
        private void UpdatePinMappingComboBoxes()
        {
            //iterate through each pin mapping and selected the pin name corressponding to the changed param value
            foreach (var box in DB25PinBoxes)
            {
                bool found = false;
                foreach (DB25Pin pinMap in data.DB25Signal.AcornDB25Table.outMap)
                {
                    if (pinMap.PinNumber == box.Key)
                    {
                        // Item 0 of each box is "None" and outMap names follow in order, so the
                        // parameter number minus 800 is the item index. For example, ParamNumber
                        // 803 selects item 3, the third outMap name. If several outMap entries
                        // name the same pin, the last one wins.
                        box.Value.SelectedIndex = pinMap.ParamNumber - 800;
                        found = true;
                    }
                }

                //if no pin map is found for this pin, set to selected index to None
                if (!found)
                {
                    box.Value.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Toggle header type on the DB25 wizard page
        /// </summary>
        /// <param name="header">Type of header</param>
        public void SetHeaderType(Header header)
        {
            //Change the display to the specified header
            DetermineHeaderType(header);
            //Change the combo box selection to the same header
            headerSelectionComboBox.SelectedIndex = (int)header;
        }

        /// <summary>
        /// Determines the type of header to display and updates the diagram and combobox accordingly
        /// </summary>
        /// <param name="selection">The currently selected header</param>
        private void DetermineHeaderType(Header selection)
        {
            //If the selection is a Header
            if (selection == Header.ScrewTerminal)
            {
                headerImage.Visibility = Visibility.Visible;
                dbDiagram25Grid.Visibility = Visibility.Collapsed;

                //Collapse Pin mapping UI
                pinMapEnableComboBox.IsEnabled = false;
                pinMapEnableComboBox.IsChecked = false;

                //Set pin mapping enable to 0 in .xml
                data.DB25Signal.AcornDB25Table.mapEnable = 0;

                GeneralUtils.CollapseGridColumn(GridPinMapping, signalNameLabel);
                GeneralUtils.CollapseGridColumn(GridPinMapping, db25PinConfigLabel);
            }
            else
            {
                //Switch the image to the DB25 image
                headerImage.Visibility = Visibility.Collapsed;
                dbDiagram25Grid.Visibility = Visibility.Visible;

                //Show the pin mapping UI
                pinMapEnableComboBox.IsEnabled = true;

                //Un-collapse the column for the drop down UIs (if it needs to be expanded)
                if (pinMapEnableComboBox.IsChecked.Value)
                {
                    GeneralUtils.UnCollapseGridColumn(GridPinMapping, signalNameLabel, previousSignalColumnWidth);
                    GeneralUtils.UnCollapseGridColumn(GridPinMapping, db25PinConfigLabel, previousPinColumnWidth);
                }
                else
                {
                    GeneralUtils.CollapseGridColumn(GridPinMapping, signalNameLabel);
                    GeneralUtils.CollapseGridColumn(GridPinMapping, db25PinConfigLabel);
                }
            }
            //Set the header
            data.DB25Signal.HeaderSelection = selection;
        }

        /// <summary>
        /// Event called when combo box drops down and a new header selection is made
        /// </summary>
        /// <param name="sender">The header selection combobox</param>
        /// <param name="e">An event</param>
        private void HeaderSelectionComboBox_DropDownClosed(object sender, EventArgs e)
        {
            //Determine the type of header and update the UI 
            DetermineHeaderType((Header)(sender as ComboBox).SelectedIndex);
        }

        /// <summary>
        /// Event when the DB25 enable checkbox is clicked
        /// </summary>
        /// <param name="sender">DB25 enable checkbox</param>
        /// <param name="e">A Routed event</param>
        private void pinMapEnableComboBox_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value)
            {
                GeneralUtils.UnCollapseGridColumn(GridPinMapping, signalNameLabel, previousSignalColumnWidth);
                GeneralUtils.UnCollapseGridColumn(GridPinMapping, db25PinConfigLabel, previousPinColumnWidth);
            }
            else
            {
                // The click has already cleared the box. The mapping is only dropped if the user
                // confirms.
                MessageBoxResult result = MessageUtils.ShowWarningMessage(Messages.PinoutChangeWarning, MessageBoxButton.YesNo);


                if (result == MessageBoxResult.Yes)
                {
                    ((CheckBox)sender).IsChecked = false;

                    // Restoring the default map and refreshing the boxes keeps the hidden
                    // dropdowns in step with the table.
                    data.DB25Signal.AcornDB25Table.SetOutMap(DB25Map.DefaultMap);
                    UpdatePinMappingComboBoxes();

                    GeneralUtils.CollapseGridColumn(GridPinMapping, signalNameLabel);
                    GeneralUtils.CollapseGridColumn(GridPinMapping, db25PinConfigLabel);

                    //write the pin mapping enable back to the .xml
                    data.DB25Signal.AcornDB25Table.mapEnable = Convert.ToInt32(((CheckBox)sender).IsChecked);

                    // Returning here skips the shared write below, which was already done with the
                    // cleared state.
                    return;
                }
                else
                {
                    ((CheckBox)sender).IsChecked = true;
                }
            }
            // Reached when the box is checked, or when the user declines to turn mapping off. It
            // stores 1 in both cases.
            data.DB25Signal.AcornDB25Table.mapEnable = Convert.ToInt32(((CheckBox)sender).IsChecked);
        }
    }
}
