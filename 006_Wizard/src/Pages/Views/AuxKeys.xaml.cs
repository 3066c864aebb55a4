/*
 * Shows sixteen auxiliary key settings of the shared wizard Data as sixteen combo boxes, and
 * writes the choices back. The constructor fills every box from the single Vcp.MFuncComboBoxItems
 * list and only then calls Load, because Load selects items by matching against that list. Load
 * turns each stored number into an item name by dropping its last two digits and wrapping the rest
 * as "mfunc" + digits + ".mac". Save reverses this by stripping that prefix and suffix and
 * appending "11". Zero means no assignment: Load shows it as the first list entry, and Save writes
 * zero when the selected text is "None". Load keeps the Data reference it receives, so Save writes
 * into that same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AuxKeys.xaml
    /// </summary>
    public partial class AuxKeys : Page, IWizardPage
    {
        // Local reference to the wizard data
        private Data data;

        // Constructor
        public AuxKeys(Data data)
        {
            // Initialize the page xaml
            InitializeComponent();

            // Loads the combox items
            LoadComboxes();

            // Load the data into those controlls
            Load(data);
        }

        // Load the data into the ui to controll
        public void Load(Data data)
        {
            // Pass the data to local use
            this.data = data;

            // Each combobox stores a value like mfunc0.mac in the combox, that value is stored as a "m code" 
            // so the data needs to be converted to that name -> value pair list to be placed into the UI.

            if (data.AuxKeys.Aux1 == 0)
            {
                // A stored zero marks an unassigned key, so the box is set to the first entry of
                // the shared list rather than to a built name.
                ComboxKey1.SelectedIndex = 0;
            }
            else
            {
                // The number is turned into text so its digits can be cut; for Aux1 = 511 the text
                // is "511".
                string CodeValue = data.AuxKeys.Aux1.ToString();
                // Drops the last two characters, so "511" becomes "5"; a stored 11 leaves an empty
                // string and gives "mfunc.mac". Remove is given Length - 2, so the text must have
                // at least two characters.
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                // Rebuilds the list entry name, "5" becoming "mfunc5.mac"; it has to equal an
                // entry of the shared list for the selection to take.
                CodeValue = "mfunc" + CodeValue + ".mac";
                // Setting SelectedItem to a value that is not among the items leaves the box with
                // no selection, so SelectedItem reads back null.
                ComboxKey1.SelectedItem = CodeValue;
                // Falls back to the first entry when the built name is not in the list, e.g. a
                // stored 911 with no "mfunc9.mac" item. This also means Save never finds a null
                // selection after Load, as long as the list is not empty.
                if (ComboxKey1.SelectedItem == null) ComboxKey1.SelectedIndex = 0;
            }

            // Aux2 to Aux16 repeat the Aux1 steps, each with its own value and box. A change to
            // the conversion must be made in all sixteen blocks and kept in step with the reverse
            // steps in Save.
            if (data.AuxKeys.Aux2 == 0)
            {
                ComboxKey2.SelectedIndex = 0;
            }
            else
            {
                // A multi-digit item works the same way: a stored 1211 becomes "12" and selects
                // "mfunc12.mac".
                string CodeValue = data.AuxKeys.Aux2.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey2.SelectedItem = CodeValue;
                if (ComboxKey2.SelectedItem == null) ComboxKey2.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux3 == 0)
            {
                ComboxKey3.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux3.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey3.SelectedItem = CodeValue;
                if (ComboxKey3.SelectedItem == null) ComboxKey3.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux4 == 0)
            {
                ComboxKey4.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux4.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey4.SelectedItem = CodeValue;
                if (ComboxKey4.SelectedItem == null) ComboxKey4.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux5 == 0)
            {
                ComboxKey5.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux5.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey5.SelectedItem = CodeValue;
                if (ComboxKey5.SelectedItem == null) ComboxKey5.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux6 == 0)
            {
                ComboxKey6.SelectedIndex = 0;
            }
            else
            {
                // Each block sets only its own box, so a value that fails to match leaves only
                // this key on the first entry.
                string CodeValue = data.AuxKeys.Aux6.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey6.SelectedItem = CodeValue;
                if (ComboxKey6.SelectedItem == null) ComboxKey6.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux7 == 0)
            {
                ComboxKey7.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux7.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey7.SelectedItem = CodeValue;
                if (ComboxKey7.SelectedItem == null) ComboxKey7.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux8 == 0)
            {
                ComboxKey8.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux8.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey8.SelectedItem = CodeValue;
                if (ComboxKey8.SelectedItem == null) ComboxKey8.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux9 == 0)
            {
                ComboxKey9.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux9.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey9.SelectedItem = CodeValue;
                if (ComboxKey9.SelectedItem == null) ComboxKey9.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux10 == 0)
            {
                ComboxKey10.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux10.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey10.SelectedItem = CodeValue;
                if (ComboxKey10.SelectedItem == null) ComboxKey10.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux11 == 0)
            {
                ComboxKey11.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux11.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey11.SelectedItem = CodeValue;
                if (ComboxKey11.SelectedItem == null) ComboxKey11.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux12 == 0)
            {
                ComboxKey12.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux12.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey12.SelectedItem = CodeValue;
                if (ComboxKey12.SelectedItem == null) ComboxKey12.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux13 == 0)
            {
                ComboxKey13.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux13.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey13.SelectedItem = CodeValue;
                if (ComboxKey13.SelectedItem == null) ComboxKey13.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux14 == 0)
            {
                ComboxKey14.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux14.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey14.SelectedItem = CodeValue;
                if (ComboxKey14.SelectedItem == null) ComboxKey14.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux15 == 0)
            {
                ComboxKey15.SelectedIndex = 0;
            }
            else
            {
                string CodeValue = data.AuxKeys.Aux15.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey15.SelectedItem = CodeValue;
                if (ComboxKey15.SelectedItem == null) ComboxKey15.SelectedIndex = 0;
            }

            if (data.AuxKeys.Aux16 == 0)
            {
                ComboxKey16.SelectedIndex = 0;
            }
            else
            {
                // Last of the sixteen blocks; once it runs, every box holds a selection.
                string CodeValue = data.AuxKeys.Aux16.ToString();
                CodeValue = CodeValue.Remove(CodeValue.Length - 2);
                CodeValue = "mfunc" + CodeValue + ".mac";
                ComboxKey16.SelectedItem = CodeValue;
                if (ComboxKey16.SelectedItem == null) ComboxKey16.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Has no body, so calling it leaves the boxes as they are; they change only through Load
        /// and user selection.
        /// </summary>
        public void Refresh()
        {
        }

        // Save the ui framework controll data into the local data.
        public bool Save()
        {
            // Each combobox stores a value like mfunc0.mac in the combox, that value is stored as a "m code" so the code 
            // gets the "selected item" and converts it into a number value storable by the wizard sw.

            if (ComboxKey1.SelectedItem.ToString() == "None")
            {
                // The match on "None" is exact. Zero written here is the value Load maps back to
                // the first list entry.
                data.AuxKeys.Aux1 = 0;
            }
            else
            {
                // Reaching this point needs a non-null selection, which Load guarantees; a null
                // SelectedItem would throw NullReferenceException at the "None" check above.
                string Value = ComboxKey1.SelectedItem.ToString();
                // Replace removes every occurrence, not only a leading one, so "mfunc5.mac"
                // becomes "5.mac" here.
                Value = Value.Replace("mfunc", "");
                // Leaves only the digits, "5.mac" becoming "5".
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux1 = Convert.ToDouble(Value + "11");
            }

            if (ComboxKey2.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux2 = 0;
            }
            else
            {
                string Value = ComboxKey2.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                // The value round-trips with Load: "mfunc12.mac" gives "1211", and Load drops
                // exactly the appended "11" to get "mfunc12.mac" back. Convert.ToInt32 throws
                // OverflowException once the digits plus "11" exceed Int32.MaxValue, e.g. any
                // nine-digit item number.
                data.AuxKeys.Aux2 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey3.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux3 = 0;
            }
            else
            {
                string Value = ComboxKey3.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux3 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey4.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux4 = 0;
            }
            else
            {
                string Value = ComboxKey4.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux4 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey5.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux5 = 0;
            }
            else
            {
                string Value = ComboxKey5.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux5 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey6.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux6 = 0;
            }
            else
            {
                string Value = ComboxKey6.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux6 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey7.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux7 = 0;
            }
            else
            {
                string Value = ComboxKey7.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux7 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey8.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux8 = 0;
            }
            else
            {
                string Value = ComboxKey8.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux8 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey9.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux9 = 0;
            }
            else
            {
                string Value = ComboxKey9.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux9 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey10.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux10 = 0;
            }
            else
            {
                string Value = ComboxKey10.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                // Keys are written one after another into data, so an exception at this key leaves
                // Aux1 to Aux9 already updated and Aux10 to Aux16 unchanged.
                data.AuxKeys.Aux10 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey11.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux11 = 0;
            }
            else
            {
                string Value = ComboxKey11.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux11 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey12.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux12 = 0;
            }
            else
            {
                string Value = ComboxKey12.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux12 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey13.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux13 = 0;
            }
            else
            {
                string Value = ComboxKey13.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux13 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey14.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux14 = 0;
            }
            else
            {
                string Value = ComboxKey14.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux14 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey15.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux15 = 0;
            }
            else
            {
                string Value = ComboxKey15.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                data.AuxKeys.Aux15 = Convert.ToInt32(Value + "11");
            }

            if (ComboxKey16.SelectedItem.ToString() == "None")
            {
                data.AuxKeys.Aux16 = 0;
            }
            else
            {
                string Value = ComboxKey16.SelectedItem.ToString();
                Value = Value.Replace("mfunc", "");
                Value = Value.Replace(".mac", "");
                // Last key; the same strip, append and convert steps as the blocks above, and the
                // same FormatException and OverflowException cases apply.
                data.AuxKeys.Aux16 = Convert.ToInt32(Value + "11");
            }

            // The only return path, so the result is true whenever Save finishes; conversion
            // failures surface as exceptions rather than as false.
            return true;
        }

        /// <summary>
        /// Must run before Load, since Load selects by matching against these items and by index 0.
        /// All sixteen boxes get the same list object, so every key offers the same choices, and
        /// the names Load builds are checked against that one list.
        /// </summary>
        public void LoadComboxes()
        {
            ComboxKey1.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey2.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey3.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey4.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey5.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey6.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey7.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey8.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey9.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey10.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey11.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey12.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey13.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey14.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey15.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
            ComboxKey16.ItemsSource = Wizard.Vcp.Vcp.MFuncComboBoxItems;
        }

        //Handle the url navigate request for the hyperlinks
        private void Textbox_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            //Start the process that opens the url in the default browser
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks the request as handled after the browser process is started, so it is not also
            // passed on to the page's navigation host.
            e.Handled = true;
        }
    }
}
