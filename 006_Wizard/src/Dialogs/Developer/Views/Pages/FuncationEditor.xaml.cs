/*
 * Developer page listing PLC function definitions grouped by category. The combo box picks a
 * category key, the list box shows that key's definitions, and the buttons add, edit or remove
 * definitions through the Models.FunctionEditor context. After each context call the page re-reads
 * context.FunctionTypes, and the DefinitionListCollection setter rebinds the combo box keys and
 * the list box for the remembered key. Selecting a definition mirrors its machine types onto the
 * radio buttons.
 */
using Wizard.Dialogs.Developer.Interfaces;
using Wizard.Plc;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;
using System;

namespace Wizard.Dialogs.Developer.Views.Pages
{
    /// <summary>
    /// Interaction logic for FuncationEditor.xaml
    /// </summary>
    public partial class FunctionEditor : Page, IDeveloperPage
    {
        /// <summary>
        /// View model shared with the XAML through DataContext; every add, edit and remove goes
        /// through it.
        /// </summary>
        Wizard.Dialogs.Developer.Models.FunctionEditor context;
        public Dictionary<string, ObservableCollection<Definition>> DefinitionListCollection
        {
            get => definitionListCollection;
            // The setter reads value.Keys, so assigning null would throw. It also rebinds both the
            // combo box and the list box, so one assignment refreshes the whole view.
            set
            {
                definitionListCollection = value;
                // ButtonNew casts the selected key to string and passes it to
                // PlcFunctionTypeFactory, so the keys must be the factory's labels for a new
                // definition to be created.
                ComboBoxOutputDefinitions.ItemsSource = definitionListCollection.Keys;
                RefreshDefinitionListboxes();
            }
        }

        private Dictionary<string, ObservableCollection<Definition>> definitionListCollection;
        /// <summary>
        /// Set only when the drop-down closes with a selection; while it is null,
        /// RefreshDefinitionListboxes leaves the list box alone.
        /// </summary>
        string selectedKey;

        public FunctionEditor()
        {
            InitializeComponent();
            
            context = new Wizard.Dialogs.Developer.Models.FunctionEditor();
            DataContext = context;
            // Runs after DataContext is set, so the combo box is filled with the context's
            // categories as soon as the page is built.
            RefreshDefinitionCollection();
        }

        private void ButtonEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            context.EditDefintion();
            RefreshDefinitionCollection();
            // Selects the definition the context reports as selected after the refresh, so the
            // list shows the entry that was just edited.
            ListBoxFunctions.SelectedItem = context.SelectedDefinition;
        }

        private void ButtonNew_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With nothing chosen in the combo box there is no type to create.
            if (ComboBoxOutputDefinitions.SelectedItem == null)
            {
                return;
            }
            // For example, choosing "Inputs: Homes" creates an empty Home, which the context then
            // adds.
            PlcFunction type = PlcFunctionTypeFactory((string)ComboBoxOutputDefinitions.SelectedItem);

            context.AddNewDefinition(type);
            RefreshDefinitionCollection();         
        }
        /// <summary>
        /// Uses the same six labels as the types dictionary in EditFunction; any other string
        /// throws NotImplementedException with the PLCnotImplemented message.
        /// </summary>
        private PlcFunction PlcFunctionTypeFactory(string value)
        {
            switch (value)
            {
                case "Inputs: General Purpose":
                    return new Input();
                case "Inputs: Probing":
                    return new Probe();
                case "Inputs: Limits":
                    return new Limit();
                case "Inputs: Home Limits":
                    return new HomeLimit();
                case "Inputs: Homes":
                    return new Home();
                case "Outputs: General Purpose":
                    return new Output();
                default:
                    throw new System.NotImplementedException(Messages.PLCnotImplemented);
            }
        }

        private void ButtonRemove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            context.RemoveDefinition();
            RefreshDefinitionCollection();
        }

        private void ListBoxFunctions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // All five radio buttons are cleared first, so machines from the previous selection do
            // not linger, and an empty selection leaves them all unchecked.
            RadioButtonMill.IsChecked = false;
            RadioButtonLathe.IsChecked = false;
            RadioButtonRouter.IsChecked = false;
            RadioButtonPlasma.IsChecked = false;
            RadioButtonAll.IsChecked = false;

            if (ListBoxFunctions.SelectedItem != null)
            {
                // A definition whose Function is null shows no machine.
                PlcFunction function = (ListBoxFunctions.SelectedItem as Definition).Function;

                if (function != null)
                {
                    foreach (MachineType machine in function.Machine)
                    {
                        switch (machine)
                        {
                            case MachineType.Mill:
                                RadioButtonMill.IsChecked = true;
                                break;
                            case MachineType.Lathe:
                                RadioButtonLathe.IsChecked = true;
                                break;
                            case MachineType.Router:
                                RadioButtonRouter.IsChecked = true;
                                break;
                            case MachineType.Plasma:
                                RadioButtonPlasma.IsChecked = true;
                                break;
                            case MachineType.All:
                                RadioButtonAll.IsChecked = true;
                                break;
                        }
                    }
                }
            }
            
        }

        private void RefreshDefinitionCollection()
        {
            DefinitionListCollection = context.FunctionTypes;
        }

        public virtual void RefreshDefinitionListboxes()
        {
            // If no key is chosen yet, or the key is missing from the newly loaded dictionary, the
            // list box keeps its previous ItemsSource.
            if (selectedKey != null)
            { 
                if (DefinitionListCollection.ContainsKey(selectedKey))
                {
                    ListBoxFunctions.ItemsSource = DefinitionListCollection[selectedKey];
                }
            }
        }

        private void ComboBoxOutputDefinitions_DropDownClosed(object sender, System.EventArgs e)
        {
            
            // The key is read when the drop-down closes rather than on every selection change;
            // ToString turns the selected key back into the dictionary key.
            object item = (sender as ComboBox).SelectedItem;
            if (item != null)
            {
                selectedKey = item.ToString();
                RefreshDefinitionListboxes();
            }
            
        }
    }
}
