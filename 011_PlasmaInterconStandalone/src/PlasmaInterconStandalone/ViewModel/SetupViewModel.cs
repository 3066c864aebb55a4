/*
 * Lets the user pick the program's display colors. Each color is held twice: as six hex digits
 * without a '#', for binding and display, and as a SolidColorBrush inherited from the base view
 * model. Setting a hex string property parses it into the matching brush and raises a change
 * notification. GetColorCommand passes a key string such as "Headline" to GetColor_Click.
 * GetHexCodeFromParameter turns that key into the current hex so the picker opens on it, and on
 * confirmation both forms are written back. The key strings in those two methods must agree, since
 * a key known to only one falls back to black or updates nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Adds the editable color settings on top of MainViewModel, whose brush members and
    /// OnPropertyChanged this class assigns and calls.
    /// </summary>
    internal class SetupViewModel : MainViewModel
    {
        /// <summary>
        /// Hex text paired with the DivLines brush. It is written by GetColor_Click under the key
        /// "DivLine", not "DivLinesColor".
        /// </summary>
        public string DivLinesColor
        {
            // Returns the stored text lowercased, so "071F31" written by the click handler reads
            // back as "071f31", while the field keeps the case it was given. Every color getter
            // below does the same.
            get { return _divLinesColor.ToLower(); }
            set 
            { 
                // The text is stored before it is parsed. If ColorConverter cannot read it,
                // ConvertFromString throws, but the new text is already in the field and the brush
                // keeps its previous value.
                _divLinesColor = value; 
                // Only text without a '#' is parsed: "b1c0c9" becomes "#b1c0c9", an opaque color.
                // Text that already starts with '#' is still stored and notified, but DivLines is
                // left as it was.
                if (!value.StartsWith("#"))
                    DivLines = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                // Raised after the brush update, so a listener reacting to the new text finds the
                // brush already changed.
                OnPropertyChanged(nameof(DivLinesColor)); 
            }
        }
        /// <summary>
        /// Hex text paired with the FunctionBlueColor brush, written under the key "FuncBack". It
        /// follows the same store, parse and notify steps as DivLinesColor.
        /// </summary>
        public string FuncBackColor
        {
            get { return _funcBackColor.ToLower(); }
            set 
            { 
                _funcBackColor = value; 
                if(!value.StartsWith("#"))
                    FunctionBlueColor = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(FuncBackColor)); 
            }
        }
        /// <summary>
        /// Hex text paired with the FunctionBorderColor brush, written under the key "FuncBord".
        /// </summary>
        public string FuncBordColor
        {
            get { return _funcBordColor.ToLower(); }
            set 
            { 
                _funcBordColor = value; 
                if (!value.StartsWith("#"))
                    FunctionBorderColor = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(FuncBordColor)); 
            }
        }
        /// <summary>
        /// Hex text for the "Background" key, paired with the inherited centroidBlueColor brush.
        /// </summary>
        public string BackColor
        {
            get { return _backColor.ToLower(); }
            set
            {
                _backColor = value;
                if (!value.StartsWith("#"))
                    centroidBlueColor = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(BackColor));
            }
        }
        /// <summary>
        /// Hex text for the "Headline" key, paired with the centroidYellowColor brush.
        /// </summary>
        public string HeadlineColor
        {
            get { return _headlineColor.ToLower(); }
            set 
            { 
                _headlineColor = value; 
                if (!value.StartsWith("#"))
                    centroidYellowColor = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(HeadlineColor)); 
            }
        }
        /// <summary>
        /// Hex text for the "BodyText" key, paired with the centroidWhiteColor brush.
        /// </summary>
        public string BodyColor
        {
            get { return _bodyColor.ToLower(); }
            set 
            { 
                _bodyColor = value; 
                if (!value.StartsWith("#"))
                    centroidWhiteColor = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(BodyColor)); 
            }
        }
        /// <summary>
        /// From here down, each property drives the brush whose name it shares without the trailing
        /// "Color", and its picker key is that same brush name.
        /// </summary>
        public string GraphBackColor
        {
            get { return _graphBackColor.ToLower(); }
            set 
            { 
                _graphBackColor = value; 
                if (!value.StartsWith("#"))
                    GraphBack = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(GraphBackColor)); 
            }
        }
        public string GraphTHCOnColor
        {
            get { return _graphTHCOnColor.ToLower(); }
            set 
            { 
                _graphTHCOnColor = value; 
                if (!value.StartsWith("#"))
                    GraphTHCOn = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(GraphTHCOnColor)); 
            }
        }
        public string GraphTHCOffColor
        {
            get { return _graphTHCOffColor.ToLower(); }
            set 
            { 
                _graphTHCOffColor = value; 
                if (!value.StartsWith("#"))
                    GraphTHCOff = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(GraphTHCOffColor)); 
            }
        }
        public string GraphRapidColor
        {
            get { return _graphRapidColor.ToLower(); }
            set 
            { 
                _graphRapidColor = value; 
                if (!value.StartsWith("#"))
                    GraphRapid = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(GraphRapidColor)); 
            }
        }
        public string GraphScalesColor
        {
            get { return _graphScalesColor.ToLower(); }
            set 
            { 
                _graphScalesColor = value; 
                if (!value.StartsWith("#"))
                    GraphScales = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(GraphScalesColor)); 
            }
        }
        public string HighlightColor
        {
            get { return _highlightColor.ToLower(); }
            set 
            { 
                _highlightColor = value;
                if (!value.StartsWith("#"))
                    Highlight = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(HighlightColor)); 
            }
        }
        public string GraphHighlightColor
        {
            get { return _graphHighlightColor.ToLower(); }
            set 
            { 
                _graphHighlightColor = value;
                if (!value.StartsWith("#"))
                    GraphHighlight = new SolidColorBrush((Color)
                        ColorConverter.ConvertFromString("#" + value));
                OnPropertyChanged(nameof(GraphHighlightColor)); 
            }
        }
        /// <summary>
        /// Initial values are six lowercase hex digits without a '#'. Field initializers do not run
        /// the setters, so these seed only the strings, not the brushes.
        /// </summary>
        private string _backColor = "071f31";
        private string _headlineColor = "fff200";
        private string _bodyColor = "ffffff";
        private string _graphBackColor = "000000";
        private string _graphTHCOnColor = "fff200";
        private string _graphTHCOffColor = "00aeef";
        private string _graphRapidColor = "d2232a";
        private string _funcBackColor = "071f31";
        private string _funcBordColor = "f9f07b";
        private string _graphScalesColor = "ffffff";
        private string _divLinesColor = "b1c0c9";
        private string _highlightColor = "f9f07b";
        private string _graphHighlightColor = "0099ff";
        /// <summary>
        /// Built on the first read of GetColorCommand and then reused for every later read.
        /// </summary>
        private ICommand _getColorCommand;
        public ICommand GetColorCommand
        {
            get
            {
                // The command parameter is passed unchanged to GetColor_Click as the color key.
                // Whether the command may run is left to CanExecuteCommand.
                if (_getColorCommand == null)
                    _getColorCommand = new Commands.RelayCommand(
                        param => GetColor_Click(param),
                        param => this.CanExecuteCommand()
                    );
                return _getColorCommand;
            }
        }
        /// <summary>
        /// Opens the color picker for the setting named by parameters. If the user confirms, it
        /// updates both that setting's brush and its hex text.
        /// </summary>
        private void GetColor_Click(object parameters)
        {
            // The "000000" passed to the constructor is overridden at once by the key's current
            // hex, so the picker starts on the color in use. An unknown key passes "000000" again.
            ColorPicker.ColorDialog dlg = new ColorPicker.ColorDialog("000000");
            dlg.SetStartingHexcode(GetHexCodeFromParameter(parameters.ToString()));
            // Places the dialog at the fixed point (700, 72). ShowDialog then blocks until the
            // picker is closed.
            dlg.SetStartingPosition(700, 72);
            dlg.ShowDialog();
            // DialogResult is a nullable bool, so comparing it with true skips both a cancel
            // (false) and null.
            if (dlg.DialogResult == true)
            {
                // Keys are matched with exact, case-sensitive Equals. A key that matches none of
                // the branches closes the dialog without changing anything.
                if (parameters.ToString().Equals("Background"))
                {
                    centroidBlueColor = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    // For an sRGB color, Color.ToString() gives "#AARRGGBB", such as "#FF071F31",
                    // so Substring(3, 9 - 3) drops the '#' and the alpha pair and leaves "071F31".
                    // The setter then parses that text into a new opaque brush, replacing the
                    // brush assigned just above, so alpha chosen in the picker does not remain.
                    BackColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("Headline"))
                {
                    centroidYellowColor = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    HeadlineColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("BodyText"))
                {
                    centroidWhiteColor = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    BodyColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("GraphBack"))
                {
                    GraphBack = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    GraphBackColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("GraphTHCOn"))
                {
                    GraphTHCOn = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    GraphTHCOnColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("GraphTHCOff"))
                {
                    GraphTHCOff = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    GraphTHCOffColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("GraphRapid"))
                {
                    GraphRapid = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    GraphRapidColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("FuncBack"))
                {
                    FunctionBlueColor = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    FuncBackColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("FuncBord"))
                {
                    FunctionBorderColor = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    FuncBordColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("GraphScales"))
                {
                    GraphScales = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    GraphScalesColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("DivLine"))
                {
                    DivLines = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    DivLinesColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("Highlight"))
                {
                    Highlight = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    HighlightColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
                else if (parameters.ToString().Equals("GraphHighlight"))
                {
                    GraphHighlight = new SolidColorBrush(dlg.colorPicker.SelectedColor);
                    GraphHighlightColor = dlg.colorPicker.SelectedColor.ToString().Substring(3,
                        dlg.colorPicker.SelectedColor.ToString().Length - 3);
                }
            }
        }
        /// <summary>
        /// Maps a picker key to the current hex text of its setting, read through the lowercasing
        /// getters. For example, "Background" yields "071f31" until that color is changed. The
        /// cases match the branches of GetColor_Click one for one.
        /// </summary>
        private string GetHexCodeFromParameter(string parameter)
        {
            switch (parameter)
            {
                case "Background":
                    return BackColor;
                case "Headline":
                    return HeadlineColor;
                case "BodyText":
                    return BodyColor;
                case "GraphBack":
                    return GraphBackColor;
                case "GraphTHCOn":
                    return GraphTHCOnColor;
                case "GraphTHCOff":
                    return GraphTHCOffColor;
                case "GraphRapid":
                    return GraphRapidColor;
                case "FuncBack":
                    return FuncBackColor;
                case "FuncBord":
                    return FuncBordColor;
                case "GraphScales":
                    return GraphScalesColor;
                case "DivLine":
                    return DivLinesColor;
                case "Highlight":
                    return HighlightColor;
                case "GraphHighlight":
                    return GraphHighlightColor;
                // An unknown key falls back to black, the same value the dialog is constructed
                // with.
                default:
                    return "000000";
            }
        }
    }
}
