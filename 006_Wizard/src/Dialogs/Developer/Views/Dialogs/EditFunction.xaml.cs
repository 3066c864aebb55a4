/*
 * Dialog for editing one PlcFunction in place. The constructor stores the caller's instance, fills
 * the controls from it through Load unless the function is new, and shows the category label for
 * its runtime type. The user edits text boxes, check boxes, machine radio buttons and a list of
 * restricted-to numbers. Save parses the two integer fields first and then writes every control
 * back into that same instance before closing. The radio button handlers keep "All" exclusive of
 * the specific machine choices.
 */
using Wizard.Plc;
using Wizard.Utility.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;
using Limit = Wizard.Plc.Function.Limit;

namespace Wizard.Dialogs.Developer.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for EditFunction.xaml
    /// </summary>
    public partial class EditFunction : Window
    {
        /// <summary>
        /// Category labels keyed to PLC function types; used only in reverse, to find the label for
        /// a function's exact runtime type. The labels match the strings in
        /// FunctionEditor.PlcFunctionTypeFactory.
        /// </summary>
        Dictionary<string, Type> types = new Dictionary<string, Type>
            {
                {"Inputs: General Purpose" ,typeof(Input) },
                {"Inputs: Probing",typeof(Probe) },
                {"Inputs: Limits" ,typeof(Limit) },
                {"Inputs: Home Limits", typeof(HomeLimit) },                
                {"Inputs: Homes" ,typeof(Home) },
                {"Outputs: General Purpose" ,typeof(Output) },
            };
            

        /// <summary>
        /// The caller's own instance: Save writes back into it rather than into a copy, so the
        /// caller sees the changes once the dialog closes.
        /// </summary>
        PlcFunction originalFunction;

        public EditFunction(PlcFunction function, bool isNewFunction = false)
        {            
            InitializeComponent();
            originalFunction = function;         
            DataContext = function;
            TextBoxRestrictedTo.TextChanged += Number.ValidateTextBoxInputAsInteger;
            TextBoxMembit.TextChanged += Number.ValidateTextBoxInputAsInteger;
            TextBoxOrder.TextChanged += Number.ValidateTextBoxInputAsInteger;
            // Looks up the pair whose type equals the function's runtime type, so a Probe shows
            // "Inputs: Probing". If no type matches, FirstOrDefault returns a default pair with a
            // null Key and the label is left blank.
            TextBoxType.Content = types.FirstOrDefault(x => x.Value == function.GetType()).Key;

            // A new function skips Load, so the controls keep their XAML defaults until the user
            // fills them in.
            if (isNewFunction == false)
            {
                Load();
            }
        }

        private void Load()
        {
            TextBoxConfigLine.Text = originalFunction.ConfigLine;

            CheckBoxRequired.IsChecked = originalFunction.IsRequired;
            CheckBoxSaftey.IsChecked = originalFunction.Safety;
            CheckBoxHidden.IsChecked = originalFunction.Hidden;
            CheckBoxCustom.IsChecked = originalFunction.IsCustom;

            // Machine is a list, so every machine it contains gets its radio button checked.
            foreach (MachineType machine in originalFunction.Machine)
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

            TextBoxMembit.Text = originalFunction.MemBit.ToString();
            TextBoxName.Text = originalFunction.Name;
            TextBoxOrder.Text = originalFunction.Order.ToString();
            TextBoxTooltip.Text = originalFunction.Tooltip;

            // Cleared before filling so calling Load again does not duplicate entries.
            ListBoxRestricedTo.Items.Clear();

            foreach (var restricedTo in originalFunction.RestrictedTo)
            {
                ListBoxRestricedTo.Items.Add(restricedTo);
            }
        }


        /// <summary>
        /// Both integers are parsed before anything is written. If either text fails to parse (for
        /// example an Order of "12a"), the method returns silently, nothing is changed and the
        /// window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            int memBit, order;
            if (!int.TryParse(TextBoxMembit.Text, out memBit) || !int.TryParse(TextBoxOrder.Text, out order))
                return;

            originalFunction.ConfigLine = TextBoxConfigLine.Text;
            // IsChecked is bool?, so .Value requires each check box and radio button to be plainly
            // true or false; an indeterminate box would throw here.
            originalFunction.IsRequired = CheckBoxRequired.IsChecked.Value;
            originalFunction.Safety = CheckBoxSaftey.IsChecked.Value;
            originalFunction.Hidden = CheckBoxHidden.IsChecked.Value;
            originalFunction.IsCustom = CheckBoxCustom.IsChecked.Value;

            // The machine list is rebuilt from scratch out of the radio buttons, so it ends up
            // empty if none is checked.
            originalFunction.Machine.Clear();

            if (RadioButtonMill.IsChecked.Value)
                originalFunction.Machine.Add(MachineType.Mill);
            if (RadioButtonLathe.IsChecked.Value)
                originalFunction.Machine.Add(MachineType.Lathe);
            if (RadioButtonRouter.IsChecked.Value)
                originalFunction.Machine.Add(MachineType.Router);
            if (RadioButtonPlasma.IsChecked.Value)
                originalFunction.Machine.Add(MachineType.Plasma);
            if (RadioButtonAll.IsChecked.Value)
                originalFunction.Machine.Add(MachineType.All);

            // Mem Bit and Order were parsed before any field was written.
            originalFunction.MemBit = memBit;
            originalFunction.Name = TextBoxName.Text;
            originalFunction.Order = order;
            originalFunction.Tooltip = TextBoxTooltip.Text;

            // Replaced wholesale from the list box. The items are the boxed ints added by
            // ButtonAddRestrictedTo_Click or copied in by Load, which is why the (int) unboxing
            // cast holds.
            originalFunction.RestrictedTo.Clear();
            foreach (var restrictedTo in ListBoxRestricedTo.Items)
            {
                originalFunction.RestrictedTo.Add((int)restrictedTo);
            }

            // The window closes only after a successful write; an early return above leaves it
            // open.
            Close();
        }

        private void ButtonAddRestrictedTo_Click(object sender, RoutedEventArgs e)
        {
            // Empty text is ignored. Convert.ToInt32 throws on text that is not a whole number, so
            // this step depends on the box holding digits only.
            if (TextBoxRestrictedTo.Text != null && TextBoxRestrictedTo.Text != "")
            { 
                var value = Convert.ToInt32(TextBoxRestrictedTo.Text);

                // The accepted range is 1 to 80 inclusive: 0 or 81 shows an error and leaves the
                // text in place for correction.
                if (value < 1 || value > 80)
                {
                    MessageUtils.ShowErrorMessage(Messages.Valuenot180);
                    return;
                }

                // Contains compares the boxed ints by value, so adding 5 a second time is
                // rejected.
                if (ListBoxRestricedTo.Items.Contains(value))
                {
                    MessageUtils.ShowErrorMessage(Messages.ValueAdded);
                    return;
                }

                ListBoxRestricedTo.Items.Add(value);
                TextBoxRestrictedTo.Text = string.Empty;

            }
        }

        /// <summary>
        /// Does nothing when no entry is selected; otherwise it removes that entry and clears the
        /// input box.
        /// </summary>
        private void ButtonRemoveFromRestricted_Click(object sender, RoutedEventArgs e)
        {            
            if (ListBoxRestricedTo.SelectedItem != null)
            { 
                ListBoxRestricedTo.Items.Remove(ListBoxRestricedTo.SelectedItem);
                TextBoxRestrictedTo.Text = string.Empty;
            }
        }

        /// <summary>
        /// Checking "All" clears the four specific machines. The handlers below do the reverse,
        /// clearing "All" when a specific machine is checked, so the two kinds of choice never stay
        /// checked together.
        /// </summary>
        private void RadioButtonAll_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonMill.IsChecked = false;
            RadioButtonLathe.IsChecked = false;
            RadioButtonRouter.IsChecked = false;
            RadioButtonPlasma.IsChecked = false;
        }

        private void RadioButtonPlasma_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonAll.IsChecked = false;
        }

        private void RadioButtonRouter_Checked(object sender, RoutedEventArgs e)
        {            
            RadioButtonAll.IsChecked = false;
        }

        private void RadioButtonLathe_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonAll.IsChecked = false;
        }

        private void RadioButtonMill_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonAll.IsChecked = false;
        }
    }
}
