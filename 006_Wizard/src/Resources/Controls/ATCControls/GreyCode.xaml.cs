/*
 * Page that shows and edits a grey-code setup held in a Data object: three timing values and a
 * 4-bit code for each tool, with each tool's code shown as four text boxes of 0 or 1. Load keeps
 * the Data reference and fills the boxes, and Save parses the boxes back into that same object, so
 * Load must run before Save. The bit boxes are found in bitGrid by Uid and read in child order,
 * with each "bit4" box closing one tool. Refresh and HandleSettings only change visibility: of
 * parameter-value elements through two bound ParmVisibility sources, and of the reverse-time row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Diagnostics;
using System.Windows.Navigation;
using Wizard.Utility.Validation;
using Wizard.Utility;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for GreyCode.xaml
    /// </summary>
    public partial class GreyCode : UserControl, IWizardPage
    {
        /// <summary>
        /// Stays null until Load runs; Save writes through it, so calling Save first throws
        /// NullReferenceException.
        /// </summary>
        private Data data;

        /// <summary>
        /// Binding source for the time-to-fault and time-to-reverse parameter-value elements (see
        /// SetBindings).
        /// </summary>
        private readonly ParmVisibility greycode1Vis = new ParmVisibility();
        /// <summary>
        /// Binding source for the reverse-time parameter-value element; HandleSettings also sets
        /// its MillVisibility.
        /// </summary>
        private readonly ParmVisibility greycode2Vis = new ParmVisibility();

        public GreyCode()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the named elements it binds to are created
            // there.
            SetBindings();

            this.timetoreverseInput.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            this.reversetimeInput.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            this.timetofaultInput.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);

            // Each of the 64 bit boxes (16 tools, four bits each) gets the bit check on focus
            // loss, named tool{n}bit{1-4}Input.
            this.tool1bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool1bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool1bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool1bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool2bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool2bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool2bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool2bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool3bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool3bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool3bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool3bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool4bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool4bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool4bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool4bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            
            this.tool5bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool5bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool5bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool5bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool6bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool6bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool6bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool6bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool7bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool7bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool7bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool7bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool8bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool8bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool8bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool8bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool9bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool9bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool9bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool9bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool10bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool10bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool10bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool10bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool11bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool11bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool11bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool11bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool12bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool12bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool12bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool12bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool13bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool13bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool13bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool13bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool14bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool14bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool14bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool14bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool15bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool15bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool15bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool15bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);

            this.tool16bit1Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool16bit2Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool16bit3Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
            this.tool16bit4Input.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextBit);
        }

        /// <summary>
        /// Copies the Data values into the page; it makes no validity checks of its own.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data;

            this.timetoreverseInput.Text = data.ATCSetup.GreyCode.TimetoReverse.ToString();
            this.reversetimeInput.Text = data.ATCSetup.GreyCode.ReverseTime.ToString();
            this.timetofaultInput.Text = data.ATCSetup.GreyCode.FaultTime.ToString();

            // Tool position in ToolBits, advanced only after a tool's "bit4" box.
            int index = 0;

            // Children are matched by Uid, not by name, and any child with another Uid is skipped.
            // A child with a bit Uid that is not a TextBox makes the cast throw
            // InvalidCastException. Example: ToolBits[0] = 5 (binary 0101) gives bit1 "1", bit2
            // "0", bit3 "1", bit4 "0", taking bit positions 0 to 3 in the same 1, 2, 4, 8 weights
            // that Save uses.
            for (int i = 0; i < this.bitGrid.Children.Count; i++)
            {
                if (this.bitGrid.Children[i].Uid == "bit1")
                {
                    ((TextBox)this.bitGrid.Children[i]).Text = Convert.ToInt32(GeneralUtils.IsBitSet(data.ATCSetup.ToolBits[index], 0)).ToString();
                }
                else if (this.bitGrid.Children[i].Uid == "bit2")
                {
                    ((TextBox)this.bitGrid.Children[i]).Text = Convert.ToInt32(GeneralUtils.IsBitSet(data.ATCSetup.ToolBits[index], 1)).ToString();
                }
                else if (this.bitGrid.Children[i].Uid == "bit3")
                {
                    ((TextBox)this.bitGrid.Children[i]).Text = Convert.ToInt32(GeneralUtils.IsBitSet(data.ATCSetup.ToolBits[index], 2)).ToString();
                }
                else if (this.bitGrid.Children[i].Uid == "bit4")
                {
                    ((TextBox)this.bitGrid.Children[i]).Text = Convert.ToInt32(GeneralUtils.IsBitSet(data.ATCSetup.ToolBits[index], 3)).ToString();
                    // This relies on each tool's four boxes appearing in the grid ending with
                    // bit4. If the grid holds more tool groups than ToolBits has entries, the
                    // indexer goes out of range.
                    index++;   //increment index
                }
            }
        }

        /// <summary>
        /// Copies MainWindow's current ParametersVisible into both binding sources, so the
        /// parameter-value elements bound in SetBindings can follow a change made after
        /// construction.
        /// </summary>
        public void Refresh()
        {
            greycode1Vis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            greycode2Vis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// Parses every box back into the stored Data and always returns true. Convert throws
        /// FormatException on text that is not a number, so a bad value stops the save part-way,
        /// after the timing fields are already written.
        /// </summary>
        public bool Save()
        {
            data.ATCSetup.GreyCode.TimetoReverse = Convert.ToDouble(timetoreverseInput.Text);
            data.ATCSetup.GreyCode.ReverseTime = Convert.ToDouble(reversetimeInput.Text);
            data.ATCSetup.GreyCode.FaultTime = Convert.ToDouble(timetofaultInput.Text);

            // The index matches the one in Load, so each tool's code is written back to the slot
            // it was read from.
            int index = 0;
            // Running sum of the current tool's weighted bits: bit1 counts 1, bit2 counts 2, bit3
            // counts 4 and bit4 counts 8.
            int tempInt = 0;

            for (int i = 0; i < this.bitGrid.Children.Count; i++)
            {
                if (this.bitGrid.Children[i].Uid == "bit1")
                {
                    var tempTB = (TextBox)this.bitGrid.Children[i];
                    // The text is added as parsed with no 0/1 limit, so a "2" in bit1 adds 2 to
                    // the sum.
                    tempInt += Convert.ToInt32(tempTB.Text);
                }
                else if (this.bitGrid.Children[i].Uid == "bit2")
                {
                    var tempTB = (TextBox)this.bitGrid.Children[i];
                    tempInt += Convert.ToInt32(tempTB.Text) * 2;

                }
                else if (this.bitGrid.Children[i].Uid == "bit3")
                {
                    var tempTB = (TextBox)this.bitGrid.Children[i];
                    tempInt += Convert.ToInt32(tempTB.Text) * 4;
                }
                else if (this.bitGrid.Children[i].Uid == "bit4")
                {
                    var tempTB = (TextBox)this.bitGrid.Children[i];
                    tempInt += Convert.ToInt32(tempTB.Text) * 8;

                    // Example: bit1 "1", bit2 "0", bit3 "1", bit4 "1" gives 1 + 0 + 4 + 8 = 13
                    // stored for this tool. Since only bit4 stores and resets the sum, a group
                    // missing its bit4 box would carry its sum into the next tool.
                    data.ATCSetup.ToolBits[index] = tempInt;
                    tempInt = 0;   //reset temp for the next tool
                    index++;   //increment index
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the reverse-time label, input and units only when the argument is 2. Every other
        /// value, including the default of 1, collapses them, which removes them from the layout
        /// instead of just hiding them.
        /// </summary>
        public void HandleSettings(int greycodeSelected = 1)
        {
            if (greycodeSelected == 2)
            {
                reversetimeTextBlock.Visibility = Visibility.Visible;
                reversetimeInput.Visibility = Visibility.Visible;
                reversetimeunitsTextBlock.Visibility = Visibility.Visible;
                // Kept in step with the reverse-time row so the reverse-time parameter display
                // follows the same choice.
                greycode2Vis.MillVisibility = Visibility.Visible;
            }
            else
            {
                reversetimeTextBlock.Visibility = Visibility.Collapsed;
                reversetimeInput.Visibility = Visibility.Collapsed;
                reversetimeunitsTextBlock.Visibility = Visibility.Collapsed;
                greycode2Vis.MillVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reads MainWindow.mainWindow, so that window must already be set when this page is built,
        /// or a NullReferenceException is thrown from the constructor.
        /// </summary>
        private void SetBindings()
        {
            // Set before the bindings are attached so the bound elements start with the window's
            // current setting.
            greycode1Vis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            greycode2Vis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // Both bindings use property paths on the ParmVisibility objects, and binding1 is
            // shared by two elements, so one source value drives both.
            Binding binding1 = new Binding("ParameterVisibility");
            Binding binding2 = new Binding("MillParmVisibility");

            binding1.Source = greycode1Vis;
            binding2.Source = greycode2Vis;

            timetofaultParmValue.SetBinding(UIElement.VisibilityProperty, binding1);
            timetoreverseParmValue.SetBinding(UIElement.VisibilityProperty, binding1);
            // The reverse-time parameter value follows the second source, which is separate from
            // the one used for the other two values.
            reversetimeParmValue.SetBinding(TextBlock.VisibilityProperty, binding2);
        }

        /// <summary>
        /// Opens the link's absolute URI as a new process, handing it to the system's default
        /// handler.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks the event handled so no further navigation handling runs for the link.
            e.Handled = true;
        }
    }
}
