/*
 * Holds one I/O slot in the container's grid. The slot shows an I/O number, a board-relative label
 * such as IN3, a function definition and, for inputs, a normally open/closed toggle drawn green or
 * red. A definition arrives through the Definition setter, from SetDefinitions or a drop, and
 * leaves by being dragged out. A drag that does not end in a Move, or a drop that displaces a
 * different function, returns the definition to the page's list. OnPreviewMouseDown arms the drag
 * and OnMouseMove starts it once the pointer passes the system drag distance.
 */
using Wizard.Pages;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Wizard.Plc.Controls
{
    /// <summary>
    /// Interaction logic for IODefinitionItem.xaml
    /// </summary>
    public partial class IODefinitionItem : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Input functions listed here turn off the open/closed toggle when they are assigned to a
        /// slot.
        /// </summary>
        IList<string> disableIONumFunctions = new ReadOnlyCollection<string>(new List<string>
        {
            "ProbeTripped",
            "ToolTouchOffTriggered",
            "ProbeDetect",
            "ToolTouchOffDetect",
            "TorchFloatSwitch_I",
        });

        /// <summary>
        /// Looked up once per item from application resources; FindResource throws if a key is
        /// missing.
        /// </summary>
        private readonly Brush IODisabled = (Brush)Application.Current.FindResource("Button.Disabled.Foreground");
        private readonly Brush IOGreen = (Brush)Application.Current.FindResource("IOGreen");
        private readonly Brush IORed = (Brush)Application.Current.FindResource("IORed");

        /// <summary>
        /// Prefix for the board label, fixed at construction from the container's ControlVersion.
        /// </summary>
        private readonly string boardIOName;

        private Point clickedMousePosition;
        private Point currentMousePosition;
        private Definition definition;
        private bool doDragDrop;
        private DragDropWindow dragDropWindow;
        private bool ioNumIsEnabled;
        private InputType isInverted;
        private IODefinitionContainer parentContainer;
        private IODefinitionPage parentPage;
        #region Constructor
        public IODefinitionItem(IODefinitionPage parentPage, IODefinitionContainer parentContainer)
        {
            InitializeComponent();
            // Starts the slot blank with the toggle disabled. This touches only the item's own
            // labels, so it can run before the parents are stored.
            ClearDefinition();
            this.parentPage = parentPage;
            this.parentContainer = parentContainer;
            if (parentContainer.ControlVersion == IODefinitionContainer.Version.Input)
            {
                boardIOName = "IN";
                IONumIsEnabled = true;
                LabelOut.Visibility = Visibility.Hidden;
            }
            else
            {
                boardIOName = "OUT";
                IONumIsEnabled = false;
                BorderNum.Visibility = Visibility.Hidden;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Properties
        public Definition Definition
        {
            get => definition;
            set
            {
                // A non-null definition is stamped with this slot's IONum, so its number follows
                // the slot it sits in. Null clears the slot.
                if (value != null)
                {
                    definition = value;
                    definition.IONumber = IONum;
                    UpdateInversion();
                    UpdateLabelName(definition.Function.DisplayName);
                }
                else
                {
                    ClearDefinition();
                }
                OnPropertyChanged("Definition");
            }
        }

        public int IONum
        {
            get => (int)LabelNum.Content;
            set
            {
                LabelNum.Content = value;
                LabelOut.Content = value;
                // The board label counts from the container's offset: with
                // StartingAssignmentNumber 100 and IONum 103, an input shows IN3.
                LabelBoardIONum.Content = boardIOName + (value - parentContainer.StartingAssignmentNumber).ToString();
                OnPropertyChanged("IONum");
            }
        }

        public bool IONumIsEnabled
        {
            get => ioNumIsEnabled;
            set
            {
                ioNumIsEnabled = value;
                // Turning it off greys the toggle at once. Turning it on does not re-enable the
                // toggle until IsInverted is set with a definition present.
                if (!value)
                {
                    DisableIONum();
                }
                OnPropertyChanged("IONumIsEnabled");
            }
        }

        public InputType IsInverted
        {
            get => isInverted;
            set
            {
                // The value is dropped unless a definition is present and the toggle is allowed,
                // though PropertyChanged still fires. A value set on an empty slot is therefore
                // not kept.
                if (definition != null && IONumIsEnabled)
                {
                    isInverted = value;

                    BorderNum.IsEnabled = true;

                    // NormallyClosed shows green and NormallyOpen shows red; the chosen state is
                    // written back to the definition.
                    BorderNum.Background = value == InputType.NormallyClosed
                     ? IOGreen
                     : IORed;

                    definition.State = value;
                }

                OnPropertyChanged("IsInverted");
            }
        }
        #endregion
        #region Methods
        private void CheckForIONumDisableFunction(string functionName)
        {
            if (parentContainer.ControlVersion == IODefinitionContainer.Version.Input)
            {
                // Output slots are skipped, since their toggle is disabled from construction.
                IONumIsEnabled = !disableIONumFunctions.Contains(functionName);
            }
        }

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

        private void DoGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            dragDropWindow.UpdatePosition();
        }

        private bool HasMouseMovedPastMinimumDragDistances()
        {
            //calculate the distance between the mouse down point and the current mouse position
            Vector distance = clickedMousePosition - currentMousePosition;

            //check horizontal distance
            bool x = System.Math.Abs(distance.X) > SystemParameters.MinimumHorizontalDragDistance;

            //check vertical distance
            bool y = System.Math.Abs(distance.Y) > SystemParameters.MinimumVerticalDragDistance;

            //if it passes either the vertical or horizontal check then return true
            if (x || y)
                return true;
            else
                return false;
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Refuses the drop when the data carries no definition or the source is the item
            // itself, but still previews the dragged function's name whenever a definition is
            // present.
            if (!e.Data.GetDataPresent("definition") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
            if (e.Data.GetDataPresent("definition"))
            {
                var def = e.Data.GetData("definition") as Definition;
                UpdateLabelName(def.Function.DisplayName);
            }
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            // Undoes the preview from OnDragEnter: an empty slot goes blank again and a filled one
            // shows its own name.
            if (definition == null)
            {
                ClearDefinition();
            }
            else
                LabelDefinitionName.Content = definition.Function.DisplayName;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("definition"))
            {
                var def = e.Data.GetData("definition") as Definition;
                // A different function already in the slot is sent back to the list, while the
                // same function is simply replaced.
                if (this.Definition != null)
                {
                    if (def.Function.Name != this.Definition.Function.Name)
                    {
                        //Return to listbox
                        PutDefinitionBackIntoListBox(this.Definition);
                    }
                }
                this.Definition = def;
            }
        }

        private void OnInputNumMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Flips between the two states; any value other than NormallyOpen becomes
            // NormallyOpen.
            IsInverted = IsInverted == InputType.NormallyOpen
                ? InputType.NormallyClosed
                : InputType.NormallyOpen;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (definition == null)
            {
                return;
            }

            //check if a drag should begin
            if (doDragDrop && e.LeftButton != MouseButtonState.Pressed)
            {
                // Disarms the drag if the button was released first, so a later move does not
                // start one.
                doDragDrop = false;
            }
            if (doDragDrop)
            {
                // Both points come from GetPosition(null), so they are compared in the same frame.
                currentMousePosition = e.GetPosition(null);

                //only drag when the mouse has moved past the system drag distance
                if (HasMouseMovedPastMinimumDragDistances())
                {
                    var data = new DataObject("definition", definition);
                    // The window shows the function name, and DoGiveFeedback moves it while
                    // DoDragDrop blocks until the drag ends.
                    dragDropWindow = new DragDropWindow(this, definition.Function.DisplayName);
                    // The slot is emptied before dragging, so dropping back onto it finds no old
                    // definition to return.
                    this.ClearDefinition();

                    //start dragging
                    var effects = DragDrop.DoDragDrop(this.LabelDefinitionName, data, DragDropEffects.Move);

                    dragDropWindow.Close();
                    doDragDrop = false;

                    // A cancelled drag, or a target that did not accept a Move, returns the
                    // definition to the list. It is read from the data object because the field is
                    // now null.
                    if (effects != DragDropEffects.Move)
                    {
                        PutDefinitionBackIntoListBox(data.GetData("definition") as Definition);
                    }
                }
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            clickedMousePosition = e.GetPosition(null);

            //set flag that we *may* want to start a drag
            doDragDrop = true;
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private void PutDefinitionBackIntoListBox(Definition definition)
        {
            // Hands the function name to Unselect on the page's definition collection, then has
            // the page refresh its definition list boxes.
            this.parentPage.Data.Plc.Definitions.Unselect(definition.Function.Name);
            this.parentPage.RefreshDefinitionListboxes();
        }

        private void UpdateInversion()
        {
            // The toggle permission is updated first, because the IsInverted setter checks
            // IONumIsEnabled before applying the definition's stored state.
            this.CheckForIONumDisableFunction(this.definition.Function.Name);
            this.IsInverted = definition.State;
        }

        private void UpdateLabelName(string name)
        {
            LabelDefinitionName.Content = name;
            LabelDefinitionName.Background = Brushes.White;
        }
        #endregion
    }
}
