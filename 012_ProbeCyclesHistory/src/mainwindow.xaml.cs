/*
 * Shows a probe-cycle history in a data grid and builds a copyable text value from the selected
 * row. The constructor loads the XML history, creating an empty one if the file is absent, and
 * binds the grid straight to the loaded list. Window_Closing writes that list back, so edits and
 * deletions made in the grid are saved. Selecting a row enables and presets the checkboxes that
 * suit its cycle type, then builds the label. Ticking a box rebuilds the label, and the button
 * copies the label to the clipboard. Window-level key previews handle Ctrl+Q and confirm row
 * deletion.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace ProbeCyclesHistory
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A relative path, so the history file is read and written in the process's current
        /// working directory.
        /// </summary>
        private readonly string probe_cycles_history_file_path = "probe_cycles_history.xml";

        /// <summary>
        /// The state shared by load, grid and save: the grid's ItemsSource is this object's
        /// ProbeCycles list itself, so row edits and deletions change the same list that
        /// Window_Closing serializes.
        /// </summary>
        private ProbeCycleRoot m_data;

        public MainWindow()
        {
            InitializeComponent();
            // Places the window's top-left corner 84 units below and 112 units right of the
            // desktop origin, in device-independent units.
            this.Top = 84;
            this.Left = 112;
            // PreviewKeyDown tunnels, so the window sees each key before the DataGrid does, and
            // HandleDel can stop the grid's own row deletion by marking the event handled.
            this.PreviewKeyDown += new KeyEventHandler(HandleCtrlQ);
            this.PreviewKeyDown += new KeyEventHandler(HandleDel);

            // Must run before the ItemsSource assignment below, because m_data stays null until
            // the file has been deserialized.
            LoadProbeCycles();

            this.DataGridProbeCycles.ItemsSource = m_data.ProbeCycles;
        }

        private void LoadProbeCycles()
        {
            if (!File.Exists(probe_cycles_history_file_path))
            {
                // If the file doesn't exist create the default structure:
                //
                // <probeCycles>
                // </probeCycles>

                string[] defaultData = { "<probeCycles>", "", "</probeCycles>" };
                // Writes three lines, the middle one empty, giving a root element with no config
                // or probeCycle children, so the first run deserializes to a history with no rows.
                File.WriteAllLines(probe_cycles_history_file_path, defaultData);
            }

            XmlUtil probe_cycles_xml_util = new XmlUtil();
            m_data = probe_cycles_xml_util.DeserializeXML(probe_cycles_history_file_path);
        }

        private void HandleCtrlQ(object sender, KeyEventArgs e)
        {
            // The modifier test masks only the Control bit, so Ctrl+Shift+Q and Ctrl+Alt+Q also
            // close the window.
            if (e.Key == Key.Q && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                this.Close();
            }
        }

        private void HandleDel(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // A TextBox as the current cell's content means the cell is being edited, so
                // Delete has to reach the text and is left alone.
                if (DataGridProbeCycles.CurrentCell.Column != null && DataGridProbeCycles.CurrentCell.Column.GetCellContent(DataGridProbeCycles.CurrentItem) is TextBox)
                {
                    // The Delete Key was pressed inside the Datagrid TextBox.
                    return;
                }
                else
                {
                    // The Delete Key was pressed inside the Datagrid while in selection mode.
                    if (DataGridProbeCycles.SelectedItems.Count > 0)
                    {
                        MessageBoxResult result = MessageBox.Show
                            (
                                "Are you sure you want to delete the row(s)?",
                                "Are you sure?",
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question
                             );

                        // Yes and OK return with the event unhandled, so the DataGrid goes on to
                        // delete the selected rows. No, Cancel and None break out of the switch
                        // and reach the Handled line below.
                        switch (result)
                        {
                            case MessageBoxResult.Yes:
                                return;
                            case MessageBoxResult.None:
                                break;
                            case MessageBoxResult.No:
                                break;
                            case MessageBoxResult.Cancel:
                                break;
                            case MessageBoxResult.OK:
                                return;
                        }

                        // Marking the key handled stops the DataGrid from receiving Delete, so the
                        // selected rows stay in the list.
                        e.Handled = true;
                    }
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Update the probe cycle XML - there may have been edits/deletions of data rows.
            XmlUtil probe_cycles_xml_util = new XmlUtil();
            // Writes the whole list as it now stands, including rows removed or edited in the
            // grid, and replaces the previous file contents.
            probe_cycles_xml_util.Serialize(probe_cycles_history_file_path, m_data);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Copies whatever UpdateLabelStringValue last put in the label, which may be an empty
            // string.
            Clipboard.SetText(this.LabelStringValue.Content.ToString());
        }

        /// <summary>
        /// Builds the label from the fields of pc that belong to its cycle type, taking only those
        /// whose checkbox is ticked, and appends a trailing space after each value. For example,
        /// Center of Bore with X 1.5, Y -2 and diameter 10, with all three boxes ticked, gives
        /// "X1.5 Y-2 10 ". Diameter and angle get no letter prefix. The numbers are formatted with
        /// the current culture.
        /// </summary>
        void UpdateLabelStringValue(ProbeCycle pc)
        {
            if (pc == null) { return; }

            StringBuilder sb = new StringBuilder();

            // Cycle names are matched exactly and case-sensitively. A name outside these sets
            // matches no branch and leaves the builder empty.
            if (pc.Cycle == "Center of Bore" || pc.Cycle == "Center of Boss" || pc.Cycle == "Center of Slot" || pc.Cycle == "Center of Web")
            {
                if (this.CheckBoxXPos.IsChecked.Value)
                {
                    sb.Append("X");
                    sb.Append(pc.XPosition);
                    sb.Append(" ");
                }

                if (this.CheckBoxYPos.IsChecked.Value)
                {
                    sb.Append("Y");
                    sb.Append(pc.YPosition);
                    sb.Append(" ");
                }

                if (this.CheckBoxDiameter.IsChecked.Value)
                {
                    sb.Append(pc.PrimaryDiameter);
                    sb.Append(" ");
                }
            }
            else if (pc.Cycle == "Inside Corner" || pc.Cycle == "Outside Corner")
            {
                if (this.CheckBoxXPos.IsChecked.Value)
                {
                    sb.Append("X");
                    sb.Append(pc.XPosition);
                    sb.Append(" ");
                }

                if (this.CheckBoxYPos.IsChecked.Value)
                {
                    sb.Append("Y");
                    sb.Append(pc.YPosition);
                    sb.Append(" ");
                }
            }
            else if (pc.Cycle == "Single Axis Probe")
            {
                if (this.CheckBoxXPos.IsChecked.Value)
                {
                    sb.Append("X");
                    sb.Append(pc.XPosition);
                    sb.Append(" ");
                }

                if (this.CheckBoxYPos.IsChecked.Value)
                {
                    sb.Append("Y");
                    sb.Append(pc.YPosition);
                    sb.Append(" ");
                }
                if (this.CheckBoxZPos.IsChecked.Value)
                {
                    sb.Append("Z");
                    sb.Append(pc.ZPosition);
                    sb.Append(" ");
                }
            }
            else if (pc.Cycle != null && pc.Cycle.Contains("Found Angle"))
            {
                if (this.CheckBoxAngle.IsChecked.Value)
                {
                    sb.Append(pc.Angle);
                    sb.Append(" ");
                }
            }
            else if (pc.Cycle == "Stylus Calibration")
            {
                if (this.CheckBoxDiameter.IsChecked.Value)
                {
                    sb.Append(pc.PrimaryDiameter);
                    sb.Append(" ");
                }
            }

            // A null or unrecognised cycle, or a matched cycle with none of its boxes ticked, sets
            // the label to an empty string.
            this.LabelStringValue.Content = sb.ToString();
        }


        /// <summary>
        /// More than one selected row disables and clears every checkbox and blanks the label,
        /// since no single row's values apply. With exactly one row, the branch for its cycle type
        /// enables only the boxes that fit that type and presets them, then builds the label.
        /// </summary>
        private void DataGridProbeCycles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataGridProbeCycles.SelectedItems.Count > 1)
            {
                this.CheckBoxXPos.IsEnabled = false;
                this.CheckBoxXPos.IsChecked = false;

                this.CheckBoxYPos.IsEnabled = false;
                this.CheckBoxYPos.IsChecked = false;

                this.CheckBoxZPos.IsEnabled = false;
                this.CheckBoxZPos.IsChecked = false;

                this.CheckBoxAngle.IsEnabled = false;
                this.CheckBoxAngle.IsChecked = false;

                this.CheckBoxDiameter.IsEnabled = false;
                this.CheckBoxDiameter.IsChecked = false;

                this.LabelStringValue.Content = "";
            }
            else
            {
                // SelectedItem is null when nothing is selected, and this case changes neither the
                // checkboxes nor the label.
                ProbeCycle probeCycle = this.DataGridProbeCycles.SelectedItem as ProbeCycle;

                if (probeCycle != null)
                {
                    if (probeCycle.Cycle == "Center of Bore" || probeCycle.Cycle == "Center of Boss" || probeCycle.Cycle == "Center of Slot" || probeCycle.Cycle == "Center of Web")
                    {
                        this.CheckBoxXPos.IsEnabled = true;
                        // Setting IsChecked to true can raise Checked and so run CheckBox_Checked
                        // before the remaining boxes are set. The explicit UpdateLabelStringValue
                        // call at the end of each branch rebuilds the label once every box is in
                        // its final state.
                        this.CheckBoxXPos.IsChecked = true;

                        this.CheckBoxYPos.IsEnabled = true;
                        this.CheckBoxYPos.IsChecked = true;

                        this.CheckBoxZPos.IsEnabled = false;
                        this.CheckBoxZPos.IsChecked = false;

                        this.CheckBoxAngle.IsEnabled = false;
                        this.CheckBoxAngle.IsChecked = false;

                        this.CheckBoxDiameter.IsEnabled = true;
                        // The diameter box is enabled for these cycles but starts unticked, so by
                        // default the label holds only X and Y.
                        this.CheckBoxDiameter.IsChecked = false;

                        UpdateLabelStringValue(probeCycle);
                    }
                    else if (probeCycle.Cycle == "Inside Corner" || probeCycle.Cycle == "Outside Corner")
                    {
                        this.CheckBoxXPos.IsEnabled = true;
                        this.CheckBoxXPos.IsChecked = true;

                        this.CheckBoxYPos.IsEnabled = true;
                        this.CheckBoxYPos.IsChecked = true;

                        this.CheckBoxZPos.IsEnabled = false;
                        this.CheckBoxZPos.IsChecked = false;

                        this.CheckBoxAngle.IsEnabled = false;
                        this.CheckBoxAngle.IsChecked = false;

                        this.CheckBoxDiameter.IsEnabled = false;
                        this.CheckBoxDiameter.IsChecked = false;

                        UpdateLabelStringValue(probeCycle);
                    }
                    else if (probeCycle.Cycle == "Single Axis Probe")
                    {
                        this.CheckBoxXPos.IsEnabled = true;
                        this.CheckBoxXPos.IsChecked = true;

                        this.CheckBoxYPos.IsEnabled = true;
                        this.CheckBoxYPos.IsChecked = true;

                        this.CheckBoxZPos.IsEnabled = true;
                        this.CheckBoxZPos.IsChecked = true;

                        this.CheckBoxAngle.IsEnabled = false;
                        this.CheckBoxAngle.IsChecked = false;

                        this.CheckBoxDiameter.IsEnabled = false;
                        this.CheckBoxDiameter.IsChecked = false;

                        UpdateLabelStringValue(probeCycle);
                    }
                    else if (probeCycle.Cycle != null && probeCycle.Cycle.Contains("Found Angle"))
                    {
                        this.CheckBoxXPos.IsEnabled = false;
                        this.CheckBoxXPos.IsChecked = false;

                        this.CheckBoxYPos.IsEnabled = false;
                        this.CheckBoxYPos.IsChecked = false;

                        this.CheckBoxZPos.IsEnabled = false;
                        this.CheckBoxZPos.IsChecked = false;

                        this.CheckBoxAngle.IsEnabled = true;
                        this.CheckBoxAngle.IsChecked = true;

                        this.CheckBoxDiameter.IsEnabled = false;
                        this.CheckBoxDiameter.IsChecked = false;

                        UpdateLabelStringValue(probeCycle);
                    }
                    else if (probeCycle.Cycle == "Stylus Calibration")
                    {
                        this.CheckBoxXPos.IsEnabled = false;
                        this.CheckBoxXPos.IsChecked = false;

                        this.CheckBoxYPos.IsEnabled = false;
                        this.CheckBoxYPos.IsChecked = false;

                        this.CheckBoxZPos.IsEnabled = false;
                        this.CheckBoxZPos.IsChecked = false;

                        this.CheckBoxAngle.IsEnabled = false;
                        this.CheckBoxAngle.IsChecked = false;

                        this.CheckBoxDiameter.IsEnabled = true;
                        this.CheckBoxDiameter.IsChecked = true;

                        UpdateLabelStringValue(probeCycle);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the label from the currently selected row. With no single ProbeCycle selected,
        /// selectedRow is null and UpdateLabelStringValue returns without touching the label.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ProbeCycle selectedRow = this.DataGridProbeCycles.SelectedItem as ProbeCycle;
            UpdateLabelStringValue(selectedRow);
        }
    }
}
