/*
 * Builds the board containers of the I/O definition page, each an IODefinitionContainer covering a
 * block of I/O numbers that begins at StartingAssignmentNumber. Setup methods add containers to
 * the shared ioDefinitionContainers list and then move them into a given panel, mostly by
 * filtering that list on the start number. Because of that filtering, what a panel receives
 * depends on which setup calls ran before it. Selecting or unselecting a dropped definition is
 * forwarded by function name to Data.Plc.Definitions, so Data must be set first.
 */
using Wizard.CncSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Definition = Wizard.Plc.Definition;

namespace Wizard.Pages
{
    public class IODefinitionPage : DefinitionDragDropPage
    {
        #region Fields

        /// <summary>
        /// Shared by the setup methods: the integrated block starts at 0, the expanded block at 16,
        /// the expansion board at 64 and each ECAT board at 128 plus 16 per board.
        /// </summary>
        protected List<Plc.Controls.IODefinitionContainer> ioDefinitionContainers = new List<Plc.Controls.IODefinitionContainer>();
        protected Plc.Controls.IODefinitionContainer.Version controlVersion;
        /// <summary>
        /// USB containers go here rather than into ioDefinitionContainers, so the start-number
        /// filters of the other setup methods never pick them up.
        /// </summary>
        protected List<Plc.Controls.IODefinitionContainer> usbIoDefinitionContainers = new List<Plc.Controls.IODefinitionContainer>();

        #endregion Fields

        #region Properties

        public Plc.Controls.IODefinitionContainer.Version ControlVersion { get => controlVersion; }

        public Data Data { get; set; }

        #endregion Properties

        #region Methods

        protected virtual void LoadConfiguration(Plc.Configuration.Manager configuration) => throw new NotImplementedException();
        protected override void SelectPlcDefinition(Plc.Definition definition) => this.Data.Plc.Definitions.Select(definition.Function.Name);
        protected override void UnselectPlcDefinition(Plc.Definition definition)
        {
            // Refreshes here, while selection relies on the base drag handler to refresh after it
            // calls SelectPlcDefinition.
            this.Data.Plc.Definitions.Unselect(definition.Function.Name); RefreshDefinitionListboxes();
        }

        protected void SetupEther1616s(StackPanel stackPanelEther1616s)
        {
            foreach (Ether1616 ether1616 in this.Data.System.Ether1616s)
                AddNewEther1616(ether1616);

            // get all ether1616s, even if they haven't been selected
            List<Plc.Controls.IODefinitionContainer> ether1616s = new List<Plc.Controls.IODefinitionContainer>(ioDefinitionContainers.FindAll
                (x => x.StartingAssignmentNumber != 0));
            // The filter takes every container in the list with a non-zero start, not only those
            // just added, so containers from earlier setup calls are placed in this panel too.
            foreach (Plc.Controls.IODefinitionContainer ioDefinitionContainer in ether1616s)
                stackPanelEther1616s.Children.Add(ioDefinitionContainer);
        }

        protected void SetupIntegratedContainer(Grid gridIntegratedIO)
        {
            Plc.Controls.IODefinitionContainer StandardIO = new Plc.Controls.IODefinitionContainer(this)
            {
                StartingAssignmentNumber = 0,
                ControlBorderBrush = Brushes.Transparent,
                OnBoardIO = true
            };
            // Those two machine flags give 16 onboard points; any other machine gets 8.
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                StandardIO.NumIO = 16;
            else
                StandardIO.NumIO = 8;

            // auto generate a integrated io page so that it's configurable
            ioDefinitionContainers.Add(StandardIO);
            Grid.SetRow(StandardIO, 1);
            // Find returns the first container with start 0, which is the one just added unless an
            // earlier call already put one in the list.
            gridIntegratedIO.Children.Add(ioDefinitionContainers.Find(x => x.StartingAssignmentNumber == 0));
        }

        protected void SetupUsbContainer(StackPanel usbIO, int boardNum)
        {
            // Board 0 starts at 128 + 16 * 4 = 192 and board 1 at 208, each with a 16-number slot
            // of which only 15 points are exposed.
            Plc.Controls.IODefinitionContainer container1 = new Plc.Controls.IODefinitionContainer(this)
            {
                StartingAssignmentNumber = 128 + 16 * (4 + boardNum),
                ControlBorderBrush = Brushes.Transparent,
                NumIO = 15
            };
            usbIoDefinitionContainers.Add(container1);
            usbIO.Children.Add(container1);
        }

