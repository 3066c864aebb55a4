/*
 * Shows a readout of up to eight axes, each with a name, position and load bar, under a title for
 * the coordinate frame and units. A background thread loops PipeInfo, which reads the DRO strings,
 * the active WCS and the units from Skin. Only when all three reads succeed does it publish the
 * DRO array into dataHolder under key 0. A 16 ms DispatcherTimer on the UI thread calls UpdateUI,
 * which lays out the axes from that snapshot and then rewrites the title and units text. WcsNumber
 * and units are written by the worker and read by the timer without a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CncSkinning;
using static CncSkinning.Skinning;
using static CncSkinning.Skinning.State;
using static CncSkinning.Skinning.Dro;
using static CncSkinning.Skinning.Wcs;


namespace CncSkinningUserControls
{
    public partial class DroDisplay
    {
        /// <summary>
        /// Single-slot handoff from the pipe thread to the UI timer: key 0 holds the latest
        /// complete DRO array, and while the key is absent SetActiveAxes does nothing.
        /// </summary>
        private readonly ConcurrentDictionary<int, Tuple<string, string, string>[]> dataHolder =
            new ConcurrentDictionary<int, Tuple<string, string, string>[]>();

        private const string distToGoDroTitle = "Dist to Go";

        private const string droUnitsTitleImperial = "Current Position (Inches)";
        private const string droUnitsTitleMetric = "Current Position (mm)";
        private const string errorText = "Error";

        private const string machineDroTitle = "Machine";

        private ProgressBar[] axesLoadBarArray;
        private TextBlock[] axesNameArray;
        private TextBlock[] axesValueArray;

        private Brush backgroundColor;
        private Brush borderColor;
        private Brush droTitleColor;
        private Tuple<string, string, string>[] droStrings;

        private Thread getPipeInfo;

        /// <summary>
        /// Holds a clone of the last DRO array, so the reference comparison in PipeInfo finds a
        /// different array on each successful read.
        /// </summary>
        private Tuple<string, string, string>[] previousDroStrings;
        private DroCoordinates previousDroType;
        private UnitsOfMeasure previousUnits;
        private Wcs.WCS previousWcsNumber;

        private UnitsOfMeasure units;
        private DispatcherTimer updateUI;
        private Wcs.WCS WcsNumber;

        public DroDisplay()
        {
            InitializeComponent();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Default frame is local coordinates; a host can change DroType later, and the
                // next timer tick uses it.
                DroType = DroCoordinates.DRO_LOCAL;
                // The three arrays index the eight XAML axis rows by position: entry i of each
                // belongs to axis i+1 and to grid rows 2i+1 and 2i+2.
                axesLoadBarArray = new[]
                {
                    axis1_load, axis2_load, axis3_load, axis4_load, axis5_load, axis6_load,
                    axis7_load, axis8_load
                };
                axesNameArray = new[]
                {
                    axis1_name, axis2_name, axis3_name, axis4_name, axis5_name, axis6_name,
                    axis7_name, axis8_name
                };
                axesValueArray = new[]
                {
                    axis1_value, axis2_value, axis3_value, axis4_value, axis5_value,
                    axis6_value, axis7_value, axis8_value
                };

                getPipeInfo = new Thread(GetPipeInfo) { IsBackground = true };
                // 16 ms gives about 60 ticks per second, and a DispatcherTimer raises Tick on the
                // dispatcher thread, so UpdateUI may touch controls directly.
                updateUI = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 16) };
                updateUI.Tick += UpdateUI;

                getPipeInfo.Start();
                updateUI.Start();
            }
        }

        public Brush DroTitleColor
        {
            get => droTitleColor;
            set
            {
                droTitleColor = value;
                droName.Foreground = droTitleColor;
                droUnits.Foreground = droTitleColor;
            }
        }

        public DroCoordinates DroType { get; set; }

        public Brush LoadBarBackgroundColor
        {
            get => backgroundColor;
            set
            {
                backgroundColor = value;
                // Applies the brush to all eight bars at once.
                foreach (var loadBar in axesLoadBarArray)
                {
                    loadBar.Background = backgroundColor;
                }
            }
        }

        public Brush LoadBarBorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                foreach (var loadBar in axesLoadBarArray)
                {
                    loadBar.BorderBrush = borderColor;
                }
            }
        }

        public Skinning Skin { private get; set; }

        private void CollapseLoadBars(bool doCollapse)
        {
            // Pixel heights, not star sizes: 0 hides the load-bar rows and 1 leaves a one-pixel
            // strip.
            var loadBarCollapsedHeight = doCollapse ? 0 : 1;
            // Visits the even rows 2, 4, ..., 16, which are the load-bar rows for axes 1 to 8.
            for (var i = 2; i < 17; i += 2)
            {
                DroGrid.RowDefinitions[i].Height = new GridLength(loadBarCollapsedHeight);
            }
        }

        private void GetPipeInfo(object sender)
        {
            while (true)
            {
                // While Skin is missing or not yet constructed, waits 500 ms and checks again.
                if (Skin == null || !Skin.IsConstructed())
                {
                    Thread.Sleep(500);
                    continue;
                }

                PipeInfo(out var goodPipeInfo, out var newInfo);
            }
        }

        private void PipeInfo(out bool goodPipeInfo, out bool newInfo)
        {
            // count tallies the successful reads out of three; only a full count of 3 publishes
            // below.
            var count = 0;
            goodPipeInfo = false;
            newInfo = false;

            if (Skin.dro.GetDro(DroType, out droStrings) == ReturnCode.SUCCESS)
            {
                count++;
                if (droStrings != previousDroStrings)
                {
                    newInfo = true;
                    previousDroStrings = (Tuple<string, string, string>[])droStrings.Clone();
                }
            }

            if (Skin.wcs.GetActiveWcs(out WcsNumber) == ReturnCode.SUCCESS)
            {
                count++;
                if (WcsNumber != previousWcsNumber)
                {
                    newInfo = true;
                    previousWcsNumber = WcsNumber;
                }
            }

            if (Skin.state.GetUnitsOfMeasureDro(out units) == ReturnCode.SUCCESS)
            {
                count++;
                if (units != previousUnits)
                {
                    newInfo = true;
                    previousUnits = units;
                }
            }

            // Publishing only a full set keeps DRO values from being shown beside a failed WCS or
            // units read; after any failure the previous snapshot stays in dataHolder.
            if (count == 3)
            {
                goodPipeInfo = true;
                dataHolder[0] = droStrings;
            }
        }

        private void SetActiveAxes()
        {
            if (dataHolder.TryGetValue(0, out var droOut))
            {
                // Fills the slots for the axes present and zeroes both rows of the rest; with a
                // five-entry array, i = 5 to 7 collapse.
                for (var i = 0; i < 8; i++)
                {
                    // The count comes from the published snapshot droOut, the same array read
                    // below.
                    if (droOut.Count() >= i + 1)
                    {
                        axesNameArray[i].Text = droOut[i].Item1;
                        axesValueArray[i].Text = droOut[i].Item2;
                        // Item3 is parsed as the load value, and 90 or more turns the bar red,
                        // anything lower green; for example "95" gives Value 95 and a red bar.
                        axesLoadBarArray[i].Value = Convert.ToDouble(droOut[i].Item3);
                        axesLoadBarArray[i].Foreground =
                            axesLoadBarArray[i].Value >= 90 ? Brushes.Red : Brushes.Green;
                        // The value row takes 3 star units and the load row 1, so a visible axis
                        // splits its height 3:1.
                        DroGrid.RowDefinitions[(2 * i) + 1].Height = new GridLength(3, GridUnitType.Star);
                        DroGrid.RowDefinitions[(2 * i) + 2].Height = new GridLength(1, GridUnitType.Star);
                    }
                    else
                    {
                        DroGrid.RowDefinitions[(2 * i) + 1].Height = new GridLength(0);
                        DroGrid.RowDefinitions[(2 * i) + 2].Height = new GridLength(0);
                    }
                }
            }
        }

        private void SetDroTitle()
        {
            // Expects the WCS enum name to hold an underscore followed by an integer; a name like
            // "W_2" splits into "W" and "2".
            var wcsParts = WcsNumber.ToString().Split('_');
            switch (DroType)
            {
                case DroCoordinates.DRO_LOCAL:
                    // Numbers below 7 get the suffix "G5" followed by number + 3, so 2 gives "W #2
                    // (G55)" and 6 gives G59; 7 and above show only the name and number.
                    if (int.Parse(wcsParts[1]) < 7)
                    {
                        droName.Text = $"{wcsParts[0]} #{wcsParts[1]} (G5{int.Parse(wcsParts[1]) + 3})";
                    }
                    else
                    {
                        droName.Text = wcsParts[0] + " #" + wcsParts[1];
                    }

                    break;

                case DroCoordinates.DRO_MACHINE:
                    droName.Text = machineDroTitle;
                    break;

                case DroCoordinates.DRO_DISTANCE_TO_GO:
                    droName.Text = distToGoDroTitle;
                    droUnits.Text = string.Empty;
                    // Distance to go hides the units column and collapses the load-bar rows.
                    DroTitleGrid.ColumnDefinitions[1].Width = new GridLength(0);
                    CollapseLoadBars(true);
                    break;

                default:
                    droName.Text = errorText;
                    break;
            }

            previousDroType = DroType;
        }

        private void SetDroUnits()
        {
            // Any value other than inch or metric shows the error text.
            switch (units)
            {
                case UnitsOfMeasure.INCH_UNITS:
                    droUnits.Text = droUnitsTitleImperial;
                    break;

                case UnitsOfMeasure.METRIC_UNITS:
                    droUnits.Text = droUnitsTitleMetric;
                    break;

                default:
                    droUnits.Text = errorText;
                    break;
            }

            previousUnits = units;
        }

        private void UpdateUI(object sender, EventArgs e)
        {
            // Runs on every 16 ms tick whether or not PipeInfo saw new data, so each tick rewrites
            // the layout and both title texts.
            SetActiveAxes();
            SetDroTitle();
            SetDroUnits();
        }
    }
}
