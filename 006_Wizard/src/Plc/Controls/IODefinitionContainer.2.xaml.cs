/*
 * Shows one board's I/O slots as a WPF grid, with one IODefinitionItem per row, and exposes the
 * definitions assigned to them as a list. Setting NumIO grows or shrinks the grid from the end and
 * numbers new items from StartingAssignmentNumber. Each item reads ControlVersion when it is
 * built, so ControlVersion and StartingAssignmentNumber must be set before NumIO. Title and
 * BoardLabel together decide whether the title row is shown. GetDefinitions and SetDefinitions
 * move definitions out of and into the items, matched by I/O number.
 */
using Wizard.Pages;

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Wizard.Plc.Controls
{
    /// <summary>
    /// Interaction logic for IODefinitionContainer.xaml
    /// </summary>
    public partial class IODefinitionContainer : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Offset added to each new row's position to form its IONum. It is only read when rows are
        /// created, so changing it later does not renumber existing items.
        /// </summary>
        public int StartingAssignmentNumber { get; set; } = 0;
        private Brush borderColor;
        public enum Version
        {
            Input,
            Output
        };

        Version controlVersion = Version.Input;
        List<Definition> Definitions = new List<Definition>();
        private readonly IODefinitionPage parent;
        /// <summary>
        /// Items in row order. RemoveRows relies on the last entry being the last grid row added.
        /// </summary>
        private List<IODefinitionItem> iODefinitionItems = new List<IODefinitionItem>();
        /// <summary>
        /// Count of rows currently built. NumIOHandler compares the requested value against it
        /// before it is updated.
        /// </summary>
        private int numIO = 0;

        #region Constructor
        public IODefinitionContainer(IODefinitionPage parent)
        {
            InitializeComponent();
            // Setting both labels to empty runs HandleTitleRow, which leaves the title row
            // collapsed.
            Title = string.Empty;
            BoardLabel = string.Empty;
            BorderBrush = Brushes.Transparent;
            this.parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public string BoardLabel
        {
            get { return (string)LabelBoard.Content; }
            set
            {
                LabelBoard.Content = value;
                HandleTitleRow();
                OnPropertyChanged("BoardLabel");
            }
        }

        public Brush ControlBorderBrush
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                BorderTitleRow.BorderBrush = value;
                BorderContent.BorderBrush = value;

                OnPropertyChanged("ControlBorderBrush");
            }
        }

        public Version ControlVersion
        {
            get
            {
                return controlVersion;
            }
            set
            {
                controlVersion = value;
                OnPropertyChanged("ControlVersion");
                // Only Output changes the panel. Setting Input afterwards leaves its visibility as
                // it is.
                if (value == Version.Output)
                    NCNO_Panel.Visibility = Visibility.Hidden;
            }
        }

        public int NumIO
        {
            get
            {
                return numIO;
            }
            set
            {
                // Rows are added or removed before numIO changes, because GenerateRows and
                // RemoveRows use the old count as their starting point.
                NumIOHandler(value);
                numIO = value;
                OnPropertyChanged("NumIO");
            }
        }

        public string Title
        {
            get { return (string)LabelTitle.Content; }
            set
            {
                LabelTitle.Content = value;
                HandleTitleRow();
                OnPropertyChanged("Title");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Collects the definitions of the items in row order and skips empty slots. An empty
        /// container gives an empty list.
        /// </summary>
        public List<Definition> GetDefinitions()
        {
            List<Definition> definitions = new List<Definition>();
            foreach (var item in iODefinitionItems)
            {
                if (item.Definition != null)
                    definitions.Add(item.Definition);
            }
            return definitions;
        }
        /// <summary>
        /// Assigns each definition to the item whose IONum equals its IONumber. Unmatched
        /// definitions are ignored, unmatched items keep what they had, and if two definitions
        /// share a number the later one wins.
        /// </summary>
        public void SetDefinitions(List<Definition> definitions)
        {
            foreach (var item in iODefinitionItems)
            {
                foreach (var def in definitions)
                {
                    if (item.IONum == def.IONumber)
                        item.Definition = def;
                }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds rows numIO+1 through value. With numIO 3 and value 5 it adds items 4 and 5 in
        /// grid rows 4 and 5, with IONum StartingAssignmentNumber+4 and +5.
        /// </summary>
        private void GenerateRows(int value)
        {
            for (int i = numIO + 1; i <= value; i++)
            {
                var rd = new RowDefinition();
                GridDefinitions.RowDefinitions.Add(rd);

                IODefinitionItem newItem = new IODefinitionItem(this.parent, this)
                {
                    IsInverted = InputType.NormallyClosed,
                    IONumIsEnabled = ControlVersion == Version.Input,
                    IONum = StartingAssignmentNumber + i
                };
                iODefinitionItems.Add(newItem);

                Grid.SetRow(newItem, i);
                Grid.SetColumnSpan(newItem, 2);

                GridDefinitions.Children.Add(newItem);
            }
        }
        /// <summary>
        /// Collapses the title row only when both labels are empty. It also resets the borderColor
        /// field, but not the two borders.
        /// </summary>
        private void HandleTitleRow()
        {
            if (Title == string.Empty && BoardLabel == string.Empty)
            {
                BorderTitleRow.Visibility = Visibility.Collapsed;
                borderColor = Brushes.Transparent;
            }
            else
            {
                BorderTitleRow.Visibility = Visibility.Visible;
            }
        }
        private void NumIOHandler(int value)
        {
            if (value > numIO)
            {
                GenerateRows(value);
            }
            else if (value < numIO)
            {
                RemoveRows(value);
            }
        }
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Removes numIO minus value items from the end. With numIO 5 and value 2, the last three
        /// items, their grid children and the last three row definitions go.
        /// </summary>
        private void RemoveRows(int value)
        {
            for (int i = numIO; i > value; i--)
            {
                var item = iODefinitionItems[iODefinitionItems.Count - 1];
                iODefinitionItems.Remove(item);
                GridDefinitions.Children.Remove(item);
                GridDefinitions.RowDefinitions.RemoveAt(GridDefinitions.RowDefinitions.Count - 1);
            }
        }
        #endregion
    }
}
