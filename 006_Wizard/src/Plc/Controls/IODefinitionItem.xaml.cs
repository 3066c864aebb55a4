/*
 * Represents one row of the I/O assignment grid: an I/O number, a board-side label and the name of
 * the Definition dragged onto it. Dropping a definition sets Definition, which writes the row's
 * IONum into it and recolours the number from the definition's flags and state. Dragging a
 * definition out clears the row; if the drop does not end as a move, the definition goes back to
 * the page's lists through Unselect and RefreshDefinitionListboxes. Clicking the number switches
 * it between normally open and normally closed, and for USB inputs also flips a character in the
 * main window's inversionBits. The labels come from the container's ControlVersion, OnBoardIO and
 * StartingAssignmentNumber.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Wizard.Pages;

namespace Wizard.Plc.Controls
{
    /// <summary>
    /// Interaction logic for IODefinitionItem.xaml
    /// </summary>
    public partial class IODefinitionItem : UserControl, INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Label prefix set in the constructor. The IONum setter replaces it with "KB" for some USB
        /// numbers, and it keeps that value for later sets.
        /// </summary>
        private string boardIOName;

        /// <summary>
        /// Position recorded on mouse down, relative to the root element because GetPosition
        /// receives null.
        /// </summary>
        private Point clickedMousePosition;

        private Point currentMousePosition;

        private Definition definition;
        /// <summary>
        /// Set by OnPreviewMouseDown and cleared after a drag finishes. OnMouseMove starts a drag
        /// only while it is set.
        /// </summary>
        private bool doDragDrop;
        /// <summary>
        /// Window that follows the cursor during a drag. It is closed as soon as DoDragDrop
        /// returns.
        /// </summary>
        private DragDropWindow dragDropWindow;

        /// <summary>
        /// The brushes are looked up in application resources when the item is built. FindResource
        /// throws if a key is missing.
        /// </summary>
        private readonly Brush IODisabled = (Brush)Application.Current.FindResource("Button.Disabled.Foreground");

        private readonly Brush IOGreen = (Brush)Application.Current.FindResource("IOGreen");

        private readonly Brush IORed = (Brush)Application.Current.FindResource("IORed");

        private readonly Brush IOBlack = (Brush)Application.Current.FindResource("IOBlack");

        /// <summary>
        /// IsInverted only takes effect while this is true.
        /// </summary>
        private bool ioNumIsEnabled;

        private bool ioNumIsTouchDevice;

        private InputType isInverted;

        /// <summary>
        /// Read for ControlVersion, OnBoardIO and StartingAssignmentNumber.
        /// </summary>
        private readonly IODefinitionContainer parentContainer;

        /// <summary>
        /// Holds a reference to our parent IODefinitionPage
        /// </summary>
        private readonly IODefinitionPage parentPage;

        /// <summary>
        /// Offset of the number above Constants.UsbInputIndex. Updated only for numbers at or above
        /// that index.
        /// </summary>
        private int usbValue;

        #endregion Members

        #region Construction and Destruction

        public IODefinitionItem(IODefinitionPage parentPage, IODefinitionContainer parentContainer)
        {
            InitializeComponent();
            // Runs before the parent fields are set. It touches only this control's own elements.
            ClearDefinition();

            // Store the parents.
            this.parentPage = parentPage;
            this.parentContainer = parentContainer;

            // Inputs show the clickable number and hide LabelOut; outputs hide the number border.
            // The container's object initializer sets IONumIsEnabled again afterwards.
            if (this.parentContainer.ControlVersion == IODefinitionContainer.Version.Input ||
                this.parentContainer.ControlVersion == IODefinitionContainer.Version.UsbInput)
            {
                boardIOName = "IN";
                IONumIsEnabled = true;
                LabelOut.Visibility = Visibility.Hidden;
            }
            else // must be an output.
            {
                boardIOName = "OUT";
                IONumIsEnabled = false;
                BorderNum.Visibility = Visibility.Hidden;
            }
        }

        #endregion Construction and Destruction

        #region Public events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public events

        #region Public properties

        /// <summary>
        /// A non-null value is stored and its IONumber is overwritten with this row's IONum.
        /// Enabled, touch-device and inversion colouring are then recomputed and the name is shown.
        /// A null value only greys out the number; ClearDefinition is what removes an assignment.
        /// </summary>
        public Definition Definition
        {
            get
            {
                return definition;
            }
            set
            {
                if (value != null)
                {
                    definition = value;
                    definition.IONumber = IONum;
                    UpdateInversion();
                    UpdateLabelName(definition.Function.DisplayName);
                }
                else
                {
                    DisableIONum();
                }

                OnPropertyChanged("Definition");
            }
        }

        /// <summary>
        /// The getter reads back LabelNum, so for USB rows it returns the offset rather than the
        /// value that was set. For example, with UsbInputIndex U, setting U+13 gives usbValue 13.
        /// Since 13 % 16 = 13 &gt; 12, the prefix becomes KB, the board label reads KB13 and IONum
        /// then returns 13. Off-board, non-USB rows show the value minus StartingAssignmentNumber,
        /// so 103 with a start of 100 reads IN3.
        /// </summary>
        public int IONum
        {
            get
            {
                return (int)LabelNum.Content;
            }
            set
            {
                LabelNum.Content = value;
                LabelOut.Content = value;

                // usbValue is updated only here, so below the index it keeps its previous value.
                if (value >= Constants.UsbInputIndex)
                {
                    usbValue = value - Constants.UsbInputIndex;
                }

                if (value >= Constants.UsbInputIndex && (usbValue % 16) > 12)
                {
                    boardIOName = "KB";
                }

                if (parentContainer.OnBoardIO)
                {
                    LabelBoardIONum.Content = boardIOName + value.ToString();
                }
                // do this if usb
                else if (value >= Constants.UsbInputIndex)
                {
                    LabelBoardIONum.Content = boardIOName + (usbValue % 16).ToString();
                    LabelNum.Content = usbValue;
                    LabelOut.Content = usbValue;
                }
                else
                {
                    LabelBoardIONum.Content = boardIOName + (value - parentContainer.StartingAssignmentNumber).ToString();
                }
                OnPropertyChanged("IONum");
            }
        }

        /// <summary>
        /// false greys out and disables the number. true does not recolour it; IsInverted does that
        /// afterwards.
        /// </summary>
        public bool IONumIsEnabled
        {
            get
            {
                return ioNumIsEnabled;
            }
            set
            {
                ioNumIsEnabled = value;

                if (value == false)
                {
                    DisableIONum();
                }

                OnPropertyChanged("IONumIsEnabled");
            }
        }

        /// <summary>
        /// true paints the number black and disables it. false changes nothing visible.
        /// </summary>
        public bool IONumIsTouchDevice
        {
            get
            {
                return ioNumIsTouchDevice;
            }
            set
            {
                ioNumIsTouchDevice = value;

                if (value == true)
                {
                    TouchDeviceIONum();
                }

                OnPropertyChanged("IONumIsTouchDevice");
            }
        }

        /// <summary>
        /// With no definition, or with the number disabled, the value is ignored but the change
        /// event still fires. This is why the NormallyClosed set by the container at row creation
        /// has no effect. Otherwise NormallyClosed shows green, any other state red, and the state
        /// is written into the definition.
        /// </summary>
        public InputType IsInverted
        {
            get
            {
                return isInverted;
            }
            set
            {
                if (definition != null && IONumIsEnabled)
                {
                    isInverted = value;
                    BorderNum.IsEnabled = true;
                    BorderNum.Background = value == InputType.NormallyClosed ? IOGreen : IORed;
                    definition.State = value;
                }

                OnPropertyChanged("IsInverted");
            }
        }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// Any of these flags disables the number for input versions. For outputs the current
        /// setting stays.
        /// </summary>
        private void CheckForIONumDisableFunction(Definition function)
        {
            if (parentContainer.ControlVersion == IODefinitionContainer.Version.Input ||
                parentContainer.ControlVersion == IODefinitionContainer.Version.UsbInput)
            {
                IONumIsEnabled = !function.IsProbeTripped &&
                   !function.IsProbeDetected &&
                   !function.IsTTTripped &&
                   !function.IsTTDetected &&
                   !function.IsDSPProbeTripped &&
                   !function.IsTouchPlateTripped &&
                   !function.IsTouchPlateDetected &&
                   !function.IsTorchFloatSwitch;
            }
        }

        /// <summary>
        /// The same flags as the disable check, except the torch float switch. A float switch is
        /// therefore grey, not black.
        /// </summary>
        private void CheckForIONumTouchDevice(Definition function)
        {
            if (parentContainer.ControlVersion == IODefinitionContainer.Version.Input ||
                parentContainer.ControlVersion == IODefinitionContainer.Version.UsbInput)
            {
                IONumIsTouchDevice = function.IsProbeTripped ||
                   function.IsProbeDetected ||
                   function.IsTTTripped ||
                   function.IsTTDetected ||
                   function.IsDSPProbeTripped ||
                   function.IsTouchPlateTripped ||
                   function.IsTouchPlateDetected;
            }
        }

        /// <summary>
        /// Drops the assignment, blanks the name label and greys out the number.
        /// </summary>
        private void ClearDefinition()
        {
            definition = null;

            LabelDefinitionName.Content = " ";
            LabelDefinitionName.Background = Brushes.Transparent;
            DisableIONum();
        }

        private void DisableIONum()
        {
            BorderNum.Background = IODisabled;
            BorderNum.IsEnabled = false;
        }

        private void TouchDeviceIONum()
        {
            BorderNum.Background = IOBlack;
            BorderNum.IsEnabled = false;
        }

        /// <summary>
        /// Keeps the drag window following the cursor while DoDragDrop runs.
        /// </summary>
        private void DoGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            dragDropWindow.UpdatePosition();
        }

        /// <summary>
        /// True once either axis exceeds the system's minimum drag distance.
        /// </summary>
        private bool HasMouseMovedPastMinimumDragDistances()
        {
            var diff = clickedMousePosition - currentMousePosition;

            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the incoming definition's name as a preview. OnDragLeave restores the label if the
        /// drag moves on.
        /// </summary>
        private void OnDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("definition") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }

            if (e.Data.GetDataPresent("definition"))
            {
                var incomingDefinition = e.Data.GetData("definition") as Definition;
                UpdateLabelName(incomingDefinition.Function.DisplayName);
            }
        }

        /// <summary>
        /// An empty row is cleared again; an assigned row gets its own name back.
        /// </summary>
        private void OnDragLeave(object sender, DragEventArgs e)
        {
            if (this.definition == null)
            {
                ClearDefinition();
                return;
            }
            else
            {
                LabelDefinitionName.Content = this.definition.Function.DisplayName;
            }
        }

        /// <summary>
        /// A different function already in the row goes back to the lists before it is replaced. A
        /// function with the same name is simply replaced.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("definition"))
            {
                var newDefinition = e.Data.GetData("definition") as Definition;

                if (this.Definition != null && newDefinition.Function.Name != this.Definition.Function.Name)
                {
                    PutDefinitionBackIntoListBox(this.Definition);
                }

                this.Definition = newDefinition;

                // The definition has already been stored and renumbered at this point. If
                // licensing fails, the row is then cleared.
                if (this.Definition.LicenseRequirementsMet() == false)
                {
                    ClearDefinition();
                }
            }
        }

        /// <summary>
        /// IsInverted is toggled first. For USB inputs, the character at IONumber - 1 is then
        /// flipped, so IONumber 5 changes index 4. A '1' becomes '0', and any other character
        /// becomes '1'.
        /// </summary>
        private void OnInputNumMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsInverted = IsInverted == InputType.NormallyOpen ?
                InputType.NormallyClosed : InputType.NormallyOpen;

            if (definition.Function is Function.UsbInput)
            {
                if (MainWindow.mainWindow.inversionBits[definition.IONumber - 1] == '1')
                {
                    MainWindow.mainWindow.inversionBits[definition.IONumber - 1] = '0';
                }
                else
                {
                    MainWindow.mainWindow.inversionBits[definition.IONumber - 1] = '1';
                }
            }

        }

        /// <summary>
        /// A drag starts only with an assignment, an armed flag and the left button held down.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (definition == null || doDragDrop == false || e.LeftButton != MouseButtonState.Pressed)
                return;

            currentMousePosition = e.GetPosition(null);

            if (HasMouseMovedPastMinimumDragDistances())
            {
                var data = new DataObject("definition", definition);
                dragDropWindow = new DragDropWindow(this, definition.Function.DisplayName);
                // The row is emptied before the drag, so a move leaves it blank. DoDragDrop blocks
                // until the drop ends.
                ClearDefinition();

                var result = DragDrop.DoDragDrop(LabelDefinitionName, data, DragDropEffects.Move);
                dragDropWindow.Close();
                doDragDrop = false;

                // Check if the user dropped outside.
                if (result != DragDropEffects.Move)
                {
                    // The definition is read from the data object because the field was cleared
                    // before the drag.
                    PutDefinitionBackIntoListBox(data.GetData("definition") as Definition);
                }
            }
        }

        private void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            clickedMousePosition = e.GetPosition(null);
            doDragDrop = true;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Unselects by function name, then asks the page to rebuild its list boxes.
        /// </summary>
        private void PutDefinitionBackIntoListBox(Definition definition)
        {
            // Un-mark the definition as selected to get the definition listboxes updated.
            parentPage.Data.Plc.Definitions.Unselect(definition.Function.Name);
            parentPage.RefreshDefinitionListboxes();
        }

        /// <summary>
        /// Order matters: the disable check greys the number, the touch check may paint it black,
        /// and IsInverted recolours it only if it is still enabled.
        /// </summary>
        private void UpdateInversion()
        {
            CheckForIONumDisableFunction(definition);
            CheckForIONumTouchDevice(definition);
            IsInverted = definition.State;
        }

        /// <summary>
        /// A white background marks a label that shows an assigned or previewed name.
        /// </summary>
        private void UpdateLabelName(string name)
        {
            LabelDefinitionName.Content = name;
            LabelDefinitionName.Background = Brushes.White;
        }

        #endregion Private methods
    }
}
