/*
 * Shows a grid of IODefinitionItem rows for an IODefinitionPage and adds or removes rows whenever
 * NumIO changes, numbering each new row from StartingAssignmentNumber. Title and BoardLabel fill a
 * header row, which is collapsed while both are empty. GetDefinitions collects the definition
 * assigned to each row, and SetDefinitions puts stored definitions back on the rows whose IONum
 * matches. Set StartingAssignmentNumber and OnBoardIO before NumIO, because each row reads them
 * once, when it is created and numbered. ControlVersion is copied from the page at construction
 * and decides the label text and the number behaviour of the rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using Wizard.Pages;

namespace Wizard.Plc.Controls
{
    /// <summary>
    /// Interaction logic for IODefinitionContainer.xaml
    /// </summary>
    public partial class IODefinitionContainer : UserControl, INotifyPropertyChanged
    {
        #region Private members

        /// <summary>
        /// Backing value for ControlBorderBrush. HandleTitleRow also sets it back to transparent
        /// when the header row is collapsed.
        /// </summary>
        private Brush borderColor;
        private Version controlVersion;
        /// <summary>
        /// One item per grid row, in creation order. RemoveRows relies on the last element being
        /// the row added most recently.
        /// </summary>
        private List<IODefinitionItem> iODefinitionItems = new List<IODefinitionItem>();
        /// <summary>
        /// Current row count. NumIOHandler and the row methods compare against it before the NumIO
        /// setter updates it, so it must still hold the old count while rows change.
        /// </summary>
        private int numIO;
        /// <summary>
        /// Handed to every generated item so that the item can reach the page's data and list
        /// boxes.
        /// </summary>
        private IODefinitionPage parent;

        #endregion Private members

        #region Construction

        public IODefinitionContainer(IODefinitionPage parent)
        {
            InitializeComponent();

            // Copied before HandleDefinitionLabel, which reads the field to pick the label text.
            controlVersion = parent.ControlVersion;
            HandleDefinitionLabel();
            // Empty title and board label make HandleTitleRow collapse the header row.
            Title = string.Empty;
            BoardLabel = string.Empty;
            BorderBrush = Brushes.Transparent;
            this.parent = parent;
        }

        #endregion Construction

        #region Public properties

        public string BoardLabel
        {
            get
            {
                return (string)LabelBoard.Content;
            }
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
            }
        }

        /// <summary>
        /// Rows are added or removed before numIO is overwritten. For example, going from 4 to 6
        /// adds rows 5 and 6, and going from 6 to 3 removes the last three rows.
        /// </summary>
        public int NumIO
        {
            get
            {
                return numIO;
            }
            set
            {
                NumIOHandler(value);
                numIO = value;

                OnPropertyChanged("NumIO");
            }
        }

        /// <summary>
        /// Each item reads this when its IONum is set. Changing it later does not relabel existing
        /// rows.
        /// </summary>
        public bool OnBoardIO { get; set; }
        /// <summary>
        /// Offset added to each row index to give the row's IONum. Existing rows are not renumbered
        /// if it changes.
        /// </summary>
        public int StartingAssignmentNumber { get; set; }

        public string Title
        {
            get
            {
                return (string)this.LabelTitle.Content;
            }
            set
            {
                this.LabelTitle.Content = value;
                HandleTitleRow();
                OnPropertyChanged("Title");
            }
        }

        #endregion Public properties

        #region Public events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public events

        #region Public fields

        /// <summary>
        /// Chooses per-row behaviour. GenerateRows enables the clickable number only for Input, and
        /// HandleDefinitionLabel relabels only for Output.
        /// </summary>
        public enum Version
        { Input, Output, UsbInput }

        #endregion Public fields

        #region Public methods

        /// <summary>
        /// Walks the rows in grid order and skips any row with no assignment. Returns an empty list
        /// when no row has a definition.
        /// </summary>
        public List<Definition> GetDefinitions()
        {
            var definitions = new List<Definition>();

            foreach (var iODefinitionItem in iODefinitionItems)
            {
                if (iODefinitionItem.Definition != null)
                {
                    definitions.Add(iODefinitionItem.Definition);
                }
            }

            return definitions;
        }

        /// <summary>
        /// Each row takes every definition whose IONumber equals its IONum, so with duplicates the
        /// last one in the list wins. Rows with no match keep what they already hold.
        /// </summary>
        public void SetDefinitions(List<Definition> definitions)
        {
            foreach (var iODefinitionItem in iODefinitionItems)
            {
                foreach (var definition in definitions)
                {
                    if (iODefinitionItem.IONum == definition.IONumber)
                    {
                        iODefinitionItem.Definition = definition;
                    }
                }
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Adds rows numbered numIO+1 to value. For example, with StartingAssignmentNumber 100,
        /// numIO 0 and value 3, items with IONum 101, 102 and 103 go into grid rows 1, 2 and 3. One
        /// RowDefinition is added per item.
        /// </summary>
        private void GenerateRows(int value)
        {
            int currentNumRows = this.numIO;

            for (int i = currentNumRows + 1; i <= value; i++)
            {
                // Create new row.
                this.GridDefinitions.RowDefinitions.Add(new RowDefinition());

                // Generate new content.
                IODefinitionItem iODefinitionItem = new IODefinitionItem(parent, this)
                {
                    IsInverted = InputType.NormallyClosed,
                    IONumIsEnabled = this.ControlVersion == Version.Input ? true : false,
                    IONum = StartingAssignmentNumber + i
                };

                // Add the data to the return list of things from this.
                this.iODefinitionItems.Add(iODefinitionItem);

                #region Setup new definition

                // Set its row and column.
                Grid.SetRow(iODefinitionItem, i);
                // Each item spans both grid columns.
                Grid.SetColumnSpan(iODefinitionItem, 2);

                // Add new definition to the grid.
                this.GridDefinitions.Children.Add(iODefinitionItem);

                #endregion Setup new definition
            }
        }

        /// <summary>
        /// Only Output changes the text. Every other version keeps the label as declared in markup.
        /// </summary>
        private void HandleDefinitionLabel()
        {
            if (controlVersion == Version.Output)
                LabelDefinition.Content = "Output Definition";
        }

        /// <summary>
        /// The header shows as soon as either the title or the board label is non-empty.
        /// </summary>
        private void HandleTitleRow()
        {
            if (this.Title == string.Empty && this.BoardLabel == string.Empty)
            {
                BorderTitleRow.Visibility = System.Windows.Visibility.Collapsed;
                borderColor = Brushes.Transparent;
            }
            else
            {
                BorderTitleRow.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Passes the target count. An equal value does nothing.
        /// </summary>
        private void NumIOHandler(int value)
        {
            if (value > numIO)
            {
                this.GenerateRows(value);
            }
            else if (value < numIO)
            {
                this.RemoveRows(value);
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Takes rows off the end, removing one item, its grid child and one RowDefinition per
        /// step. For example, going from 6 to 3 runs for i = 6, 5 and 4. The item list must hold
        /// numIO entries.
        /// </summary>
        private void RemoveRows(int value)
        {
            int currentNumRows = this.numIO;

            for (int i = currentNumRows; i > value; i--)
            {
                IODefinitionItem lastItem = this.iODefinitionItems[this.iODefinitionItems.Count - 1];
                this.iODefinitionItems.RemoveAt(this.iODefinitionItems.Count - 1);
                this.GridDefinitions.Children.Remove(lastItem);
                this.GridDefinitions.RowDefinitions.RemoveAt(this.GridDefinitions.RowDefinitions.Count - 1);
            }
        }

        #endregion Private methods
    }
}
