/*
 * Shows the touch plate settings page, where the user picks one of three plate kinds, edits its
 * dimensions and the probing rates, and the values move between the shared Data object, the global
 * MainWindow.wizardSettings and the text boxes. The constructor sets up the bindings, fills the
 * combo box, calls Load, loads the two SVG images, attaches the lost-focus number checks and then
 * shows the grid for the loaded plate kind. Save parses the text boxes back. Only the selected
 * kind's dimensions go into data.TouchPlate, but every kind's dimensions go into
 * wizardSettings.Extras. ResetToDefaultClick refills the controls from the default values, scaled
 * to the current unit.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Svg2Xaml;
using Wizard.Resources.Strings;
using Wizard.Utility;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for TouchPlate.xaml
    /// </summary>
    public partial class TouchPlate : Page, IWizardPage
    {
        /// <summary>
        /// Assigned by Load and read by Save, so Load must have run before Save is called; the
        /// constructor makes sure of this.
        /// </summary>
        private Data data;

        // Set this parameter to control the display of the complementary Parameter Values
        private readonly ParmVisibility parmVisibility = new ParmVisibility();

        /// <summary>
        /// The order must match TouchPlateTypes, because SelectedIndex is cast to and from that
        /// enum in Load, Save and ComboBoxTouchPlateType_LostFocus.
        /// </summary>
        private readonly string[] touchPlateDevices = { "Define Your Own", "AvidCNC Touch Plate", "Surface Plate" };

        public TouchPlate(Data data)
        {
            InitializeComponent();
            SetBindings();

            // Filled before Load so that the SelectedIndex that Load assigns points at an existing
            // item.
            ComboBoxTouchPlateType.ItemsSource = touchPlateDevices;
            Load(data);

            Assembly assembly = Assembly.GetExecutingAssembly();
            // These are manifest resource names of embedded SVG files; GetManifestResourceStream
            // returns null when no resource has the given name.
            Stream genericStream = assembly.GetManifestResourceStream("Wizard.Resources.Images.generic_touch_plate.svg");
            Stream avidStream = assembly.GetManifestResourceStream("Wizard.Resources.Images.avid_touch_plate.svg");

            // Load the svg as a DrawingImage (Drawings are Vector images, similar objects from the 'normal' Image).
            DrawingImage genericTouchPlateSVGImage = SvgReader.Load(genericStream);
            DrawingImage avidTouchPlateSVGImage = SvgReader.Load(avidStream);

            // Set the converted image as your image source.
            GenericTouchPlateImage.Source = genericTouchPlateSVGImage;
            AvidTouchPlateImage.Source = avidTouchPlateSVGImage;

            // The diameter and bore inputs get their own handlers because those also copy the
            // checked value into their echo fields; the other inputs use the shared
            // Number.IsTextBoxTextDouble check.
            GenericDiameterInput.LostFocus += GenericDiameterLostFocus;
            GenericHeightInput.LostFocus += Number.IsTextBoxTextDouble;

            AvidDiameterInput.LostFocus += AvidDiameterLostFocus;
            AvidThicknessInput.LostFocus += Number.IsTextBoxTextDouble;
            AvidHeightInput.LostFocus += Number.IsTextBoxTextDouble;

            TextBoxFastRate.LostFocus += Number.IsTextBoxTextDouble;
            TextBoxSlowRate.LostFocus += Number.IsTextBoxTextDouble;
            TextBoxMaxDistance.LostFocus += Number.IsTextBoxTextDouble;
            TextBoxRetractDistance.LostFocus += Number.IsTextBoxTextDouble;

            SurfacePlateHeightInput.LostFocus += Number.IsTextBoxTextDouble;

            GenericBoreInput.LostFocus += GenericBoreLostFocus;

            // Called directly with null arguments, which the handler never reads, so that the grid
            // matching the SelectedIndex set in Load is visible from the start.
            ComboBoxTouchPlateType_LostFocus(null, null);
        }

        /// <summary>
        /// Copies probing values from data and per-kind plate dimensions from wizardSettings into
        /// the controls, and points the diameter and bore echo fields at the same text.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data;

            TextBoxFastRate.Text = data.TouchPlate.FastRate.ToString();
            TextBoxSlowRate.Text = data.TouchPlate.SlowRate.ToString();
            TextBoxMaxDistance.Text = data.TouchPlate.MaxDistance.ToString();
            TextBoxRetractDistance.Text = data.TouchPlate.RetractDistance.ToString();
            ComboBoxGenericBore.IsChecked = data.TouchPlate.BoreEnabled;

            // A checked box means NormallyOpen; any other input type leaves the box unchecked.
            ComboBoxInputStateWhenTripped.IsChecked = data.TouchPlate.TouchPlateInputType == InputType.NormallyOpen;

            GenericDiameterEcho.Text = GenericDiameterInput.Text = MainWindow.wizardSettings.Extras.TouchPlate.GenericTouchPlate.Diameter.ToString();
            AvidDiameterInput.Text = AvidDiameterEcho.Text = MainWindow.wizardSettings.Extras.TouchPlate.AvidTouchPlate.Diameter.ToString();
            GenericHeightInput.Text = MainWindow.wizardSettings.Extras.TouchPlate.GenericTouchPlate.Height.ToString();
            AvidHeightInput.Text = MainWindow.wizardSettings.Extras.TouchPlate.AvidTouchPlate.Height.ToString();
            GenericBoreInput.Text = GenericBoreEcho.Text = MainWindow.wizardSettings.Extras.TouchPlate.GenericTouchPlate.Bore.ToString();
            AvidThicknessInput.Text = MainWindow.wizardSettings.Extras.TouchPlate.AvidTouchPlate.Thickness.ToString();
            SurfacePlateHeightInput.Text = MainWindow.wizardSettings.Extras.TouchPlate.SurfacePlate.Height.ToString();
            // The stored enum value becomes the combo index, so it relies on the order of
            // touchPlateDevices.
            ComboBoxTouchPlateType.SelectedIndex = (int)MainWindow.wizardSettings.TouchPlateType;
            ComboBoxTouchPlateWarning.IsChecked = data.Probing.ProbeWarning;

            // The PLC input text is only written when a TouchPlateTripped definition is selected;
            // otherwise it keeps whatever the control already shows.
            if (data.Plc.Definitions.IsSelected(DefinitionTypes.TouchPlateTripped))
            {
                TextboxTouchPlatePLCInput.Text = "Input " + data.Plc.Definitions.FindIONumber(DefinitionTypes.TouchPlateTripped);
            }
        }

        public bool Save()
        {
            data.TouchPlate.FastRate = Convert.ToDouble(TextBoxFastRate.Text);
            data.TouchPlate.SlowRate = Convert.ToDouble(TextBoxSlowRate.Text);
            data.TouchPlate.MaxDistance = Convert.ToDouble(TextBoxMaxDistance.Text);
            data.TouchPlate.RetractDistance = Convert.ToDouble(TextBoxRetractDistance.Text);
            // GetValueOrDefault maps an indeterminate (null) check state to false, so that case
            // saves as NormallyClosed.
            data.TouchPlate.TouchPlateInputType = ComboBoxInputStateWhenTripped.IsChecked.GetValueOrDefault() ? InputType.NormallyOpen : InputType.NormallyClosed;
            data.Probing.ProbeWarning = (bool)ComboBoxTouchPlateWarning.IsChecked;

            // If nothing is selected, the index is -1, no switch case matches and data.TouchPlate
            // keeps its previous dimensions, although the value is still stored in the settings.
            TouchPlateTypes selectedTouchPlateType = (TouchPlateTypes)ComboBoxTouchPlateType.SelectedIndex;
            MainWindow.wizardSettings.TouchPlateType = selectedTouchPlateType;
            switch (selectedTouchPlateType)
            {
                case TouchPlateTypes.DefineYourOwn:
                    data.TouchPlate.Diameter = Convert.ToDouble(GenericDiameterInput.Text);
                    data.TouchPlate.WallHeight = Convert.ToDouble(GenericHeightInput.Text);
                    // For a self-defined plate, the bore input is stored as WallThickness.
                    data.TouchPlate.WallThickness = Convert.ToDouble(GenericBoreInput.Text);
                    data.TouchPlate.InsideTouch = false;
                    data.TouchPlate.BoreEnabled = (bool)ComboBoxGenericBore.IsChecked;
                    data.TouchPlate.SurfacePlate = false;
                    break;

                case TouchPlateTypes.AvidCNC:
                    data.TouchPlate.Diameter = Convert.ToDouble(AvidDiameterInput.Text);
                    data.TouchPlate.WallHeight = Convert.ToDouble(AvidHeightInput.Text);
                    data.TouchPlate.WallThickness = Convert.ToDouble(AvidThicknessInput.Text);
                    // The AvidCNC kind always uses inside touch and bore probing, whatever the
                    // generic bore checkbox says.
                    data.TouchPlate.InsideTouch = true;
                    data.TouchPlate.BoreEnabled = true;
                    data.TouchPlate.SurfacePlate = false;
                    break;
                case TouchPlateTypes.SurfacePlate:
                    // A surface plate has only a height, so diameter and thickness are zeroed and
                    // both probe flags are cleared.
                    data.TouchPlate.Diameter = 0.0;
                    data.TouchPlate.WallHeight = Convert.ToDouble(SurfacePlateHeightInput.Text);
                    data.TouchPlate.WallThickness = 0.0;
                    data.TouchPlate.InsideTouch = false;
                    data.TouchPlate.BoreEnabled = false;
                    data.TouchPlate.SurfacePlate = true;
                    break;
            }

            // Every kind's inputs are saved, not just the selected one, so switching kinds later
            // brings back the values entered earlier.
            MainWindow.wizardSettings.Extras.TouchPlate.GenericTouchPlate.Diameter = Convert.ToDouble(GenericDiameterInput.Text);
            MainWindow.wizardSettings.Extras.TouchPlate.AvidTouchPlate.Diameter = Convert.ToDouble(AvidDiameterInput.Text);
            MainWindow.wizardSettings.Extras.TouchPlate.GenericTouchPlate.Height = Convert.ToDouble(GenericHeightInput.Text);
            MainWindow.wizardSettings.Extras.TouchPlate.AvidTouchPlate.Height = Convert.ToDouble(AvidHeightInput.Text);
            MainWindow.wizardSettings.Extras.TouchPlate.GenericTouchPlate.Bore = Convert.ToDouble(GenericBoreInput.Text);
            MainWindow.wizardSettings.Extras.TouchPlate.AvidTouchPlate.Thickness = Convert.ToDouble(AvidThicknessInput.Text);
            MainWindow.wizardSettings.Extras.TouchPlate.SurfacePlate.Height = Convert.ToDouble(SurfacePlateHeightInput.Text);

            return true;
        }

        /// <summary>
        /// Reads ParametersVisible again into the same parmVisibility object that the bindings from
        /// SetBindings use as their source.
        /// </summary>
        public void Refresh()
        {
            // Parameters On/Off
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// Shows exactly one of the three option grids for the selected kind; an index outside the
        /// enum leaves the visibility unchanged.
        /// </summary>
        private void ComboBoxTouchPlateType_LostFocus(object sender, RoutedEventArgs e)
        {
            switch ((TouchPlateTypes)ComboBoxTouchPlateType.SelectedIndex)
            {
                case TouchPlateTypes.DefineYourOwn:
                    GenericTouchPlateGrid.Visibility = Visibility.Visible;
                    AvidTouchPlateGrid.Visibility = Visibility.Collapsed;
                    SurfacePlateGrid.Visibility = Visibility.Collapsed;
                    break;
                case TouchPlateTypes.AvidCNC:
                    GenericTouchPlateGrid.Visibility = Visibility.Collapsed;
                    AvidTouchPlateGrid.Visibility = Visibility.Visible;
                    SurfacePlateGrid.Visibility = Visibility.Collapsed;
                    break;
                case TouchPlateTypes.SurfacePlate:
                    GenericTouchPlateGrid.Visibility = Visibility.Collapsed;
                    AvidTouchPlateGrid.Visibility = Visibility.Collapsed;
                    SurfacePlateGrid.Visibility = Visibility.Visible;
                    break;
            }
        }

        #region Bindings

        private void SetBindings()
        {
            //Parameters On/Off
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // One Binding instance is shared by all eight parameter value controls, so they all
            // follow the same ParameterVisibility value.
            Binding parmVisibilityBinder = new Binding("ParameterVisibility") { Source = parmVisibility };
            touchPlateTypeParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            genericBoreParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            fastRateParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            slowRateParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            maxDistanceParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            retractDistanceParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            touchPlateWarningParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
            inputStateWhenTrippedParmValue.SetBinding(VisibilityProperty, parmVisibilityBinder);
        }

        #endregion Bindings

        /// <summary>
        /// Empty text or text that double.TryParse (current culture) rejects shows an error and
        /// resets the input to "0". The echo field is then updated either way, so "abc" leaves both
        /// fields showing "0" and "1.5" shows "1.5" in both.
        /// </summary>
        private void AvidDiameterLostFocus(object sender, RoutedEventArgs e)
        {
            bool result = false;
            string text = AvidDiameterInput.Text;
            if (text.Length > 0)
            {
                result = double.TryParse(text, out _);
            }

            if (!result)
            {
                MessageUtils.ShowErrorMessage(Messages.DoubleMessage);
                AvidDiameterInput.Text = "0";
            }

            AvidDiameterEcho.Text = AvidDiameterInput.Text;
        }

        /// <summary>
        /// Works the same way as AvidDiameterLostFocus, but for the generic diameter input and its
        /// echo field.
        /// </summary>
        private void GenericDiameterLostFocus(object sender, RoutedEventArgs e)
        {
            bool result = false;
            string text = GenericDiameterInput.Text;
            if (text.Length > 0)
            {
                result = double.TryParse(text, out _);
            }

            if (!result)
            {
                MessageUtils.ShowErrorMessage(Messages.DoubleMessage);
                GenericDiameterInput.Text = "0";
            }

            GenericDiameterEcho.Text = GenericDiameterInput.Text;
        }

        /// <summary>
        /// Works the same way as the diameter handlers, but for the generic bore input and its echo
        /// field.
        /// </summary>
        private void GenericBoreLostFocus(object sender, RoutedEventArgs e)
        {
            bool result = false;
            string text = GenericBoreInput.Text;
            if (text.Length > 0)
            {
                result = double.TryParse(text, out _);
            }

            if (!result)
            {
                MessageUtils.ShowErrorMessage(Messages.DoubleMessage);
                GenericBoreInput.Text = "0";
            }

            GenericBoreEcho.Text = GenericBoreInput.Text;
        }

        /// <summary>
        /// Only fills the text boxes. The combo box, the checkboxes, data and settings stay as they
        /// are until Save runs.
        /// </summary>
        private void ResetToDefaultClick(object sender, RoutedEventArgs e)
        {
            // The defaults are multiplied by 25.4, the inch-to-millimetre factor, unless
            // MainWindow.data is Imperial, so a default of 0.5 becomes "12.7" in metric. The unit
            // is read from MainWindow.data, not from this page's data field.
            double toUnit = MainWindow.data.Units == Unit.Imperial ? 1.0 : 25.4;
            var defaults = new Defaults.TouchPlateDefaults();
            GenericDiameterEcho.Text = GenericDiameterInput.Text = (defaults.GenericTouchPlate.Diameter * toUnit).ToString();
            GenericHeightInput.Text = (defaults.GenericTouchPlate.Height * toUnit).ToString();
            GenericBoreEcho.Text = GenericBoreInput.Text = (defaults.GenericTouchPlate.Bore * toUnit).ToString();
            AvidDiameterEcho.Text = AvidDiameterInput.Text = (defaults.AvidTouchPlate.Diameter * toUnit).ToString();
            AvidThicknessInput.Text = (defaults.AvidTouchPlate.Thickness * toUnit).ToString();
            AvidHeightInput.Text = (defaults.AvidTouchPlate.Height * toUnit).ToString();
            TextBoxFastRate.Text = (defaults.FastRate * toUnit).ToString();
            TextBoxSlowRate.Text = (defaults.SlowRate * toUnit).ToString();
            TextBoxMaxDistance.Text = (defaults.MaxDistance * toUnit).ToString();
            TextBoxRetractDistance.Text = (defaults.RetractDistance * toUnit).ToString();
            SurfacePlateHeightInput.Text = (defaults.SurfacePlate.Height * toUnit).ToString();
        }
    }
}
