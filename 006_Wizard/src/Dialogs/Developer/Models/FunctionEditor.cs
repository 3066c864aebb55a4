/*
 * Holds the PLC function definitions for the developer editor and groups them by function type for
 * display. Each change follows the same order: edit through the modal EditFunction dialog, export
 * the edited definitions, then rebuild the groups. The rebuild replaces the definitions field with
 * a new Plc.Definitions instance, so the edited instance is passed on only through the export that
 * comes before it. The constructor builds the groups right away, so FunctionTypes is filled from
 * the start.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Wizard.Dialogs.Developer.Views.Dialogs;
using Wizard.Plc.Function;

namespace Wizard.Dialogs.Developer.Models
{
    internal class FunctionEditor : INotifyPropertyChanged
    {
        Plc.Definitions definitions;

        Plc.Definition selectedDefinition;

        public event PropertyChangedEventHandler PropertyChanged;

        Dictionary<string, ObservableCollection<Plc.Definition>> functionTypes;

        /// <summary>
        /// These machine flags are plain properties and raise no change notification.
        /// </summary>
        public bool IsMill { get; set; }

        public bool IsLathe { get; set; }

        public bool IsRouter { get; set; }

        public bool IsPlasma { get; set; }

        public bool IsAll { get; set; }

        public Dictionary<string, ObservableCollection<Plc.Definition>> FunctionTypes
        {
            get => functionTypes;
            set
            {
                functionTypes = value;
                OnPropertyChanged("FunctionTypes");
            }
        }

        public FunctionEditor()
        {
            GenerateFunctionsCollection();
        }

        public Plc.Definition SelectedDefinition
        {
            get => selectedDefinition;
            set
            {
                selectedDefinition = value;
                OnPropertyChanged("SelectedDefinition");
            }
        }

        public void AddNewDefinition(PlcFunction function)
        {
            Plc.Definition definition = new Plc.Definition()
            {
                Function = function,
            };

            // ShowDialog blocks until the dialog closes, so the name check below sees the edits
            // the dialog made to the function.
            EditFunction edit = new EditFunction(definition.Function, false);
            edit.ShowDialog();

            // Only an exactly empty name skips the add. A null name still passes this check.
            if (definition.Function.Name != string.Empty)
            {
                definitions.All.Add(definition);
                ExportFunctions();
                GenerateFunctionsCollection();
            }
        }

        /// <summary>
        /// Needs SelectedDefinition to be set. The change is not exported, so it only lasts until
        /// the next rebuild replaces the definitions.
        /// </summary>
        public void AddToRestrictedTo(int num)
        {
            SelectedDefinition.Function.RestrictedTo.Add(num);
        }

        public void EditDefintion()
        {
            if (selectedDefinition != null)
            {
                EditFunction edit = new EditFunction(selectedDefinition.Function, false);
                edit.ShowDialog();
                // Exports and rebuilds after every dialog close, whatever was done in the dialog.
                ExportFunctions();
                GenerateFunctionsCollection();
            }
        }

        public void ExportFunctions()
        {
            Plc.FunctionsFile.GenerateFrom(definitions);
        }

        public void RemoveDefinition()
        {
            //return early if selecteddefinition is null
            if (selectedDefinition is null)
                return;

            foreach (Plc.Definition definition in definitions.All)
            {
                //remove based on name
                if (definition.Function.Name == selectedDefinition.Function.Name)
                {
                    definitions.All.Remove(definition);
                    ExportFunctions();
                    GenerateFunctionsCollection();
                    // Returning right after Remove stops the loop from going on over the
                    // collection it has just changed.
                    return;
                }
            }
        }

        void GenerateFunctionsCollection()
        {
            // Discards the current instance along with any changes to it that were not exported.
            definitions = new Plc.Definitions();
            // Each group compares the exact runtime type, so a function whose type is derived from
            // one of these six types, or is any other type, lands in no group. Assigning through
            // the property raises FunctionTypes so bound views take up the new groups.
            FunctionTypes = new Dictionary<string, ObservableCollection<Plc.Definition>>
            {
                { "Inputs: General Purpose", new ObservableCollection<Plc.Definition>(definitions.All.Where(x => x.Function.GetType() == typeof(Input))) },
                { "Inputs: Probing", new ObservableCollection<Plc.Definition>(definitions.All.Where(x => x.Function.GetType() == typeof(Probe))) },
                { "Inputs: Limits", new ObservableCollection<Plc.Definition>(definitions.All.Where(x => x.Function.GetType() == typeof(Limit))) },
                { "Inputs: Home Limits", new ObservableCollection<Plc.Definition>(definitions.All.Where(x => x.Function.GetType() == typeof(HomeLimit))) },
                { "Inputs: Homes", new ObservableCollection<Plc.Definition>(definitions.All.Where(x => x.Function.GetType() == typeof(Home))) },
                { "Outputs: General Purpose", new ObservableCollection<Plc.Definition>(
                    definitions.All.ToList().FindAll(x => x.Function.GetType() == typeof(Output))
                    )
                }
            };
        }

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke
            (
                this,
                new PropertyChangedEventArgs(name)
            );
        }
    }
}
