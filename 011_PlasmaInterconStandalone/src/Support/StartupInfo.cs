/*
 * Holds every setting as a string: the last opened file, output and machine options, import,
 * nesting and cutter-compensation tolerances, and the display colours. Nothing here parses, checks
 * or converts them, so whichever code reads a value must turn it into a number or colour itself.
 */
namespace PlasmaInterconStandalone
{
    // The settings as text, in the form Save_Startup writes them to the settings file.
    public class StartupInfo
    {
        /// <summary>
        /// LastFile alone starts as an empty string; every other property stays null until it is
        /// set.
        /// </summary>
        public string LastFile { get; set; } = "";
        public string Comments { get; set; }
        public string DetailedPrintout { get; set; }
        public string KerfWidth { get; set; }
        public string ModalLinear { get; set; }
        public string ModalArc { get; set; }
        public string RotaryAxis { get; set; }
        public string RotaryAxisLetter { get; set; }
        public string DecimalAccuracy { get; set; }
        public string UnitsDRO { get; set; }
        public string UnitsMachine { get; set; }
        public string LeadInOutFromCenterDia { get; set; }
        public string DXFGapTolerance { get; set; }
        public string SVGBezierCurveTolerance { get; set; }
        public string NestRotation { get; set; }
        public string NestIterations { get; set; }
        public string CutterCompLookAhead { get; set; }
        public string CutterCompGapTolerance { get; set; }
        public string BackgroundCol { get; set; }
        public string HeadlineCol { get; set; }
        public string BodyTextCol { get; set; }
        public string FunctionKeyBackground { get; set; }
        public string FunctionKeyOutline { get; set; }
        public string GraphBackgroundCol { get; set; }
        public string GraphScalesCol { get; set; }
        public string GraphTHCOnCol { get; set; }
        public string GraphTHCOffCol { get; set; }
        public string GraphRapidCol { get; set; }
        public string GraphHighlightCol { get; set; }
        public string DivLinesCol { get; set; }
        public string HighlightCol { get; set; }
    }
}
