/*
 * Builds the I/O definition containers for the page and keeps them all in ioDefinitionContainers.
 * The integrated board gets one eight-slot container, and each Ether1616 board in Data.System gets
 * one sixteen-slot container. The two kinds are told apart only by StartingAssignmentNumber. The
 * Ether panel takes the containers with a nonzero number, and the integrated grid takes the first
 * container whose number is zero. A dropped definition is selected in Data.Plc.Definitions by its
 * function name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Wizard.CncSystem;
using Wizard.Plc;
using Wizard.Plc.Configuration;
using Wizard.Plc.Controls;

namespace Wizard.Pages
{
    public class IODefinitionPage : DefinitionDragDropPage
    {
        /// <summary>
        /// Shared by both setup methods. A board whose StartingIONumber is zero is treated as
        /// integrated by both lookups.
        /// </summary>
        protected List<IODefinitionContainer> ioDefinitionContainers = new List<IODefinitionContainer>();
        /// <summary>
        /// Copied into each container when it is created, so it must be set before either setup
        /// method runs.
        /// </summary>
        protected IODefinitionContainer.Version controlVersion;

        /// <summary>
        /// Read by SetupEther1616s and SelectPlcDefinition, so it must be assigned before they are
        /// called.
        /// </summary>
        public Data Data { get; set; }

        protected virtual void LoadConfiguration(Manager configuration)
        {
            throw new NotImplementedException();
        }

        protected override void SelectPlcDefinition(Wizard.Plc.Definition definition)
        {
            Data.Plc.Definitions.Select(definition.Function.Name);
        }

        private int etherCount = 0;
        protected void SetupEther1616s(StackPanel stackPanelEther1616s)
        {
            foreach (var ether in Data.System.Ether1616s)
            {
                AddNewEther1616(ether);
            }

            // The filtered copy keeps the board order of Data.System.Ether1616s, which becomes the
            // panel order.
            List<IODefinitionContainer> EtherContainers =
                new List<IODefinitionContainer>(ioDefinitionContainers.FindAll(x => x.StartingAssignmentNumber != 0));

            foreach (var item in EtherContainers)
            {
                stackPanelEther1616s.Children.Add(item);
            }
        }

        protected void SetupIntegratedContainer(Grid gridIntegratedIO)
        {
            var ioContainer = new IODefinitionContainer(this)
            {
                ControlVersion = controlVersion,
                NumIO = 8,
                ControlBorderBrush = Brushes.Transparent
            };
            ioDefinitionContainers.Add(ioContainer);
            Grid.SetRow(ioContainer, 1);
            // The row is set on the new container first, but the container placed is the first one
            // in the list with a zero starting number.
            gridIntegratedIO.Children.Add(ioDefinitionContainers.Find((IODefinitionContainer x) => x.StartingAssignmentNumber == 0));
        }

        protected virtual void UpdateSelectedDefinitions()
        {
            throw new NotImplementedException();
        }

        private void AddNewEther1616(Ether1616 ether1616)
        {
            // Title is "A" plus the device number and the label is the board's IP text; the
            // starting number comes from the board.
            var ioContainer = new IODefinitionContainer(this)
            {
                StartingAssignmentNumber = ether1616.StartingIONumber,
                Title = "A" + ether1616.DeviceNumber,
                ControlVersion = controlVersion,
                NumIO = 16,
                BoardLabel = ether1616.IP.ToString(),
                Margin = new Thickness(5, 0, 5, 0)
            };
            ioDefinitionContainers.Add(ioContainer);
			etherCount++;
        }
    }
}
