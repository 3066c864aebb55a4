/*
 * Turns a list of G-code lines into two files: a forward copy where each motion line is rewritten
 * in absolute coordinates and labelled by its 1-based source line, and a reversed copy that
 * retraces those moves from the last one back toward the start. All work runs in the constructor
 * in a fixed order. FindValidAxes decides which axis letters occur at all. ForwardOriginalJob then
 * builds ForwardsFile and IncrementalMoves, and ReverseOriginalJob reads both to build
 * BackwardsFile. During the forward pass, M61 to M64 lines are recorded in caller-supplied lists,
 * and both files are written under Constants.Directory.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Traverse
{
    public class FwdRevFiles
    {
        /// <summary>
        /// The caller's own list, not a copy, and only read here; index i is the source line that
        /// both output files label N(i+1).
        /// </summary>
        private List<string> alteredOriginal;
        /// <summary>
        /// Receives 1-based line numbers of both M61 and M63 lines during the forward pass; M62
        /// lines go to listM62s and M64 lines to listM64s.
        /// </summary>
        private List<int> listM61s;
        private List<int> listM62s;
        private List<int> listM64s;

        public List<string> ForwardsFile { get; set; } = new List<string>();
        /// <summary>
        /// Replaced by a new list in ReverseOriginalJob rather than cleared like ForwardsFile.
        /// </summary>
        public List<string> BackwardsFile { get; set; } = new List<string>();
        /// <summary>
        /// One flag per axis, indexed by the Constants axis indices; set by FindValidAxes before
        /// either pass, and only flagged axes are emitted in output moves.
        /// </summary>
        private readonly bool[] axesValid = new bool[Constants.AxisLabelsCount];
        /// <summary>
        /// 1-based source line numbers of motion lines met while G91 was in effect, in ascending
        /// order; the reverse pass uses them to undo relative moves, and GetAxisModalValues uses
        /// them to fetch absolute values.
        /// </summary>
        public List<int> IncrementalMoves { get; set; } = new List<int>();

        /// <summary>
        /// The three lists are stored as fields, so numbers added in the forward pass appear in the
        /// caller's lists; nothing clears them first, so earlier contents stay. The calls below
        /// must keep this order, since each pass reads what the one before it set.
        /// </summary>
        public FwdRevFiles(List<string> originalFileContents,
            ref List<int> m61s, ref List<int> m62s, ref List<int> m64s)
        {
            alteredOriginal = originalFileContents;
            listM61s = m61s;
            listM62s = m62s;
            listM64s = m64s;
            FindValidAxes();
            ForwardOriginalJob();
            ReverseOriginalJob();
        }

        /// <summary>
        /// Builds ForwardsFile line by line. Comment lines are dropped entirely; every other line
        /// gets an N label, and the rest of its output depends on the line type. absoluteMode
        /// starts as if G90 were active and changes only on lines whose G code is 90 or 91; such a
        /// line is written as just its label, for example N7.
        /// </summary>
        private void ForwardOriginalJob()
        {
            ForwardsFile.Clear();
            IncrementalMoves.Clear();
            AddTraverseFileHeader(ForwardsFile);

            // Running end point of every axis in absolute coordinates; all axes start at 0, so an
            // incremental move before any absolute one counts from the origin.
            float[] absolutePos = new float[Constants.AxisLabelsCount] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            bool absoluteMode = true;
            for (int i = 0; i < alteredOriginal.Count; ++i)
            {
                string trimmedLine = alteredOriginal[i].Trim();
                if (!trimmedLine.StartsWith(";"))
                {
                    List<string> lineSplit = new List<string>();
                    // Labels are 1-based, so list index 4 becomes N5; the reverse pass reuses the
                    // same numbers, so GOTO targets and IncrementalMoves refer to one line in both
                    // files.
                    lineSplit.Add(string.Format("N{0}", i + 1));
                    // Both numbers are read before the branch chain, which tests them in order, so
                    // a line that passes ValidGCodeLine is treated as a move even if it also
                    // carries an M code.
                    int? possibleGCodeNum = GetParameters.GetGCodeNumber(trimmedLine);
                    int? possibleMCodeNum = GetParameters.GetMCodeNumber(trimmedLine);
                    // Lines with G0 to G3, or with only axis words under a modal G0 to G3, become
                    // absolute moves. An axis-only line whose nearest earlier G code is 91 fails
                    // here, has no G or M number of its own, and falls through to the comment
                    // branch.
                    if (ValidGCodeLine(i, true, out int gCodeNum))
                    {
                        lineSplit.AddRange(ForwardAddGCodeLine(gCodeNum, i, ref absolutePos, absoluteMode));
                        // The mode tested is the one in effect when this line is reached, so the
                        // G91 line itself is never recorded, only the moves after it.
                        if (!absoluteMode)
                        {
                            IncrementalMoves.Add(i + 1);
                        }
                    }
                    else if (possibleGCodeNum == 90 || possibleGCodeNum == 91)
                    {
                        absoluteMode = possibleGCodeNum == 90;
                    }
                    else if (possibleMCodeNum == 61 || possibleMCodeNum == 64)
                    {
                        // M61 and M64 share this message, but only M61 gets the GOTO loop added
                        // after the join below.
                        lineSplit.Add("M225 #101 \"Pierce point found. Press button again to continue.\"");
                        if (possibleMCodeNum == 61)
                        {
                            listM61s.Add(i + 1);
                        }
                        else
                        {
                            listM64s.Add(i + 1);
                        }
                    }
                    else if (possibleMCodeNum == 62)
                    {
                        // Written as a comment, so an M62 line causes no pause in the forward
                        // file; only its number is kept.
                        lineSplit.Add("; M225 #101 \"On an M62. Will pierce at next standard pierce point.\"");
                        listM62s.Add(i + 1);
                    }
                    else if (possibleMCodeNum == 63)
                    {
                        // M63 is recorded in the M61 list and, like M61, gets the GOTO loop below.
                        lineSplit.Add("M225 #101 \"Previous restart point found. Press button again to continue.\"");
                        listM61s.Add(i + 1);
                    }
                    else
                    {
                        // Any other line, such as another M code or a motion word with no motion
                        // code in force, is kept as a comment after its label, so every
                        // non-comment source line still has an N label.
                        trimmedLine = "; " + trimmedLine;
                        lineSplit.Add(trimmedLine);
                    }
                    // Parts are joined with single spaces, e.g. N5 G1 X10 Y5 for an absolute move
                    // in a file that uses only X and Y.
                    ForwardsFile.Add(string.Join(" ", lineSplit));
                    // The GOTO targets the label just written, so whenever the test on #4201 and
                    // #4202 holds, control returns to the pause line and shows it again.
                    if (possibleMCodeNum == 61 || possibleMCodeNum == 63)
                    {
                        string restartGoto = string.Format(
                            "IF [!(#4201 || #4202)] THEN GOTO {0}", i + 1);
                        ForwardsFile.Add(restartGoto);
                    }
                }
            }
            // File.WriteAllLines overwrites any earlier file, and with no catch here a write
            // failure propagates out of the constructor.
            File.WriteAllLines(Constants.Directory + "forward.fwd", ForwardsFile);
        }

        /// <summary>
        /// Returns the motion part of a forward line. Each flagged axis is always emitted, taking
        /// its value from this line if present and otherwise carrying the last known position, so
        /// each move is a full absolute point. Example: at X10 in G91 mode, G1 X2 sets absolutePos
        /// to 12 and emits X12, and a following G1 Y3 still emits X12. Values print in invariant
        /// culture with up to five decimals and no trailing zeros, so 12.50 prints as 12.5.
        /// </summary>
        private List<string> ForwardAddGCodeLine(int gCodeNumber, int lineNumber,
            ref float[] absolutePos, bool absoluteMode)
        {
            List<string> gCodeLine = new List<string>();
            string originalLine = alteredOriginal[lineNumber].Trim();

            // ValidGCodeLine only passes codes 0 to 3 to this method, so any other value yields an
            // empty list and the line would be just its label.
            if (gCodeNumber >= 0 && gCodeNumber <= 3)
            {
                gCodeLine.Add(string.Format("G{0}", gCodeNumber));
                if (axesValid[Constants.XAxis])
                {
                    float? xVal = GetParameters.GetXParameter(originalLine);
                    if (xVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.XAxis] = xVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.XAxis] += xVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "X{0:0.#####}", absolutePos[Constants.XAxis]));
                }
                if (axesValid[Constants.YAxis])
                {
                    float? yVal = GetParameters.GetYParameter(originalLine);
                    if (yVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.YAxis] = yVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.YAxis] += yVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "Y{0:0.#####}", absolutePos[Constants.YAxis]));
                }
                if (axesValid[Constants.ZAxis])
                {
                    float? zVal = GetParameters.GetZParameter(originalLine);
                    if (zVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.ZAxis] = zVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.ZAxis] += zVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "Z{0:0.#####}", absolutePos[Constants.ZAxis]));
                }
                if (axesValid[Constants.AAxis])
                {
                    float? aVal = GetParameters.GetAParameter(originalLine);
                    if (aVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.AAxis] = aVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.AAxis] += aVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "A{0:0.#####}", absolutePos[Constants.AAxis]));
                }
                if (axesValid[Constants.BAxis])
                {
                    float? bVal = GetParameters.GetBParameter(originalLine);
                    if (bVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.BAxis] = bVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.BAxis] += bVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "B{0:0.#####}", absolutePos[Constants.BAxis]));
                }
                if (axesValid[Constants.CAxis])
                {
                    float? cVal = GetParameters.GetCParameter(originalLine);
                    if (cVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.CAxis] = cVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.CAxis] += cVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "C{0:0.#####}", absolutePos[Constants.CAxis]));
                }
                if (axesValid[Constants.UAxis])
                {
                    float? uVal = GetParameters.GetUParameter(originalLine);
                    if (uVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.UAxis] = uVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.UAxis] += uVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "U{0:0.#####}", absolutePos[Constants.UAxis]));
                }
                if (axesValid[Constants.VAxis])
                {
                    float? vVal = GetParameters.GetVParameter(originalLine);
                    if (vVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.VAxis] = vVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.VAxis] += vVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "V{0:0.#####}", absolutePos[Constants.VAxis]));
                }
                if (axesValid[Constants.WAxis])
                {
                    float? wVal = GetParameters.GetWParameter(originalLine);
                    if (wVal != null)
                    {
                        if (absoluteMode)
                        {
                            absolutePos[Constants.WAxis] = wVal.Value;
                        }
                        else
                        {
                            absolutePos[Constants.WAxis] += wVal.Value;
                        }
                    }
                    gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "W{0:0.#####}", absolutePos[Constants.WAxis]));
                }
                if (gCodeNumber == 2 || gCodeNumber == 3)
                {
                    float? rVal = GetParameters.GetRParameter(originalLine);
                    if (rVal != null && rVal != 0)
                    {
                        gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "R{0:0.####}", rVal));
                    }
                    else
                    {
                        float? iVal = GetParameters.GetIParameter(originalLine);
                        if (iVal == null)
                        {
                            iVal = 0.0F;
                        }
                        gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "I{0:0.#####}", iVal));
                        float? jVal = GetParameters.GetJParameter(originalLine);
                        if (jVal == null)
                        {
                            jVal = 0.0F;
                        }
                        gCodeLine.Add(string.Format(CultureInfo.InvariantCulture, "J{0:0.#####}", jVal));
                    }
                }
            }
            return gCodeLine;
        }

        /// <summary>
        /// Writes the same seven-line preamble to both files: five bare comment lines, the
        /// assignment to #101 and a jump whose target is #A, all before the first labelled line.
        /// </summary>
        private void AddTraverseFileHeader(List<string> list)
        {
            for (int i = 0; i < 5; ++i)
            {
                list.Add(";");
            }
            list.Add("#101 = 1");
            list.Add("IF #A THEN GOTO #A");
        }

        /// <summary>
        /// Walks upward from the line above lineNumber and returns the first G number found on any
        /// line, or -1 if none. Motion codes are not singled out: if the lines above an X2 line are
        /// G1 X0 and then G91, the result for X2 is 91, not 1.
        /// </summary>
        private int GetModalGCode(int lineNumber)
        {
            int modalGCode = -1;
            --lineNumber;
            while (lineNumber >= 0)
            {
                int? gCodeOption = GetParameters.GetGCodeNumber(alteredOriginal[lineNumber]);
                if (gCodeOption != null)
                {
                    modalGCode = gCodeOption.Value;
                    return modalGCode;
                }
                --lineNumber;
            }
            return modalGCode;
        }

        /// <summary>
        /// Decides whether a line is a motion line and which code it uses. Comment lines and lines
        /// starting with M are rejected, and an explicit G number is used as is. With no G number,
        /// a line counts only if it has a word for a flagged axis; findModalGCode true resolves it
        /// to the nearest earlier G code, which must be 0 to 3, while false accepts it with gCode
        /// left at -1. Every false return leaves gCode at -1.
        /// </summary>
        private bool ValidGCodeLine(int lineNumber, bool findModalGCode, out int gCode)
        {
            string trimmedLine = alteredOriginal[lineNumber].Trim();
            bool atLeastOneAxis = false;
            gCode = -1;

            if (trimmedLine.StartsWith(";") || trimmedLine.StartsWith("M"))
            {
                return false;
            }
            int? gCodeOption = GetParameters.GetGCodeNumber(trimmedLine);
            if (gCodeOption != null)
            {
                gCode = gCodeOption.Value;
            }
            else
            {
                atLeastOneAxis |= axesValid[Constants.XAxis] && GetParameters.GetXParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.YAxis] && GetParameters.GetYParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.ZAxis] && GetParameters.GetZParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.AAxis] && GetParameters.GetAParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.BAxis] && GetParameters.GetBParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.CAxis] && GetParameters.GetCParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.UAxis] && GetParameters.GetUParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.VAxis] && GetParameters.GetVParameter(trimmedLine) != null;
                atLeastOneAxis |= axesValid[Constants.WAxis] && GetParameters.GetWParameter(trimmedLine) != null;
                if (atLeastOneAxis & findModalGCode)
                {
                    gCode = GetModalGCode(lineNumber);
                }
            }
            // Example: G2 X1 I1 passes with 2; G90 X5 fails, because an explicit code outside 0 to
            // 3 is never replaced by a modal one; X5 after G1 passes with 1 when findModalGCode is
            // true, or with -1 when it is false.
            if (gCode == 0 || gCode == 1 || gCode == 2 || gCode == 3 ||
                (atLeastOneAxis && !findModalGCode))
            {
                return true;
            }
            gCode = -1;
            return false;
        }

        /// <summary>
        /// An axis becomes valid as soon as any line not starting with # or ; has a word for it,
        /// and then stays valid; the flags are reset first, so the result depends only on the
        /// current list. Example: a file that uses only X, Y and Z leaves the six other flags
        /// false, and those axes are never emitted in output moves.
        /// </summary>
        private void FindValidAxes()
        {
            for (int i = 0; i < Constants.AxisLabelsCount; ++i)
            {
                axesValid[i] = false;
            }
            for (int i = 0; i < alteredOriginal.Count; ++i)
            {
                if (!alteredOriginal[i].Trim().StartsWith("#") &&
                    !alteredOriginal[i].Trim().StartsWith(";"))
                {
                    if (!axesValid[Constants.XAxis])
                    {
                        axesValid[Constants.XAxis] = GetParameters.GetXParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.YAxis])
                    {
                        axesValid[Constants.YAxis] = GetParameters.GetYParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.ZAxis])
                    {
                        axesValid[Constants.ZAxis] = GetParameters.GetZParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.AAxis])
                    {
                        axesValid[Constants.AAxis] = GetParameters.GetAParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.BAxis])
                    {
                        axesValid[Constants.BAxis] = GetParameters.GetBParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.CAxis])
                    {
                        axesValid[Constants.CAxis] = GetParameters.GetCParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.UAxis])
                    {
                        axesValid[Constants.UAxis] = GetParameters.GetUParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.VAxis])
                    {
                        axesValid[Constants.VAxis] = GetParameters.GetVParameter(alteredOriginal[i]) != null;
                    }
                    if (!axesValid[Constants.WAxis])
                    {
                        axesValid[Constants.WAxis] = GetParameters.GetWParameter(alteredOriginal[i]) != null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds BackwardsFile by walking the original from its last line upward. It first writes
        /// a G0 to the final absolute position taken from the forward file, then for each motion
        /// line a move from that line's end point back to its start point, labelled with the line's
        /// own number. Comments, G90/G91 and other non-motion lines produce nothing. M61 to M64
        /// produce messages like the forward file's, except that M64 here also gets the GOTO loop.
        /// </summary>
        private void ReverseOriginalJob()
        {
            int counter = alteredOriginal.Count;
            int reverseLineNumber = alteredOriginal.Count;

            // Start point of the move being reversed, i.e. the end of the original line; refreshed
            // from position at the top of each iteration.
            float[] current = new float[Constants.AxisLabelsCount] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            //find first move

            BackwardsFile = new List<string>();
            AddTraverseFileHeader(BackwardsFile);

            // Relies on ForwardOriginalJob having run, since only ForwardsFile holds absolute
            // coordinates for the last move.
            float[] position = GetStartingPositionForReverseFile();
            // Labelled Count+1, one past every label the forward pass can produce, so it cannot
            // collide with a source line's N number.
            string firstMove = "N" + (reverseLineNumber + 1) + " G0 ";

            for (int i = 0; i < Constants.AxisLabelsCount; ++i)
            {
                if (axesValid[i])
                {
                    firstMove += Constants.ToAxis(i) + position[i].ToString("0.####", CultureInfo.InvariantCulture) + " ";
                }
            }

            BackwardsFile.Add(firstMove);

            // Runs Count-1 times, visiting indexes Count-1 down to 1, so the original's first line
            // is never reversed; with three lines, only N3 and N2 are handled.
            for (int i = 0; i < counter - 1; ++i)
            {
                string line = alteredOriginal[reverseLineNumber - 1].Trim();
                string[] separated = line.Split(' ');

                // Copied element by element into a separate array, so current keeps this start
                // point after position is replaced through the out argument below.
                current[Constants.XAxis] = position[Constants.XAxis];
                current[Constants.YAxis] = position[Constants.YAxis];
                current[Constants.ZAxis] = position[Constants.ZAxis];
                current[Constants.AAxis] = position[Constants.AAxis];
                current[Constants.BAxis] = position[Constants.BAxis];
                current[Constants.CAxis] = position[Constants.CAxis];
                current[Constants.UAxis] = position[Constants.UAxis];
                current[Constants.VAxis] = position[Constants.VAxis];
                current[Constants.WAxis] = position[Constants.WAxis];

                if (!line.StartsWith(";"))
                {
                    // M lines are matched by their first space-separated token exactly, so M61 or
                    // M61 P1 matches M61; any other M code emits nothing.
                    if (line.StartsWith("M"))
                    {
                        if (separated[0].Equals("M61") || separated[0].Equals("M64"))
                        {
                            BackwardsFile.Add("N" + reverseLineNumber
                                + " M225 #101 \"Pierce point encountered. Press button again to continue.\"");
                            BackwardsFile.Add("IF [!(#4201 || #4202)] THEN GOTO " + reverseLineNumber);
                        }

                        else if (separated[0].Equals("M62"))
                        {
                            BackwardsFile.Add("N" + reverseLineNumber
                                + " ; M225 #101 \"On an M62. Will pierce at next standard pierce point.\"");
                        }

                        else if (separated[0].Equals("M63"))
                        {
                            BackwardsFile.Add("N" + reverseLineNumber
                                + " M225 #101 \"Previous restart point found. Press button again to continue.\"");
                            BackwardsFile.Add("IF [!(#4201 || #4202)] THEN GOTO " + reverseLineNumber);
                        }
                    }
                    else
                    {
                        // Uses the same modal rule as the forward pass, so the lines treated as
                        // moves here match the ones written as moves there.
                        if (ValidGCodeLine(reverseLineNumber - 1, true, out int gCode))
                        {
                            string prefix = "";

                            // Running an arc backwards reverses its direction, so G2 becomes G3
                            // and G3 becomes G2; G0 and G1 are kept.
                            switch (gCode)
                            {
                                case 0:
                                    prefix = "G0 ";
                                    break;
                                case 1:
                                    prefix = "G1 ";
                                    break;
                                case 2:
                                    prefix = "G3 ";
                                    break;
                                case 3:
                                    prefix = "G2 ";
                                    break;
                            }

                            // The target is the start point of the original move, found by
                            // scanning from the previous line upward; position becomes a new array
                            // here, and the next iteration takes it as its start point.
                            GetAxisModalValues(reverseLineNumber, out position, current);
                            string reverseLine = "N" + reverseLineNumber + " " + prefix;
                            for (int j = 0; j < Constants.AxisLabelsCount; ++j)
                            {
                                if (axesValid[j])
                                {
                                    // For a relative move, the start is the end minus the delta,
                                    // which overrides the value from the scan. Example: current
                                    // X12 and original G1 X2 give X10; an axis absent from the
                                    // line has delta 0 and stays at current.
                                    if (IncrementalMoves.Contains(reverseLineNumber))
                                    {
                                        float? parameter = null;
                                        switch (j)
                                        {
                                            case Constants.XAxis:
                                                parameter = GetParameters.GetXParameter(line);
                                                break;
                                            case Constants.YAxis:
                                                parameter = GetParameters.GetYParameter(line);
                                                break;
                                            case Constants.ZAxis:
                                                parameter = GetParameters.GetZParameter(line);
                                                break;
                                            case Constants.AAxis:
                                                parameter = GetParameters.GetAParameter(line);
                                                break;
                                            case Constants.BAxis:
                                                parameter = GetParameters.GetBParameter(line);
                                                break;
                                            case Constants.CAxis:
                                                parameter = GetParameters.GetCParameter(line);
                                                break;
                                            case Constants.UAxis:
                                                parameter = GetParameters.GetUParameter(line);
                                                break;
                                            case Constants.VAxis:
                                                parameter = GetParameters.GetVParameter(line);
                                                break;
                                            case Constants.WAxis:
                                                parameter = GetParameters.GetWParameter(line);
                                                break;
                                        }
                                        position[j] = current[j] - (parameter ?? 0);
                                    }
                                    // Four decimals here against five in the forward file, so
                                    // 1.23456 is written as 1.2346.
                                    reverseLine += Constants.ToAxis(j) + string.Format(CultureInfo.InvariantCulture, "{0:0.####}", position[j]) + " ";
                                }
                            }
                            // gCode is still the original code here, not the swapped prefix, and
                            // the arc words are read from the original line.
                            if (gCode == 2 || gCode == 3)
                            {
                                // Any R in the line text selects radius form, and the R value is
                                // copied unchanged.
                                if (line.Contains("R"))
                                {
                                    reverseLine += "R" + GetParameters.GetRParameter(line).Value.ToString("0.####", CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    float I = GetNewArcCenterI(GetParameters.GetIParameter(line).Value, position[Constants.XAxis], current[Constants.XAxis]);
                                    float J = GetNewArcCenterJ(GetParameters.GetJParameter(line).Value, position[Constants.YAxis], current[Constants.YAxis]);
                                    reverseLine += "I" + I.ToString("0.####", CultureInfo.InvariantCulture) + " J" + J.ToString("0.####", CultureInfo.InvariantCulture);
                                }
                            }
                            BackwardsFile.Add(reverseLine);
                        }
                    }
                }
                // Steps to the previous source line; since lines are handled bottom-up, labels in
                // BackwardsFile descend.
                --reverseLineNumber;
            }
            // Overwrites any earlier reverse.rev in the same directory.
            File.WriteAllLines(Constants.Directory + "reverse.rev", BackwardsFile);
        }

        /// <summary>
        /// Fills modalPos with the last value of each used axis found scanning upward from
        /// lineNumber−2. Unused axes count as found at once. Indexing past the top of the list
        /// throws, and the catch sets every axis still missing to 0 and stops. An incremental line
        /// is read from its forward copy, which holds absolute values.
        /// </summary>
        private void GetAxisModalValues(int lineNumber, out float[] modalPos, float[] startingPos = null)
        {
            bool[] foundModalPos = new bool[Constants.AxisLabelsCount];
            modalPos = new float[Constants.AxisLabelsCount];
            // The scan starts at lineNumber-2 because lineNumber is 1-based: index lineNumber-1 is
            // the line being reversed, and the line before it is the first candidate for its start
            // point.
            int j = 2;
            string line;

            // startingPos survives in the result only for unflagged axes; every flagged axis is
            // later overwritten, either by a found value or by the 0 fallback.
            for (int i = 0; i < Constants.AxisLabelsCount; ++i)
            {
                foundModalPos[i] = !axesValid[i];
                if (startingPos != null)
                {
                    modalPos[i] = startingPos[i];
                }
            }
            // Each pass examines one earlier line and fills only the axes still missing, so each
            // axis takes its value from the nearest line that names it. Example: if the previous
            // line is G1 Y3 and the one above is G0 X1 Y1 Z2, the result is X1 Y3 Z2.
            while (foundModalPos.Any(b => !b))
            {
                int testLineNumber = lineNumber - j;
                try
                {
                    line = alteredOriginal[testLineNumber];
                }
                catch
                {
                    for (int i = 0; i < Constants.AxisLabelsCount; ++i)
                    {
                        if (!foundModalPos[i])
                        {
                            modalPos[i] = 0.0f;
                        }
                    }
                    return;
                }
                // Comments, M lines and lines with a non-motion G code are skipped, and the scan
                // goes on upward.
                if (!line.StartsWith(";")
                    && !line.StartsWith("M") && ValidGCodeLine(testLineNumber, false, out int gCodeNumber))
                {
                    // IncrementalMoves holds 1-based numbers, hence the +1; the lookup prefix ends
                    // in a space so that N1 does not match N12.
                    if (IncrementalMoves.Contains(testLineNumber + 1))
                    {
                        // The forward copy of an incremental move holds its absolute end point.
                        line = ForwardsFile.First(l => l.StartsWith("N" + (testLineNumber + 1) + " "));
                    }
                    for (int i = 0; i < Constants.AxisLabelsCount; ++i)
                    {
                        if (!foundModalPos[i])
                        {
                            float? possibleParam = null;
                            switch (i)
                            {
                                case Constants.XAxis:
                                    possibleParam = GetParameters.GetXParameter(line);
                                    break;
                                case Constants.YAxis:
                                    possibleParam = GetParameters.GetYParameter(line);
                                    break;
                                case Constants.ZAxis:
                                    possibleParam = GetParameters.GetZParameter(line);
                                    break;
                                case Constants.AAxis:
                                    possibleParam = GetParameters.GetAParameter(line);
                                    break;
                                case Constants.BAxis:
                                    possibleParam = GetParameters.GetBParameter(line);
                                    break;
                                case Constants.CAxis:
                                    possibleParam = GetParameters.GetCParameter(line);
                                    break;
                                case Constants.UAxis:
                                    possibleParam = GetParameters.GetUParameter(line);
                                    break;
                                case Constants.VAxis:
                                    possibleParam = GetParameters.GetVParameter(line);
                                    break;
                                case Constants.WAxis:
                                    possibleParam = GetParameters.GetWParameter(line);
                                    break;
                            }
                            if (possibleParam.HasValue)
                            {
                                foundModalPos[i] = true;
                                modalPos[i] = possibleParam.Value;
                            }
                        }
                    }
                }
                ++j;
            }
        }

        private float GetNewArcCenterI(float i, float endX, float current)
        {
            float arcCenter = endX + i;
            float centerDifference = current - arcCenter;
            return -centerDifference;
        }

        /// <summary>
        /// Same computation on the Y axis with the J offset. Example: start Y0, end Y0 and J3 give
        /// a centre at Y3, so the new J = 0 + 3 - 0 = 3.
        /// </summary>
        private float GetNewArcCenterJ(float j, float endY, float current)
        {
            float arcCenter = endY + j;
            float centerDifference = current - arcCenter;
            return -centerDifference;
        }

        /// <summary>
        /// Reads the last forward line containing G0, G1, G2 or G3 text, scanning from the end down
        /// to index 1, and sets each axis missing from it to 0. Forward motion lines carry every
        /// flagged axis in absolute form, so this yields the position after the final move; with no
        /// such line, the result is all zeros.
        /// </summary>
        private float[] GetStartingPositionForReverseFile()
        {
            float[] position = new float[Constants.AxisLabelsCount];
            for (int i = ForwardsFile.Count - 1; i > 0; --i)
            {
                if (ForwardsFile[i].Contains("G0") || ForwardsFile[i].Contains("G1") ||
                    ForwardsFile[i].Contains("G2") || ForwardsFile[i].Contains("G3"))
                {
                    string line = ForwardsFile[i];
                    for (int j = 0; j < Constants.AxisLabelsCount; ++j)
                    {
                        float? val = null;
                        switch (j)
                        {
                            case Constants.XAxis:
                                val = GetParameters.GetXParameter(line);
                                break;
                            case Constants.YAxis:
                                val = GetParameters.GetYParameter(line);
                                break;
                            case Constants.ZAxis:
                                val = GetParameters.GetZParameter(line);
                                break;
                            case Constants.AAxis:
                                val = GetParameters.GetAParameter(line);
                                break;
                            case Constants.BAxis:
                                val = GetParameters.GetBParameter(line);
                                break;
                            case Constants.CAxis:
                                val = GetParameters.GetCParameter(line);
                                break;
                            case Constants.UAxis:
                                val = GetParameters.GetUParameter(line);
                                break;
                            case Constants.VAxis:
                                val = GetParameters.GetVParameter(line);
                                break;
                            case Constants.WAxis:
                                val = GetParameters.GetWParameter(line);
                                break;
                        }
                        position[j] = val.HasValue ? val.Value : 0.0F;
                    }
                    break;
                }
            }
            return position;
        }

        /// <summary>
        /// Returns the array itself, not a copy, so writes by a caller change this instance's
        /// flags.
        /// </summary>
        public bool[] GetAxesValid()
        {
            return axesValid;
        }
    }
}
