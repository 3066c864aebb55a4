/*
 * Shows one PlcFunction, supplied as the DataContext, and mirrors its machine types onto the four
 * machine checkboxes. CanEdit is a bindable flag that raises PropertyChanged on every set, so
 * bindings to it refresh.
 */
using System.Windows;
using System.Windows.Controls;
using Wizard.Plc.Function;
using System.ComponentModel;

namespace Wizard.Dialogs.Developer.Controls
{
    /// <summary>
    /// Interaction logic for PlcFunctionView.xaml
    /// </summary>
    public partial class PlcFunctionView : UserControl , INotifyPropertyChanged
    {
        bool canEdit;

        public event PropertyChangedEventHandler PropertyChanged;

        public PlcFunctionView()
        {
            InitializeComponent();
        }

        public bool CanEdit
        {
            get => canEdit;
            set
            {
                canEdit = value;
                // The name must match the property name exactly, or bindings to CanEdit never see
                // the change.
                OnPropertyChanged("CanEdit");
            }
        }

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke
            (
                this,
                new PropertyChangedEventArgs(name)
            );
        }

        /// <summary>
        /// Only sets the checkboxes; nothing in this class writes checkbox changes back to the
        /// function.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PlcFunction data = this.DataContext as PlcFunction;

            // A DataContext that is null or not a PlcFunction leaves the checkboxes as they were.
            if (data == null)
                return;

            // Every recognised case sets all four boxes, so each entry overwrites the one before
            // it and the last recognised entry decides the result. For example, Machine = [Mill,
            // Lathe] leaves only Lathe checked. An empty list changes nothing.
            foreach (var machine in data.Machine)
            {
                switch (machine)
                {
                    case MachineType.Mill:
                        CheckBoxMill.IsChecked = true;
                        CheckBoxLathe.IsChecked = false;
                        CheckBoxRouter.IsChecked = false;
                        CheckBoxPlasma.IsChecked = false;
                        break;
                    case MachineType.Lathe:
                        CheckBoxMill.IsChecked = false;
                        CheckBoxLathe.IsChecked = true;
                        CheckBoxRouter.IsChecked = false;
                        CheckBoxPlasma.IsChecked = false;
                        break;
                    case MachineType.Router:
                        CheckBoxMill.IsChecked = false;
                        CheckBoxLathe.IsChecked = false;
                        CheckBoxRouter.IsChecked = true;
                        CheckBoxPlasma.IsChecked = false;
                        break;
                    case MachineType.Plasma:
                        CheckBoxMill.IsChecked = false;
                        CheckBoxLathe.IsChecked = false;
                        CheckBoxRouter.IsChecked = false;
                        CheckBoxPlasma.IsChecked = true;
                        break;
                    // All checks Mill, Lathe, Router and Plasma.
                    case MachineType.All:
                        CheckBoxMill.IsChecked = true;
                        CheckBoxLathe.IsChecked = true;
                        CheckBoxRouter.IsChecked = true;
                        CheckBoxPlasma.IsChecked = true;
                        break;
                    // Unrecognised values leave the boxes as the previous entries set them.
                    default:
                        break;
                }
            }
        }
    }
}
