using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Builds the whole G-code program in memory at construction time from an ordered event list;
    /// WriteToFile then saves the collected lines.
    /// </summary>
    class Post
    {
        List<Data> data;        //event data
        string lastFile;        //last loaded file passed by main view model
        List<string> toWrite = new List<string>();  //string for gcode postprocessing
        bool commentsEnabled = true;   //default comment generation to true
        bool imperial = true;    //default imperial to true
        bool rotAxis = false;   //default rotary axis to false
        string rotaryLetter = "A";  //defulat letter to prepend rotary commands with
        /// <summary>
        /// Tracks the feed override last written so an F word is only emitted when the percentage
        /// changes, since F is modal and stays in force on later moves.
        /// </summary>
        int lastFeedrateOverridePercentage = 100;

        /// <summary>
        /// Settings are compared as exact strings ("Enabled", "Inches", "Yes"); any other value
        /// falls back to comments off, metric, and no rotary axis.
        /// </summary>
        public Post(List<Data> passedData, ViewModel.MainViewModel context, string passedLastFile)      //constructor - used to write to file
        {
            data = passedData;                              //set the event data
            lastFile = passedLastFile;
            rotaryLetter = context.RotaryAxisLetter;

            if (!(context.CommentGen.Equals("Enabled"))) {       //set comment generation
                commentsEnabled = false;
            }
            if (!(context.MachineUnits.Equals("Inches"))) {      //set units
                imperial = false;
            }
            if (context.RotaryAxis.Equals("Yes")) {             //set rotary axis usage
                rotAxis = true;
            }

            // All output is generated here, so the settings above must be set before this call.
            // G-code takes a decimal point whatever the culture the program runs under.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { ParseData(); }                //parse the event data
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        /// <summary>
        /// Leaves the event list unset and produces no program lines, because ParseData is not run.
        /// </summary>
        public Post() { }              //default constructor - used to convert to text

        private void ParseData()        //parses all event data
        {
            for (int i = 0; i < data.Count; i++) {      //iterate through all events
                // The comment goes in before the event number, so a comment line always precedes
                // the N word of its event.
                if (commentsEnabled && !string.IsNullOrEmpty(data[i].PostComment)) {    //comment for header row is not null
                    InsertPostComment(i);       //write comments
                }
                // Written before the event's own codes; it only appears when the event number
                // changes.
                InsertEventNum(i);          //event number N

                // Types not listed here still get an event number but no motion code.
                switch (data[i].Type) {     //event type switch
                    case Data.Shape.Header:     //header to progam start codes
                        HeaderCode(i);
                        break;
                    case Data.Shape.Rapid:      //rapid moves
                        RapidCode(i);
                        break;
                    case Data.Shape.Line:       //line start and end events
                        LineCode(i);
                        break;
                    case Data.Shape.Arc:        //arc start and end events
                        ArcCode(i);
                        break;
                    case Data.Shape.Circ:       //circle start and end events
                        CircCode(i);
                        break;
                    case Data.Shape.Rect:       //rectangle start and end events
                        RectCode(i);
                        break;
                    case Data.Shape.EndProg:    //end of the cnc file
                        EndCode(i);
                        break;
                }
            }
        }

        private void HeaderCode(int index)      //header codes
        {
            if (commentsEnabled) {
                toWrite.Add("G17 ; Setup for XY plane");     //XY plane
            }
            else {
                toWrite.Add("G17");
            }

            // Exactly one of G20 or G21 is written; imperial and comment settings together pick
            // the variant.
            if (imperial && commentsEnabled) {             //imerial program start codes
                toWrite.Add("G20 ; inch measurements");     //set inch
            }
            else if (imperial && !commentsEnabled) {
                toWrite.Add("G20");
            }
            else if (!imperial && commentsEnabled) {        //metric program start codes
                toWrite.Add("G21 ; millimeter measurements");      //set mm
            }
            else if (!imperial && !commentsEnabled) {
                toWrite.Add("G21");
            }

            if (commentsEnabled) {
                toWrite.Add("G90 ; absolute positioning");   //Absolute positioning
            }
            else {
                toWrite.Add("G90");
            }

            // Starts the program with the torch off, so the first M61 of a cut is the only way it
            // turns on.
            toWrite.Add("M65");    //torch off command
        }

        private void RapidCode(int index)       //rapid codes
        {
            if (rotAxis) {  //rotary axis
                // The rotary word uses the configured letter followed by the decimal degrees, for
                // example "A90".
                toWrite.Add("G0 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " " + rotaryLetter + data[index].RotDecDegrees.ToString("0.#########"));
            }
            else {
                toWrite.Add("G0 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########"));
            }
        }

        private void LineCode(int index)        //line codes
        {
            // The previous and next position events decide whether this line starts or ends a cut,
            // so torch codes are only written at the start and end of a chain.
            Data lastEvent = HelperFunctions.GetLastPositionEvent(data, index);     //last and next event info for torch on/off commands
            Data nextEvent = HelperFunctions.GetNextPositionEvent(data, index);

            // M61 torch on
            if (lastEvent.Type == Data.Shape.Header) {       //check for first cut event and write initial torch or lead in commands (start code was done in header)
                // On the very first cut there was no rapid to place the torch, so it moves to the
                // lead-in start before piercing when a lead-in exists.
                if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {
                    toWrite.Add("G0 X" + data[index].LeadInStartX.ToString("0.#########") + " Y" + data[index].LeadInStartY.ToString("0.#########"));
                    toWrite.Add("M61");
                }
                else {
                    toWrite.Add("M61");
                }
            }
            else if (lastEvent.Type == Data.Shape.Rapid) {   //write torch on command or lead in if applicable
                toWrite.Add("M61");
            }

            // The lead-in brings the torch from the pierce point to the shape start, so it must
            // come after M61 and before the cut itself.
            if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {  //write lead in code if applicable
                LeadInCode(index);
            }

            string lineString = "G1 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########");
            if (rotAxis)
                lineString += " " + rotaryLetter + data[index].RotDecDegrees.ToString("0.#########");
            // The F word is added only when the percentage differs from the last one written. For
            // example, 75 gives " F[<FEEDRATE>*0.75]" and 100 gives " F[<FEEDRATE>]".
            if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                if (data[index].FeedrateOverridePercentage == 100) {
                    lineString += " F[<FEEDRATE>]";
                }
                else {
                    lineString += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
                }
            }
            toWrite.Add(lineString);

            if (!data[index].LeadInType.Equals("None") && data[index].LeadOutLengthOrRadius > 0) {    //write lead out code if applicable
                LeadOutCode(index);
            }

            // A connector radius joins this event to the one numbered ConnRadTo; it is skipped
            // when that target is the program end, because there is no next cut to join.
            if (data[index].ConnRad > 0 && data[HelperFunctions.GetIndexFromEventNumber(data, data[index].ConnRadTo)].Type != Data.Shape.EndProg) {    //write connector radius if applicable
                ConnRadCode(index);
            }

            // M62 torch off
            if (nextEvent.Type == Data.Shape.EndProg || nextEvent.Type == Data.Shape.Rapid) {   // check to see if last event/cutting is done (write torch off)
                toWrite.Add("M62");
            }
        }

        private void ArcCode(int index)         //arc codes
        {
            Data lastEvent = HelperFunctions.GetLastPositionEvent(data, index);     //last and next event info for torch on/off commands
            Data nextEvent = HelperFunctions.GetNextPositionEvent(data, index);

            // A marking arc writes only M64 and no motion, and it skips the torch on, lead, and
            // off logic below.
            if (data[index].FrameType == ViewModel.MainViewModel.FrameTypes.Marking) {              //write specific gcode for a marking event
                toWrite.Add("M64");
            }
            else {
                if (lastEvent.Type == Data.Shape.Header) {           //check for first cut event and write initial torch or lead in commands (start code was done in header)
                    if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {
                        // On the first cut the torch moves to the lead-in start before piercing.
                        toWrite.Add("G0 X" + data[index].LeadInStartX.ToString("0.#########") + " Y" + data[index].LeadInStartY.ToString("0.#########"));
                        toWrite.Add("M61");
                    }
                    else {
                        toWrite.Add("M61");
                    }   
                }
                else if (lastEvent.Type == Data.Shape.Rapid) {   //sets torch on if last event was a rapid
                    toWrite.Add("M61");
                }

                // IJ rel center from ShadowStartXY
                double iCent = (data[index].ShadowStartX - data[index].ArcCentX) * -1;
                double jCent = (data[index].ShadowStartY - data[index].ArcCentY) * -1;

                if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {    //write lead in code if applicable
                    LeadInCode(index);
                }

                string arcString;

                // G2 clockwise G3 counter clockwise
                if (data[index].ArcDir.Equals("CW")) {
                    arcString = "G2 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + iCent.ToString("0.#########") + " J" + jCent.ToString("0.#########");
                }
                else {
                    arcString = "G3 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + iCent.ToString("0.#########") + " J" + jCent.ToString("0.#########");
                }

                if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                    lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                    if (data[index].FeedrateOverridePercentage == 100) {
                        arcString += " F[<FEEDRATE>]";
                    }
                    else {
                        arcString += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
                    }
                }

                toWrite.Add(arcString);

                // Here the connector radius is written before the lead-out, which is the reverse
                // of the order used for lines.
                if (data[index].ConnRad > 0 && data[HelperFunctions.GetIndexFromEventNumber(data, data[index].ConnRadTo)].Type != Data.Shape.EndProg)    //write connector radius if applicable
                    ConnRadCode(index);

                if (!data[index].LeadInType.Equals("None") && data[index].LeadOutLengthOrRadius > 0) {    //write lead out code if applicable
                    LeadOutCode(index);
                }

                // M62 torch off
                if ((nextEvent.Type == Data.Shape.EndProg || nextEvent.Type == Data.Shape.Rapid))     // check to see if last event/cutting is done (write torch off)
                    toWrite.Add("M62");
            }
        }

        private void CircCode(int index)        //circle codes
        {
            Data lastEvent = HelperFunctions.GetLastPositionEvent(data, index);     //last and next event info for torch on/off commands
            Data nextEvent = HelperFunctions.GetNextPositionEvent(data, index);

            // M61 torch on
            if (lastEvent.Type == Data.Shape.Header || (!(lastEvent.Type == Data.Shape.Rapid) && (lastEvent.EndX != data[index].StartX || lastEvent.EndY != data[index].StartY))) {               //check for first cut event and write initial torch or lead in commands (start code was done in header)
                if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {
                    toWrite.Add("G0 X" + data[index].LeadInStartX.ToString() + " Y" + data[index].LeadInStartY.ToString());
                    toWrite.Add("M61");
                }
                else {
                    toWrite.Add("G0 X" + data[index].ShadowStartX.ToString() + " Y" + data[index].ShadowStartY.ToString());
                    toWrite.Add("M61");
                }
            }
            else if (lastEvent.Type == Data.Shape.Rapid) {
                toWrite.Add("M61");     //set torch on if last event was a rapid
            }

            // IJ rel center from start
            double iCent = (data[index].ShadowStartX - data[index].CircFrameCentX) * -1;
            double jCent = (data[index].ShadowStartY - data[index].CircFrameCentY) * -1;

            if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {  //write lead in code if applicable
                LeadInCode(index);
            }

            string circString;

            // G2 clockwise G3 counter clockwise
            if (data[index].CutDir.Equals("CW")) {
                circString = "G2 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + iCent.ToString("0.#########") + " J" + jCent.ToString("0.#########");
            }
            else {
                circString = "G3 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########") + " I" + iCent.ToString("0.#########") + " J" + jCent.ToString("0.#########");
            }

            if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                if (data[index].FeedrateOverridePercentage == 100)
                    circString += " F[<FEEDRATE>]";
                else
                    circString += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
            }

            toWrite.Add(circString);

            if (!data[index].LeadInType.Equals("None") && data[index].LeadOutLengthOrRadius > 0) {
                LeadOutCode(index);
            }

            // M62 torch off
            bool end = (nextEvent.StartX != data[index].EndX || nextEvent.StartY != data[index].EndY);     //condition for end of drawing closed shapes so that last position not repeated
            // The non-short-circuit | evaluates both sides. The result is the same as with ||,
            // because "end" is already computed.
            if ((nextEvent.Type == Data.Shape.EndProg || nextEvent.Type == Data.Shape.Rapid) | end) {       // check to see if last event/cutting is done (write torch off)
                toWrite.Add("M62");
            }
        }

        private void RectCode(int index)        //rectangle codes
        {
            Data lastEvent = HelperFunctions.GetLastPositionEvent(data, index);     //last and next event info for torch on/off commands
            Data nextEvent = HelperFunctions.GetNextPositionEvent(data, index);

            // M61 torch on
            if (lastEvent.Type == Data.Shape.Header || (!(lastEvent.Type == Data.Shape.Rapid) && (lastEvent.EndX != data[index].StartX || lastEvent.EndY != data[index].StartY))) {               //check for first cut event and write initial torch or lead in commands (start code was done in header)
                if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {
                    toWrite.Add("G0 X" + data[index].LeadInStartX.ToString() + " Y" + data[index].LeadInStartY.ToString());
                    toWrite.Add("M61");
                }
                else {
                    toWrite.Add("G0 X" + data[index].ShadowStartX.ToString() + " Y" + data[index].ShadowStartY.ToString());
                    toWrite.Add("M61");
                }
            }
            else if (lastEvent.Type == Data.Shape.Rapid) {
                toWrite.Add("M61");
            }

            if (!data[index].LeadInType.Equals("None") && data[index].LeadInLengthOrRadius > 0) {  //write lead in code if applicable
                LeadInCode(index);
            }

            // The feed word is built once and attached only to the first move of the rectangle.
            // The later corner moves inherit it because F is modal.
            string string2 = "";
            if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                if (data[index].FeedrateOverridePercentage == 100) {
                    string2 += " F[<FEEDRATE>]";
                }
                else {
                    string2 += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
                }
            }

            // Corners are visited in the order 2, 3, 0, 1 for clockwise and 1, 0, 3, 2 otherwise.
            // The last corner visited is the one the path is then closed from, via ShadowEnd.
            if (data[index].CutDir.Equals("CW")) {
                if (data[index].RectFrameCornRad == 0) {      //straight line corner
                    toWrite.Add("G1 X" + data[index].RecCorners[2].X.ToString("0.#########") + " Y" + data[index].RecCorners[2].Y.ToString("0.#########") + string2);
                    toWrite.Add("G1 X" + data[index].RecCorners[3].X.ToString("0.#########") + " Y" + data[index].RecCorners[3].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[0].X.ToString("0.#########") + " Y" + data[index].RecCorners[0].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[1].X.ToString("0.#########") + " Y" + data[index].RecCorners[1].Y.ToString("0.#########"));
                }
                else {      //corner radius
                    double[] tempRad2 = new double[4];          //findind center of fillet arc
                    double[] tempRad3 = new double[4];
                    for (int i = 0; i < 4; i++) {
                        tempRad2[i] = data[index].ShadowRecCornersCent[i].X - data[index].ShadowRecCornersStart[i].X;     //relative center X
                        tempRad3[i] = data[index].ShadowRecCornersCent[i].Y - data[index].ShadowRecCornersStart[i].Y;     //relative center Y
                    }

                    // Each corner is cut as a straight line to the fillet start, followed by an
                    // arc to the fillet end. The arc direction matches the cut direction (G2 for
                    // CW, G3 for CCW).
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[2].Y.ToString("0.#########") + string2);
                    // G2 clockwise G3 counter clockwise
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[2].Y.ToString("0.#########") + " I" + tempRad2[2].ToString("0.#########") + " J" + tempRad3[2].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[3].Y.ToString("0.#########"));
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[3].Y.ToString("0.#########") + " I" + tempRad2[3].ToString("0.#########") + " J" + tempRad3[3].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[0].Y.ToString("0.#########"));
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[0].Y.ToString("0.#########") + " I" + tempRad2[0].ToString("0.#########") + " J" + tempRad3[0].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[1].Y.ToString("0.#########"));
                    toWrite.Add("G2 X" + data[index].ShadowRecCornersEnd[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[1].Y.ToString("0.#########") + " I" + tempRad2[1].ToString("0.#########") + " J" + tempRad3[1].ToString("0.#########"));
                }
            }
            else {
                if (data[index].RectFrameCornRad == 0) {      //straight liner corner
                    toWrite.Add("G1 X" + data[index].RecCorners[1].X.ToString("0.#########") + " Y" + data[index].RecCorners[1].Y.ToString("0.#########") + string2);
                    toWrite.Add("G1 X" + data[index].RecCorners[0].X.ToString("0.#########") + " Y" + data[index].RecCorners[0].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[3].X.ToString("0.#########") + " Y" + data[index].RecCorners[3].Y.ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].RecCorners[2].X.ToString("0.#########") + " Y" + data[index].RecCorners[2].Y.ToString("0.#########"));
                }
                else {  //corner radius
                    double[] tempRad2 = new double[4];
                    double[] tempRad3 = new double[4];
                    for (int i = 0; i < 4; i++) {
                        tempRad2[i] = data[index].ShadowRecCornersCent[i].X - data[index].ShadowRecCornersStart[i].X;     //relative center X
                        tempRad3[i] = data[index].ShadowRecCornersCent[i].Y - data[index].ShadowRecCornersStart[i].Y;     //relative center Y
                    }

                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[1].Y.ToString("0.#########") + string2);
                    // G2 clockwise G3 counter clockwise
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[1].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[1].Y.ToString("0.#########") + " I" + tempRad2[1].ToString("0.#########") + " J" + tempRad3[1].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[0].Y.ToString("0.#########"));
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[0].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[0].Y.ToString("0.#########") + " I" + tempRad2[0].ToString("0.#########") + " J" + tempRad3[0].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[3].Y.ToString("0.#########"));
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[3].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[3].Y.ToString("0.#########") + " I" + tempRad2[3].ToString("0.#########") + " J" + tempRad3[3].ToString("0.#########"));
                    toWrite.Add("G1 X" + data[index].ShadowRecCornersStart[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersStart[2].Y.ToString("0.#########"));
                    toWrite.Add("G3 X" + data[index].ShadowRecCornersEnd[2].X.ToString("0.#########") + " Y" + data[index].ShadowRecCornersEnd[2].Y.ToString("0.#########") + " I" + tempRad2[2].ToString("0.#########") + " J" + tempRad3[2].ToString("0.#########"));
                }
            }
            // This move closes the rectangle by returning to the shape end after the last corner.
            toWrite.Add("G1 X" + data[index].ShadowEndX.ToString("0.#########") + " Y" + data[index].ShadowEndY.ToString("0.#########"));

            if (!data[index].LeadInType.Equals("None") && data[index].LeadOutLengthOrRadius > 0) {    //write lead out code if applicable
                LeadOutCode(index);
            }

            // M62 torch off
            bool end = (nextEvent.StartX != data[index].EndX || nextEvent.StartY != data[index].EndY);     //condition for end of drawing closed shapes so that last position not repeated
            if ((nextEvent.Type == Data.Shape.EndProg || nextEvent.Type == Data.Shape.Rapid) | end) {       // check to see if last event/cutting is done (write torch off)
                toWrite.Add("M62");
            }
        }

        private void EndCode(int index)     //end code
        {
            // Ends the program. No M62 is written here, so the torch off must come from the last
            // cutting event.
            toWrite.Add("M30");    //end program
        }

        /// <summary>
        /// Only "Tangent Line", "Perp. Line" and "Arc" produce motion; any other lead-in type
        /// writes nothing.
        /// </summary>
        private void LeadInCode(int index)      //code to write lead in
        {
            string leadInFeedrateString = "";
            // When the lead-in writes the new F word, the cut move that follows finds the same
            // percentage and writes no F of its own.
            if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                if (data[index].FeedrateOverridePercentage == 100) {
                    leadInFeedrateString += " F[<FEEDRATE>]";
                }
                else {
                    leadInFeedrateString += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
                }
            }

            switch (data[index].LeadInType) {
                case "Tangent Line":
                case "Perp. Line":
                    toWrite.Add("G1 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########") + leadInFeedrateString);
                    break;
                case "Arc":
                    // The lead-in arc centre is relative to the lead-in start, so the arc runs
                    // from the pierce point to the shape start.
                    double iInArc = (data[index].LeadInStartX - data[index].LeadInCentX) * -1;     //Arc leadin I located same as cutting shape
                    double jInArc = (data[index].LeadInStartY - data[index].LeadInCentY) * -1;
                    if (data[index].LeadInDir == "CW") {
                        toWrite.Add("G2 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########") + " I" + iInArc.ToString("0.#########") + " J" + jInArc.ToString("0.#########") + leadInFeedrateString);
                    }
                    else {
                        toWrite.Add("G3 X" + data[index].ShadowStartX.ToString("0.#########") + " Y" + data[index].ShadowStartY.ToString("0.#########") + " I" + iInArc.ToString("0.#########") + " J" + jInArc.ToString("0.#########") + leadInFeedrateString);
                    }
                    break;
                default:
                    break;
            }
        }

        private void LeadOutCode(int index)     //code to write lead out
        {
            string string1 = "";
            if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                if (data[index].FeedrateOverridePercentage == 100)
                    string1 += " F[<FEEDRATE>]";
                else
                    string1 += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
            }

            switch (data[index].LeadInType) {
                case "Tangent Line":
                case "Perp. Line":
                    // This line states G1, since after an arc cut the active mode would be G2 or
                    // G3.
                    toWrite.Add("G1 X" + data[index].LeadOutEndX.ToString("0.#########") + " Y" + data[index].LeadOutEndY.ToString("0.#########") + string1);
                    break;
                case "Arc":
                    double iOutArc, jOutArc;
                    if (Geometry.RoundoffEqual(data[index].ShadowEndX, data[index].LeadOutEndX, Geometry.Roundoff) && (data[index].Type == Data.Shape.Arc || data[index].Type == Data.Shape.Circ)) {      //adjust for arc leadout in order to maintain tangency
                        iOutArc = (data[index].ShadowEndX - data[index].LeadOutCentX);
                        jOutArc = (data[index].ShadowEndY - data[index].LeadOutCentY) * -1;
                    }
                    else if (Geometry.RoundoffEqual(data[index].ShadowEndY, data[index].LeadOutEndY, Geometry.Roundoff) && (data[index].Type == Data.Shape.Arc || data[index].Type == Data.Shape.Circ)) {    //adjust for arc leadout in order to maintain tangency
                        iOutArc = (data[index].ShadowEndX - data[index].LeadOutCentX) * -1;
                        jOutArc = (data[index].ShadowEndY - data[index].LeadOutCentY);
                    }
                    else {
                        iOutArc = (data[index].ShadowEndX - data[index].LeadOutCentX) * -1;     //Arc leadout I located same as cutting shape
                        jOutArc = (data[index].ShadowEndY - data[index].LeadOutCentY) * -1;
                    }

                    // The lead-out arc uses the lead-in direction, so both leads turn the same
                    // way.
                    if (data[index].LeadInDir == "CW") {
                        toWrite.Add("G2 X" + data[index].LeadOutEndX.ToString("0.#########") + " Y" + data[index].LeadOutEndY.ToString("0.#########") + " I" + iOutArc.ToString("0.#########") + " J" + jOutArc.ToString("0.#########") + string1);
                    }
                    else {
                        toWrite.Add("G3 X" + data[index].LeadOutEndX.ToString("0.#########") + " Y" + data[index].LeadOutEndY.ToString("0.#########") + " I" + iOutArc.ToString("0.#########") + " J" + jOutArc.ToString("0.#########") + string1);
                    }
                    break;
                default:
                    break;
            }
        }

        private void ConnRadCode(int index)     //code to write connector radius
        {
            // The centre is measured from this event's end, and the arc ends at the next position
            // event's start. The two events are joined without a rapid.
            double iCent = (data[index].ShadowEndX - data[index].ConnRadCenter.X) * -1;
            double jCent = (data[index].ShadowEndY - data[index].ConnRadCenter.Y) * -1;

            Data nextEvent = HelperFunctions.GetNextPositionEvent(data, index);

            string connString = "";
            if (!(lastFeedrateOverridePercentage == data[index].FeedrateOverridePercentage)) {
                lastFeedrateOverridePercentage = data[index].FeedrateOverridePercentage;
                if (data[index].FeedrateOverridePercentage == 100) {
                    connString += " F[<FEEDRATE>]";
                }
                else {
                    connString += " F[<FEEDRATE>*" + (data[index].FeedrateOverridePercentage / 100d).ToString() + "]";
                }
            }

            if (data[index].ConnRadDir.Equals("CW"))
                toWrite.Add("G2 X" + nextEvent.ShadowStartX.ToString("0.#########") + " Y" + nextEvent.ShadowStartY.ToString("0.#########") + " I" + iCent.ToString("0.#########") + " J" + jCent.ToString("0.#########") + connString);
            else
                toWrite.Add("G3 X" + nextEvent.ShadowStartX.ToString("0.#########") + " Y" + nextEvent.ShadowStartY.ToString("0.#########") + " I" + iCent.ToString("0.#########") + " J" + jCent.ToString("0.#########") + connString);
        }

        public void WriteToFile()       //write code to file
        {
            // This is a relative path, so the folder is created under the process working
            // directory. Create does nothing if the folder already exists.
            DirectoryInfo d = new DirectoryInfo(@"ncfiles");
            d.Create();

            // The last four characters of the first event's file name are dropped, and ".cnc" is
            // added. For example, "part.dxf" becomes "ncfiles\part.cnc". The name must be at least
            // four characters long.
            string path = @"ncfiles\" + data[0].FileName.Substring(0, (data[0].FileName.Length) - 4) + ".cnc";

            try {
                // This overwrites any existing file with the same name.
                File.WriteAllLines(path, toWrite);

                // Two dialogs are shown one after the other: first the full save path, then the
                // success notice.
                MessageBox.RYOMessageBox resultMSG = new MessageBox.RYOMessageBox("File saved to " + d.FullName + @"\" + data[0].FileName.Substring(0, (data[0].FileName.Length) - 4) + ".cnc", (int)MessageBox.MsgVals.ShowOk);
                MessageBox.RYOMessageBox doneMSG = new MessageBox.RYOMessageBox("G-Code Generated Successfully", (int)MessageBox.MsgVals.ShowOk);
                resultMSG.ShowDialog();
                doneMSG.ShowDialog();
            }
            catch {
                MessageBox.RYOMessageBox error = new MessageBox.RYOMessageBox("An Error Occured", (int)MessageBox.MsgVals.ShowOk);
                error.ShowDialog();
            }
        }

        private void InsertEventNum(int index)  //write event numbers
        {
            // The first event is always numbered N0001, whatever its EventNumber is.
            if (index == 0) {
                toWrite.Add("N0001");
            }
            else if (!(data[index - 1].EventNumber == data[index].EventNumber)) {
                string eventNumber = "N" + data[index].EventNumber.ToString().PadLeft(4, '0');
                toWrite.Add(eventNumber);
            }
        }

        private void InsertPostComment(int index)       //write comments
        {
            // For the first entry, the header block replaces PostComment. It is still only written
            // when that entry has a non-empty PostComment.
            if (index == 0) {
                toWrite.Add("; ICP_PATH = " + lastFile);
                toWrite.Add("; --- Header --- ");
                toWrite.Add("; CNC code generated by Plasma Intercon");
                toWrite.Add("; Description: " + data[index].JobName);
                toWrite.Add("; Programmer: " + data[index].ProgrammerName);
                toWrite.Add("; Date: " + data[index].DateCreated);
            }
            else {
                toWrite.Add("; " + data[index].PostComment);
            }
        }
    }
}
