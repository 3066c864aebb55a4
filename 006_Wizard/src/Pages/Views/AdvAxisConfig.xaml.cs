/*
 * Shows and edits the step, direction, enable and quadrature inversion flags for six axes, plus a
 * charge pump value. The constructor attaches visibility bindings, hides or collapses controls
 * depending on the board flags on the main window, and then calls Load. Load copies the flags from
 * the Data model into the check boxes and reconciles the charge pump value with the PLC output
 * selection. Save copies the check boxes back into the same Data object and repeats that
 * reconciliation on the typed value. Refresh re-reads the main window's parameter visibility into
 * the two holders used as binding sources.
 */
namespace Wizard.Pages.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System;
    using System.CodeDom.Compiler;
    using System.Windows.Data;
    using System.Runtime.CompilerServices;
    using System.Windows.Media.TextFormatting;

    using Wizard;
    using Wizard.Utility;
    using Wizard.Utility.Validation;
    using Wizard.Pages;
    using Wizard.Pages.Views;
    using System.Diagnostics.Eventing.Reader;


    /// <summary>
    /// Interaction logic for AdvAxisConfig.xaml
    /// </summary>
    public partial class AdvAxisConfig : Page, IWizardPage
    {
        /// <StructureFileInterface mode="General Access">
        ///   <summary>
        ///     Field for holding data (persistent)
        ///   </summary>
        /// </StructureFileInterface>
        private Data data;
        /// <summary>
        /// Set to true when the PLC definition list has a selected Output definition whose display
        /// name is "ChargePump". Load and Save use it to decide whether the charge pump value is
        /// forced to 0 or to its default.
        /// </summary>
        private bool charge_selected = false;
        /// <summary>
        /// Binding source for the visibility of the inversion parameter text block.
        /// </summary>
        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// Binding source for the visibility of the charge pump parameter text block; LoadAcornSix
        /// also sets its MillVisibility.
        /// </summary>
        private readonly ParmVisibility acornVisibility = new ParmVisibility();
        /// <Constructor type="user-defined">
        ///   <ParameterList>
        ///     <Parameter name="data">
        ///         The populated Data object model instance
        ///     </Parameter>
        ///   </ParameterList>
        /// </Constructor>
        public AdvAxisConfig(Data data)
        {
            // Must run first, because every later step reads or changes controls that are created
            // from the XAML here.
            InitializeComponent();
            // Bindings are attached before LoadAcornSix and Load so their sources already hold the
            // main window's visibility when the other values are set.
            SetBindings();
            LoadAcornSix();
            // Runs last, so the charge pump text and check box states are filled in after the
            // visibility of the controls has been decided.
            Load(data);
        }

        private void LoadAcornSix()
        {
            // On either board flag, the charge pump controls are Hidden, so they keep their layout
            // space. On all other boards, the axis 5 and 6 inversion controls and every quadrature
            // control are Collapsed instead, so they take no space.
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
            {
                LabelChargePump.Visibility = Visibility.Hidden;
                TextBlockChargePump.Visibility = Visibility.Hidden;
                TextBlockChargePumpinfo.Visibility = Visibility.Hidden;
                TextBoxChargePump.Visibility = Visibility.Hidden;
                acornVisibility.MillVisibility = Visibility.Collapsed;
            }
            else
            {
                // hide other elements
                inversionAxis5TextBlock.Visibility = Visibility.Collapsed;
                inversionAxis6TextBlock.Visibility = Visibility.Collapsed;
                axis5stepCheck.Visibility = Visibility.Collapsed;
                axis6stepCheck.Visibility = Visibility.Collapsed;
                axis5enableCheck.Visibility = Visibility.Collapsed;
                axis6enableCheck.Visibility = Visibility.Collapsed;
                axis5directionCheck.Visibility = Visibility.Collapsed;
                axis6directionCheck.Visibility = Visibility.Collapsed;

                // These quadrature controls are collapsed for all six axes on boards without
                // either flag.
                axis1quadratureCheck.Visibility = Visibility.Collapsed;
                axis2quadratureCheck.Visibility = Visibility.Collapsed;
                axis3quadratureCheck.Visibility = Visibility.Collapsed;
                axis4quadratureCheck.Visibility = Visibility.Collapsed;
                axis5quadratureCheck.Visibility = Visibility.Collapsed;
                axis6quadratureCheck.Visibility = Visibility.Collapsed;

                acornVisibility.MillVisibility = Visibility.Visible;
            }
        }
        /// <StructureFileInterface mode="User Read/Write">
        ///   <Overview>
        ///     Load the data object instance
        ///   </Overview>
        /// </StructureFileInterface>
        ///   <ParameterList>
        ///     <Parameter name="data">
        ///         The populated Data object model instance
        ///     </Parameter>
        ///   </ParameterList>
        public void Load(Data data)
        {
            // Keeps the reference, so Save writes back into this same object rather than a copy.
            this.data = data;

            axis1StepInvertCheck.IsChecked = this.data.Axis1.IsStepInverted;
            axis1DirectionInvertCheck.IsChecked = data.Axis1.IsDirectionInverted;
            axis1EnableInvertCheck.IsChecked = data.Axis1.IsEnableInverted;
            axis1QuadCheck.IsChecked = data.Axis1.IsQuadratureInverted;

            axis2StepInvertCheck.IsChecked = data.Axis2.IsStepInverted;
            axis2DirectionInvertCheck.IsChecked = data.Axis2.IsDirectionInverted;
            axis2EnableInvertCheck.IsChecked = data.Axis2.IsEnableInverted;
            axis2QuadCheck.IsChecked = data.Axis2.IsQuadratureInverted;

            axis3StepInvertCheck.IsChecked = data.Axis3.IsStepInverted;
            axis3DirectionInvertCheck.IsChecked = data.Axis3.IsDirectionInverted;
            axis3EnableInvertCheck.IsChecked = data.Axis3.IsEnableInverted;
            axis3QuadCheck.IsChecked = data.Axis3.IsQuadratureInverted;

            axis4StepInvertCheck.IsChecked = data.Axis4.IsStepInverted;
            axis4DirectionInvertCheck.IsChecked = data.Axis4.IsDirectionInverted;
            axis4EnableInvertCheck.IsChecked = data.Axis4.IsEnableInverted;
            axis4QuadCheck.IsChecked = data.Axis4.IsQuadratureInverted;

            axis5StepInvertCheck.IsChecked = data.Axis5.IsStepInverted;
            axis5DirectionInvertCheck.IsChecked = data.Axis5.IsDirectionInverted;
            axis5EnableInvertCheck.IsChecked = data.Axis5.IsEnableInverted;
            axis5QuadCheck.IsChecked = data.Axis5.IsQuadratureInverted;

            axis6StepInvertCheck.IsChecked = data.Axis6.IsStepInverted;
            axis6DirectionInvertCheck.IsChecked = data.Axis6.IsDirectionInverted;
            axis6EnableInvertCheck.IsChecked = data.Axis6.IsEnableInverted;
            axis6QuadCheck.IsChecked = data.Axis6.IsQuadratureInverted;

            // The scan reads the PLC definitions through MainWindow.data, not through the data
            // parameter. Only definitions whose Function is a Plc.Function.Output are considered.
            var ChargePump_def = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Plc.Function.Output);

            foreach (var item in ChargePump_def)
            {
                if (item.Function.DisplayName == "ChargePump")
                {
                    if (item.IsSelected == true)
                    {
                        charge_selected = true;
                    }
                }
            }
            // Examples: a stored 0 with ChargePump selected becomes 96, and a stored 50 with it
            // unselected becomes 0. A stored 50 with it selected, or a stored 0 with it
            // unselected, is left unchanged.
            if (data.AxisConfig.chargePump == 0 && charge_selected == true)
            {
                data.AxisConfig.chargePump = 96;
            }
            else if (data.AxisConfig.chargePump != 0 && charge_selected == false)
            {
                data.AxisConfig.chargePump = 0;
            }
            
            // The text box shows the value after reconciliation, not necessarily the one that was
            // stored in the model.
            TextBoxChargePump.Text = data.AxisConfig.chargePump.ToString();
        }



        /// <StructureFileInterface mode="System Write">
        ///   <Overview>
        ///     User data update callback.
        ///   </Overview>
        /// </StructureFileInterface>
        public bool Save()
        {
            // IsChecked is a nullable bool. Value throws InvalidOperationException if a check box
            // is in the indeterminate state.
            data.Axis1.IsStepInverted = axis1StepInvertCheck.IsChecked.Value;
            data.Axis1.IsDirectionInverted = axis1DirectionInvertCheck.IsChecked.Value;
            data.Axis1.IsEnableInverted = axis1EnableInvertCheck.IsChecked.Value;
            data.Axis1.IsQuadratureInverted = axis1QuadCheck.IsChecked.Value;

            data.Axis2.IsStepInverted = axis2StepInvertCheck.IsChecked.Value;
            data.Axis2.IsDirectionInverted = axis2DirectionInvertCheck.IsChecked.Value;
            data.Axis2.IsEnableInverted = axis2EnableInvertCheck.IsChecked.Value;
            data.Axis2.IsQuadratureInverted = axis2QuadCheck.IsChecked.Value;

            data.Axis3.IsStepInverted = axis3StepInvertCheck.IsChecked.Value;
            data.Axis3.IsDirectionInverted = axis3DirectionInvertCheck.IsChecked.Value;
            data.Axis3.IsEnableInverted = axis3EnableInvertCheck.IsChecked.Value;
            data.Axis3.IsQuadratureInverted = axis3QuadCheck.IsChecked.Value;

            data.Axis4.IsStepInverted = axis4StepInvertCheck.IsChecked.Value;
            data.Axis4.IsDirectionInverted = axis4DirectionInvertCheck.IsChecked.Value;
            data.Axis4.IsEnableInverted = axis4EnableInvertCheck.IsChecked.Value;
            data.Axis4.IsQuadratureInverted = axis4QuadCheck.IsChecked.Value;

            data.Axis5.IsStepInverted = axis5StepInvertCheck.IsChecked.Value;
            data.Axis5.IsDirectionInverted = axis5DirectionInvertCheck.IsChecked.Value;
            data.Axis5.IsEnableInverted = axis5EnableInvertCheck.IsChecked.Value;
            data.Axis5.IsQuadratureInverted = axis5QuadCheck.IsChecked.Value;

            data.Axis6.IsStepInverted = axis6StepInvertCheck.IsChecked.Value;
            data.Axis6.IsDirectionInverted = axis6DirectionInvertCheck.IsChecked.Value;
            data.Axis6.IsEnableInverted = axis6EnableInvertCheck.IsChecked.Value;
            data.Axis6.IsQuadratureInverted = axis6QuadCheck.IsChecked.Value;

            data.AxisConfig.chargePump = Convert.ToDouble(TextBoxChargePump.Text);
            // Reset before the rescan, so an output that was deselected since Load no longer
            // counts as selected.
            charge_selected = false;
            
            var ChargePump_def = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Plc.Function.Output);

            foreach (var item in ChargePump_def)
            {
                if (item.Function.DisplayName == "ChargePump")
                {
                    if (item.IsSelected == true)
                    {
                        charge_selected = true;
                    }
                }
            }
            // Same rule as in Load, now applied to the typed value: typing 0 while ChargePump is
            // selected stores 96, and any non-zero entry stores 0 when it is not selected.
            if (data.AxisConfig.chargePump == 0 && charge_selected == true)
            {
                data.AxisConfig.chargePump = 96;
            }
            else if(data.AxisConfig.chargePump != 0 && charge_selected == false)
            {
                data.AxisConfig.chargePump = 0;
            }

            // Every path that reaches this point reports success; no value is rejected here.
            return true;
        }


        /// <Method name="TextBoxDriveFaultTimeoutTime_TextChanged">
        ///   <Overview>
        ///     Event handler for TextBoxDriveFaultTimeoutTime's TextChanged event.
        ///   </Overview>
        /// </Method>
        private void TextBoxDriveFaultTimeoutTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The cast assumes the handler is attached only to a TextBox. The box is passed by ref
            // to the integer validator.
            var textBox = (TextBox)sender;
            Utility.Validation.Number.ValidateTextBoxInputAsInteger(ref textBox);
        }

        /// <Method name="SetBindings">
        ///   <Overview>
        ///     Centralize all the bindings to be done.
        ///   </Overview>
        /// </Method>
        private void SetBindings()
        {
            // Both holders start from the main window's current parameter visibility before the
            // bindings are created.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            acornVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // Each binding names a property on its holder. The holder objects become the sources
            // on the next lines.
            var parmVisibilityBinding = new Binding("ParameterVisibility");
            var acornVisibilityBinding = new Binding("MillParmVisibility");

            parmVisibilityBinding.Source = this.parmVisibility;
            acornVisibilityBinding.Source = this.acornVisibility;

            // The inversion text block follows parmVisibility, and the charge pump text block
            // follows acornVisibility.
            this.inversionParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);
            this.chargePumpParmValue.SetBinding(TextBlock.VisibilityProperty, acornVisibilityBinding);

        }
        public void Refresh()
        {
            // Re-reads the main window's parameter visibility into the two holders that
            // SetBindings attached as binding sources.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            acornVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }
    }
}