        protected void SetupExpandedContainer(StackPanel expandedIO)
        {
            Plc.Controls.IODefinitionContainer container3 = new Plc.Controls.IODefinitionContainer(this)
            {
                StartingAssignmentNumber = 16,
                ControlBorderBrush = Brushes.Transparent,
                OnBoardIO = true,
                NumIO = 16
            };
            ioDefinitionContainers.Add(container3);
            // get all expanded boards, even if they haven't been selected
            List<Plc.Controls.IODefinitionContainer> expandedWBoards = new List<Plc.Controls.IODefinitionContainer>(ioDefinitionContainers.FindAll
                (x => x.StartingAssignmentNumber != 0));
            // The filter skips only start 0, so besides the block at 16 just added, any containers
            // from other setup calls already in the list are placed here as well.
            foreach (Plc.Controls.IODefinitionContainer ioDefinitionContainer in expandedWBoards)
                expandedIO.Children.Add(ioDefinitionContainer);
        }

        protected virtual void UpdateSelectedDefinitions() => throw new NotImplementedException();

        private void AddNewEther1616(Ether1616 ether1616)
        {
            // Device number 2 gives the title A2; the board's IP address becomes the label, and
            // its own StartingIONumber sets where its block begins.
            Plc.Controls.IODefinitionContainer container = new Plc.Controls.IODefinitionContainer(this)
            {
                StartingAssignmentNumber = ether1616.StartingIONumber,
                Title = "A" + ether1616.DeviceNumber.ToString(),
                OnBoardIO = false,
                NumIO = Ether1616.NumberIO,
                BoardLabel = ether1616.IP.ToString(),
                Margin = new Thickness(5, 0, 5, 0)
            };
            ioDefinitionContainers.Add(container);
        }

        protected void SetupPLCEXP1616s(StackPanel stackPanelEther1616s)
        {
            AddNewPLCEXP1616();
            // get all ether1616s, even if they haven't been selected
            List<Plc.Controls.IODefinitionContainer> ether1616s = new List<Plc.Controls.IODefinitionContainer>(ioDefinitionContainers.FindAll
                (x => x.StartingAssignmentNumber != 0));
            // Uses the same non-zero filter, so the expansion block at 64 is placed together with
            // any other non-zero containers already in the list.
            foreach (Plc.Controls.IODefinitionContainer ioDefinitionContainer in ether1616s)
                stackPanelEther1616s.Children.Add(ioDefinitionContainer);
        }

        protected void SetupECAT1616s(StackPanel stackPanelEther1616s)
        {
            for (int i = 0; i < MainWindow.mainWindow.NumberOfECAT1616Attached; i++)
                AddNewECAT1616(i);

            // get all ether1616s, even if they haven't been selected
            List<Plc.Controls.IODefinitionContainer> ether1616s = new List<Plc.Controls.IODefinitionContainer>(ioDefinitionContainers.FindAll
                (x => x.StartingAssignmentNumber != 0 && x.StartingAssignmentNumber!=16));
            // Excludes 0 and 16 so that the integrated and expanded blocks stay out of this panel;
            // with two boards attached, the blocks start at 128 and 144.
            foreach (Plc.Controls.IODefinitionContainer ioDefinitionContainer in ether1616s)
                stackPanelEther1616s.Children.Add(ioDefinitionContainer);
        }


        private void AddNewPLCEXP1616()
        {
            Plc.Controls.IODefinitionContainer container = new Plc.Controls.IODefinitionContainer(this)
            {
                StartingAssignmentNumber = 64,
                Title = "PLCEXP1616",
                OnBoardIO = false,
                NumIO = 16,
                BoardLabel = "",
                Margin = new Thickness(5, 0, 5, 0)
            };
            ioDefinitionContainers.Add(container);
        }
        private void AddNewECAT1616(int boardNumber)
        {
            Plc.Controls.IODefinitionContainer container = new Plc.Controls.IODefinitionContainer(this)
            {
                StartingAssignmentNumber = 128 + 16 * boardNumber,
                Title = "ECAT1616",
                OnBoardIO = false,
                NumIO = 16,
                BoardLabel = "",
                Margin = new Thickness(5, 0, 5, 0)
            };
            ioDefinitionContainers.Add(container);
        }

        #endregion Methods
    }
}
