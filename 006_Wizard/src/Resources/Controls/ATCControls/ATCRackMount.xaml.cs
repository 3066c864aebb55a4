/*
 * Wizard page for a rack-mounted automatic tool changer. Load copies the rack-mount settings from
 * the shared Data object into the controls, and Save writes them back. HandleSettings keeps the
 * layout in step with the user's choices. Each tool bin appears as a RackMountScreen row in an
 * observable collection; HandleSettings grows or shrinks that collection and seeds new rows from
 * Data.RackMountBins. Three ParmVisibility objects drive the parameter-value labels through
 * bindings set once in the constructor and updated by Refresh. Load has to run before Save or a
 * resize, because both read the stored data.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Wizard.Pages;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for RackMount.xaml
    /// </summary>
    public partial class RackMount : UserControl, IWizardPage
    {
        /// <summary>
        /// Rows shown in the bin grid; row i edits data.RackMountBins[i], and Save writes back only
        /// as many bins as there are rows.
        /// </summary>
        public ObservableCollection<RackMountScreen> RackMountScreenData { get; set; }
        private Data data;
        /// <summary>
        /// Number of rows currently in RackMountScreenData; it starts at 0, so the first resize
        /// builds every row.
        /// </summary>
        private int lastNumBins;
        /// <summary>
        /// parmVis feeds the general parameter labels, forkVis the engage and disengage speed
        /// labels, and holeVis the hole speed label.
        /// </summary>
        readonly ParmVisibility parmVis = new ParmVisibility();
        readonly ParmVisibility forkVis = new ParmVisibility();
        readonly ParmVisibility holeVis = new ParmVisibility();

        public RackMount()
        {
            InitializeComponent();
            SetBindings();
            DataContext = this;

            RackMountScreenData = new ObservableCollection<RackMountScreen>();
            if (MainWindow.mainWindow.IsRouter)
            {
                // On a router the menu path in the instruction text is rewritten to point at the
                // tool library; the text must contain that exact path for Replace to change
                // anything.
                RackMountPathInstruction.Text = RackMountPathInstruction.Text.Replace("F1(Setup) → F3(Config)", "F5(Tool/ATC) → F8(Tool Library)");
            }
        }

        public void Load(Data data)
        {
            this.data = data;
            holdingconfigCheckbox.IsChecked = data.ATCSetup.RackMount.HoldingConfig;

            // If the stored method matches none of the three cases, the radio buttons keep
            // whatever state they already had.
            if (data.ATCSetup.RackMount.ToolLengthMethod == RackMountToolLengthMethod.FixedTTPOS)
            {
                FixedTTOffsetRadio.IsChecked = true;
                SurfacePlateRadio.IsChecked = false;
                NotMeasureToolChangeRadio.IsChecked = false;
            }
            else if (data.ATCSetup.RackMount.ToolLengthMethod == RackMountToolLengthMethod.SurfacePlate)
            {
                FixedTTOffsetRadio.IsChecked = false;
                SurfacePlateRadio.IsChecked = true;
                NotMeasureToolChangeRadio.IsChecked = false;
            }
            else if (data.ATCSetup.RackMount.ToolLengthMethod == RackMountToolLengthMethod.NONE)
            {
                FixedTTOffsetRadio.IsChecked = false;
                SurfacePlateRadio.IsChecked = false;
                NotMeasureToolChangeRadio.IsChecked = true;
            }

            engageSpeedInput.Text = data.ATCSetup.RackMount.EngageSpeed.ToString();
            disengageSpeedInput.Text = data.ATCSetup.RackMount.DisengageSpeed.ToString();
            holeSpeedInput.Text = data.ATCSetup.RackMount.HoleSpeed.ToString();
            zHeightFlyoverInput.Text = data.ATCSetup.RackMount.ZHeightFlyover.ToString();
        }

        public void Refresh()
        {
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            forkVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            holeVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        public bool Save()
        {
            data.ATCSetup.RackMount.HoldingConfig = holdingconfigCheckbox.IsChecked.Value;
            // If no radio button is checked, the stored method is left unchanged.
            if (FixedTTOffsetRadio.IsChecked.Value)
            {
                data.ATCSetup.RackMount.ToolLengthMethod = RackMountToolLengthMethod.FixedTTPOS;
            }
            else if (SurfacePlateRadio.IsChecked.Value)
            {
                data.ATCSetup.RackMount.ToolLengthMethod = RackMountToolLengthMethod.SurfacePlate;
            }
            else if (NotMeasureToolChangeRadio.IsChecked.Value)
            {
                data.ATCSetup.RackMount.ToolLengthMethod = RackMountToolLengthMethod.NONE;
            }

            data.ATCSetup.RackMount.EngageSpeed = Convert.ToDouble(engageSpeedInput.Text);
            data.ATCSetup.RackMount.DisengageSpeed = Convert.ToDouble(disengageSpeedInput.Text);
            data.ATCSetup.RackMount.HoleSpeed = Convert.ToDouble(holeSpeedInput.Text);
            data.ATCSetup.RackMount.ZHeightFlyover = Convert.ToDouble(zHeightFlyoverInput.Text);

            // Rows map to bins by index, so data.RackMountBins must hold at least as many entries
            // as there are rows; bins beyond the row count keep their stored values.
            for (int i = 0; i < RackMountScreenData.Count; i++)
            {
                data.RackMountBins[i].XPosition = Convert.ToDouble(RackMountScreenData[i].XPos);
                data.RackMountBins[i].YPosition = Convert.ToDouble(RackMountScreenData[i].YPos);
                data.RackMountBins[i].DistancetoClear = Convert.ToDouble(RackMountScreenData[i].DistToClear);
                // The clearing axis is held as text in the row and parsed here as an integer.
                data.RackMountBins[i].ClearingAxis = Convert.ToInt32(RackMountScreenData[i].ClearingAxis);
                data.RackMountBins[i].ZHeight = Convert.ToDouble(RackMountScreenData[i].ZHeight);
            }
            return true;
        }

        #region ButtonEvents

        private void FixedTTOffsetRadio_Click(object sender, RoutedEventArgs e)
        {
            HandleSettings();
        }

        private void SurfacePlateRadio_Click(object sender, RoutedEventArgs e)
        {
            HandleSettings();
        }

        private void NotMeasureToolChangeRadio_Click(object sender, RoutedEventArgs e)
        {
            HandleSettings();
        }
        #endregion

        /// <summary>
        /// The click handlers call this with no argument, which only updates visibility; passing a
        /// bin count also resizes the row collection to that count.
        /// </summary>
        public void HandleSettings(int newNumBins = -1)
        {
            // One help message is shown for the no-measure method, and a different one for either
            // measuring method.
            if ((bool)NotMeasureToolChangeRadio.IsChecked)
            {
                ATCHelpMessageRackMount.Visibility = Visibility.Visible;
                ATCHelpMessageRackMountMeasure.Visibility = Visibility.Collapsed;
            }
            else
            {
                ATCHelpMessageRackMountMeasure.Visibility = Visibility.Visible;
                ATCHelpMessageRackMount.Visibility = Visibility.Collapsed;
            }

            // The holding configuration uses separate engage and disengage speeds, otherwise a
            // single hole speed is used; the MillVisibility of forkVis and holeVis is switched the
            // same way, so the matching parameter labels follow.
            if ((bool)holdingconfigCheckbox.IsChecked)
            {
                engageSpeedTextBlock.Visibility = Visibility.Visible;
                engageSpeedInput.Visibility = Visibility.Visible;
                disengageSpeedTextBlock.Visibility = Visibility.Visible;
                disengageSpeedInput.Visibility = Visibility.Visible;
                holeSpeedTextBlock.Visibility = Visibility.Collapsed;
                holeSpeedInput.Visibility = Visibility.Collapsed;
                forkVis.MillVisibility = Visibility.Visible;
                holeVis.MillVisibility = Visibility.Collapsed;
            }
            else
            {
                engageSpeedTextBlock.Visibility = Visibility.Collapsed;
                engageSpeedInput.Visibility = Visibility.Collapsed;
                disengageSpeedTextBlock.Visibility = Visibility.Collapsed;
                disengageSpeedInput.Visibility = Visibility.Collapsed;
                holeSpeedTextBlock.Visibility = Visibility.Visible;
                holeSpeedInput.Visibility = Visibility.Visible;
                forkVis.MillVisibility = Visibility.Collapsed;
                holeVis.MillVisibility = Visibility.Visible;
            }

            if (newNumBins != -1)
            {
                // Clamps the requested count into 1..Constants.RackMountBins; for example, 0 or a
                // negative count becomes 1, and anything at or above the limit becomes the limit.
                if (newNumBins >= Constants.RackMountBins)
                {
                    newNumBins = Constants.RackMountBins;
                }
                if (newNumBins <= 0)
                {
                    newNumBins = 1;
                }
                if (lastNumBins > newNumBins)
                {
                    // i is not advanced because RemoveAt shifts later rows down; going from 4 rows
                    // to 2 removes index 2 twice, leaving rows 0 and 1.
                    for (int i = newNumBins; i < RackMountScreenData.Count;)
                    {
                        RackMountScreenData.RemoveAt(i);
                    }
                }
                else if (lastNumBins < newNumBins)
                {
                    // New rows are seeded from the stored bins and numbered from 1; going from 2
                    // rows to 5 adds indexes 2, 3 and 4, labelled 3, 4 and 5.
                    for (int i = lastNumBins; i < newNumBins; i++)
                    {
                        RackMountScreenData.Add(new RackMountScreen(data.RackMountBins[i], i + 1));
                    }
                }

                // Remembered so the next call adds or removes only the difference.
                lastNumBins = newNumBins;
            }
        }

        private void HoldingconfigCheckbox_Click(object sender, RoutedEventArgs e)
        {
            HandleSettings();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the link's absolute URI to Process.Start to open it outside the wizard;
            // Handled stops the event from being routed further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void NavigateToToolTouchOffPage(object sender, RequestNavigateEventArgs e)
        {
            // This link moves the wizard to the tool touch-off page instead of opening an external
            // address.
            MainWindow.NavigatorMain.Navigate(PageType.ToolTouchOff);
            e.Handled = true;
        }

        /// <summary>
        /// Each label's Visibility is bound to one of three objects. The general labels use
        /// parmVis.ParameterVisibility. The engage and disengage speed labels use
        /// forkVis.MillParmVisibility, and the hole speed label uses holeVis.MillParmVisibility.
        /// ParameterVisibility is set first so the objects already hold the main window's current
        /// value when the bindings read them.
        /// </summary>
        private void SetBindings()
        {
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            forkVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            holeVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            Binding parmVisBinding = new Binding("ParameterVisibility");
            Binding forkVisBinding = new Binding("MillParmVisibility");
            Binding holeVisBinding = new Binding("MillParmVisibility");
            parmVisBinding.Source = parmVis;
            forkVisBinding.Source = forkVis;
            holeVisBinding.Source = holeVis;

            holdingConfigParmValue.SetBinding(VisibilityProperty, parmVisBinding);
            lengthMethodParmValue.SetBinding(VisibilityProperty, parmVisBinding);
            engageSpeedParmValue.SetBinding(VisibilityProperty, forkVisBinding);
            disengageSpeedParmValue.SetBinding(VisibilityProperty, forkVisBinding);
            holeSpeedParmValue.SetBinding(VisibilityProperty, holeVisBinding);
            zHeightFlyoverParmValue.SetBinding(VisibilityProperty, parmVisBinding);
        }

        #region FieldValidationMethods

        /// <summary>
        /// Bin fields are checked when they lose focus; all are checked as decimals except the
        /// clearing axis, which must be an axis number.
        /// </summary>
        private void BinXInput_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.Validation.Number.IsTextBoxTextDouble(sender, e);
        }
        private void BinYInput_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.Validation.Number.IsTextBoxTextDouble(sender, e);
        }
        private void BinDisToCInput_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.Validation.Number.IsTextBoxTextDouble(sender, e);
        }
        private void BinClearingInput_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.Validation.Number.IsTextBoxTextAxisNumber(sender, e);
        }
        private void BinZInput_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.Validation.Number.IsTextBoxTextDouble(sender, e);
        }
        #endregion
    }

    /// <summary>
    /// One editable grid row for a bin. Values are held as strings so the user can type freely, and
    /// each setter raises PropertyChanged so bound cells update. Save converts the strings back
    /// into the bin.
    /// </summary>
    public class RackMountScreen : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public RackMountScreen(RackMountBin rmb, int binNum)
        {
            // Copies the bin's values at creation; later edits stay in this row until Save writes
            // them to the bin.
            this.binNum = binNum;
            XPos = rmb.XPosition.ToString();
            YPos = rmb.YPosition.ToString();
            DistToClear = rmb.DistancetoClear.ToString();
            ClearingAxis = rmb.ClearingAxis.ToString();
            ZHeight = rmb.ZHeight.ToString();
            OnPropertyChanged("PocketNumber");
        }

        private int binNum;
        public string PocketNumber
        {
            get
            {
                // The same number fills both places, so bin 3 shows as "Pocket 3 (bin 3)".
                return string.Format("Pocket {0} (bin {1})", this.binNum, this.binNum);
            }
        }

        private string _xPos = "";
        public string XPos
        {
            get { return this._xPos; }
            set
            {
                this._xPos = value;
                OnPropertyChanged("XPos");
            }
        }

        private string _yPos = "";
        public string YPos
        {
            get { return this._yPos; }
            set
            {
                this._yPos = value;
                OnPropertyChanged("YPos");
            }
        }

        private string _distToClear = "";
        public string DistToClear
        {
            get { return this._distToClear; }
            set
            {
                this._distToClear = value;
                OnPropertyChanged("DistToClear");
            }
        }

        private string _clearingAxis = "";
        public string ClearingAxis
        {
            get { return this._clearingAxis; }
            set
            {
                _clearingAxis = value;
                OnPropertyChanged("ClearingAxis");
            }
        }

        private string _zHeight = "";
        public string ZHeight
        {
            get { return this._zHeight; }
            set
            {
                this._zHeight = value;
                OnPropertyChanged("ZHeight");
            }
        }
    }
}
