/*
 * Restarts a job after an interruption. It checks that the loaded job matches the saved restart.
 * It then lets the operator step forward or backward by writing small temporary G-code jobs and
 * starting them. Finally it writes a resume job that replays the original program from a chosen
 * pick-up block. The stepping and resume code resolve the executing line to an original block
 * number through GetOriginalBlockNumber, which maps the negative block numbers of these generated
 * jobs back to real blocks; PartialGCode supplies the rest of that block, with arcs rebuilt in R
 * form. Every load goes through a handshake that polls the controller's current job name before
 * cycle start is pressed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MivoLor;
using static MivoLor.CNCPipe;
using static MivoLor.CNCPipe.Plc;
using System.Windows.Threading;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Windows.Forms.Integration;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Xml.Serialization;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Forms;

namespace Traverse
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Prepares restart mode from a saved restart. If the saved path is missing, or the loaded
        /// job differs from it, a message is shown and restart mode is left. Example: a saved path
        /// ending "part.cnc.rsm" is accepted only when the loaded job's full path, with doubled
        /// backslashes collapsed, ends "part.cnc". On success it starts an empty placeholder job,
        /// cancels it at once and hands the stored interrupt X and Y to the controller.
        /// </summary>
        private void EstablishPreviousFlameOutValues()
        {
            if (string.IsNullOrEmpty(originalJobPath) || !File.Exists(originalJobPath))
            {
                APIUtils.AddMessage("No previous Restart found", messageBackground, messageFont);
                ExitRestartMode();
                return;
            }

            APIUtils.GetFullPathJobNameCurrent(out string jobName);
            string rsmName = originalJobPath;

            // Doubled backslashes are collapsed so an escaped path still compares equal to
            // originalJobPath.
            jobName = jobName.Replace(@"\\", @"\");

            // Drops the four-character ".rsm" suffix, so a resume file compares against the job it
            // was generated from.
            if (rsmName.EndsWith(".rsm"))
            {
                rsmName = rsmName.Substring(0, rsmName.Length - 4);
            }

            if (!jobName.Equals(rsmName))
            {
                APIUtils.AddMessage("Loaded job does not match previous Restart", messageBackground, messageFont);
                ExitRestartMode();
                return;
            }

            // The first entry, with usePrevious false, resets everything and then sets the flag.
            // Later entries only reset the previous flame-out values.
            if (usePrevious) { ResetPreviousFlameOutValues(); }
            else
            {
                ResetValuesForFreshStart();
                usePrevious = true;
            }

            // inRSMFile later decides whether ResumeCycleStart runs originalJobName or the freshly
            // written resume_job.rsm.
            if (originalJobPath.EndsWith(".rsm"))
            {
                inRSMFile = true;
            }
            else { inRSMFile = false; }

            // An empty list makes resume_recovery.cnc an empty program; it is loaded and started
            // through ExecuteJob and then cancelled by the next press.
            List<string> tempJob = new List<string>();
            File.WriteAllLines(Constants.Directory + "resume_recovery.cnc", tempJob);
            ExecuteJob(Constants.Directory + "resume_recovery.cnc");
            InternalCycleCancelButton.Press();
            APIUtils.SetPlasmaInterruptPoint(interruptPointX, interruptPointY);

            return;
        }

        /// <summary>
        /// Turns the position where the resume job was stopped into a restart block. resume holds
        /// the resume job's lines and the controller's line number is 1-based, hence currentLine -
        /// 1. Blocks -6, -2 and -1 are the lead-in rapid, option M-code and pick-up move that
        /// ResumeOriginalJob writes. For those the stored current position is kept; for any other
        /// block it is refreshed from the DRO fields.
        /// </summary>
        private void GetFlameOutValuesFromRSM()
        {
            APIUtils.GetDro(out interruptPointX, out interruptPointY, out interruptPointZ);

            FeedHoldButton.Press(settings.Attributes.FeedHoldPauseTime);
            APIUtils.GetCurrentStackLevelZeroLineInfo(out int currentLine);

            if (!new int[] {-6, -2, -1}.Contains(GetParameters.GetBlockNumber(resume[currentLine - 1]).Value))
            {
                UpdatePosition();
            }

            // This becomes restartLineNumber, which GetOriginalBlockNumber returns while firstCall
            // is true. It may still be a negative recovery number, which that method then maps
            // back to a real block.
            int returnLineNumber = GetParameters.GetBlockNumber(resume[currentLine - 1]).Value;

            restartLineNumber = returnLineNumber;

            firstCall = true;

            // User system variable 101 becomes remainingParts; zero or negative falls back to 1,
            // so 3.0 gives 3 and 0 gives 1.
            APIUtils.GetUserSystemVariable(101, out double parts);
            if (parts > 0) { remainingParts = (int)parts;}
            else { remainingParts = 1; }

            ResetPreviousFlameOutValues();

            InternalCycleCancelButton.Press();
        }

        /// <summary>
        /// Leaves mouse-picked mode and clears all three point-picking flags, so stepping again
        /// reads block numbers from the executing temporary job.
        /// </summary>
        private void SwitchFromMouse()
        {
            usingMouseCoords = false;
            pickingLeadInPoint = false;
            pickingPickUpPoint = false;
            pickingPiercePoint = false;
        }

        /// <summary>
        /// Builds forward_reverse.cnc for one forward step and runs it. The job sets the feed to
        /// the slowest jog rate and moves with G1 to the current position (N-3) or the mouse
        /// pick-up point (N-7). It then adds the rest of the current block and calls forward.fwd
        /// with A set to the next block found in forwards. Every variant ends with #33500 = 1, an
        /// N-4 M225 block carrying an end-of-job message, and a loop back to N-4 until #4201 or
        /// #4202 is nonzero.
        /// </summary>
        private void ForwardButtonPressed()
        {
            bool doMacroCall = true;

            int _originalLineNumber;

            if (!usingMouseCoords)
            {
                _originalLineNumber = GetOriginalBlockNumber();
            }
            else
            {
                _originalLineNumber = pickupLine;
            }

            string partial = PartialGCode();

            tempJobList = new List<string>();

            double feedRate = GetFeedRate();
            tempJobList.Add("F" + feedRate.ToString(CultureInfo.InvariantCulture));

            // On the first step the stored position is refreshed from the DRO before it goes into
            // the N-3 move.
            if (firstCall) { UpdatePosition(); }

            if (!usingMouseCoords)
            {
                tempJobList.Add("N-3 G1 X" + currentXPosition.ToString(CultureInfo.InvariantCulture) + " Y" + currentYPosition.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                tempJobList.Add("N-7 G1 X" + pickUpPoint.Value.X.ToString(CultureInfo.InvariantCulture) + " Y" + pickUpPoint.Value.Y.ToString(CultureInfo.InvariantCulture));
            }

            // -4 is the past-the-end marker from GetOriginalBlockNumber; the macro call is added
            // only when direction is set, otherwise the job just moves and waits at N-4.
            if (_originalLineNumber == -4)
            {
                if (direction)
                {
                    tempJobList.Add("G65 \"" + Constants.Directory + "forward.fwd\"");
                }
                tempJobList.Add("#33500 = 1");
                tempJobList.Add("N-4 M225 #33500 \"Reached end of job.\"");
                tempJobList.Add("IF [!(#4201 || #4202)] THEN GOTO -4");
                File.WriteAllLines(Constants.Directory + "forward_reverse.cnc", tempJobList);
                CycleStartForTempJob();
                return;
            }

            // At block 1 PartialGCode returns only a comment line, so forward.fwd is called with
            // no A word.
            if (_originalLineNumber == 1)
            {
                tempJobList.Add("G65 \"" + Constants.Directory + "forward.fwd\"");
                tempJobList.Add("#33500 = 1");
                tempJobList.Add("N-4 M225 #33500 \"Reached end of job.\"");
                tempJobList.Add("IF [!(#4201 || #4202)] THEN GOTO -4");
                File.WriteAllLines(Constants.Directory + "forward_reverse.cnc", tempJobList);
                CycleStartForTempJob();
                return;
            }

            // Blocks listed as M61, M62 or M64 lines get no partial block; any other block has its
            // remaining part replayed before the macro call.
            if (!listM61s.Contains(_originalLineNumber) && !listM62s.Contains(_originalLineNumber) && !listM64s.Contains(_originalLineNumber))
            {
                tempJobList.Add(partial);
            }

            // Example: at block 10, with no 11 in forwards but a 12, the search stops at 12 and
            // writes A12. Once past alteredOriginal.Count it stops and writes no call, so the job
            // ends at the N-4 wait.
            int indexBlockNumber = _originalLineNumber + 1;
            while (forwards.FindIndex(ByBlockNumber(indexBlockNumber)) == -1)
            {
                indexBlockNumber++;
                if (indexBlockNumber > alteredOriginal.Count)
                {
                    doMacroCall = false;
                    break;
                }
            }

            if (doMacroCall)
            {
                tempJobList.Add(string.Format("G65 \"{0}\" A{1}", Constants.Directory + "forward.fwd", indexBlockNumber));
            }

            tempJobList.Add("#33500 = 1");
            tempJobList.Add("N-4 M225 #33500 \"Reached end of job.\"");
            tempJobList.Add("IF [!(#4201 || #4202)] THEN GOTO -4");
            File.WriteAllLines(Constants.Directory + "forward_reverse.cnc", tempJobList);

            CycleStartForTempJob();
        }

        /// <summary>
        /// Mirror of ForwardButtonPressed for a backward step. It calls reverse.rev and ends with
        /// an N1 message block for the beginning of the job, looping back to N1 instead of N-4.
        /// </summary>
        private void ReverseButtonPressed()
        {
            bool doMacroCall = true;

            int _originalLineNumber;

            if (!usingMouseCoords)
            {
                _originalLineNumber = GetOriginalBlockNumber();
            }
            else
            {
                _originalLineNumber = pickupLine;
            }

            string partial = PartialGCode();

            tempJobList = new List<string>();

            double feedRate = GetFeedRate();
            tempJobList.Add("F" + feedRate.ToString(CultureInfo.InvariantCulture));

            if (firstCall) { UpdatePosition(); }

            if (!usingMouseCoords)
            {
                tempJobList.Add("N-3 G1 X" + currentXPosition.ToString(CultureInfo.InvariantCulture) + " Y" + currentYPosition.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                tempJobList.Add("N-7 G1 X" + pickUpPoint.Value.X.ToString(CultureInfo.InvariantCulture) + " Y" + pickUpPoint.Value.Y.ToString(CultureInfo.InvariantCulture));
            }

            // At block 1 the reverse macro is added only when direction is false. At the end
            // marker -4 it is always called, with no A word.
            if (_originalLineNumber == 1)
            {
                if (!direction)
                {
                    tempJobList.Add("G65 \"" + Constants.Directory + "reverse.rev\"");
                }
                tempJobList.Add("#33500 = 1");
                tempJobList.Add("N1 M225 #33500 \"Reached beginning of job.\"");
                tempJobList.Add("IF [!(#4201 || #4202)] THEN GOTO 1");
                File.WriteAllLines(Constants.Directory + "forward_reverse.cnc", tempJobList);
                CycleStartForTempJob();
                return;
            }

            if (_originalLineNumber == -4)
            {
                tempJobList.Add("G65 \"" + Constants.Directory + "reverse.rev\"");
                tempJobList.Add("#33500 = 1");
                tempJobList.Add("N1 M225 #33500 \"Reached beginning of job.\"");
                tempJobList.Add("IF [!(#4201 || #4202)] THEN GOTO 1");
                File.WriteAllLines(Constants.Directory + "forward_reverse.cnc", tempJobList);
                CycleStartForTempJob();
                return;
            }

            if (!listM61s.Contains(_originalLineNumber) && !listM62s.Contains(_originalLineNumber) && !listM64s.Contains(_originalLineNumber))
            {
                tempJobList.Add(partial);
            }

            // Searches downward for the nearest earlier block present in backwards: from 10, with
            // 9 missing, it writes A8. Below 0 no call is written.
            int indexBlockNumber = _originalLineNumber - 1;
            while (backwards.FindIndex(ByBlockNumber(indexBlockNumber)) == -1)
            {
                indexBlockNumber--;
                if (indexBlockNumber < 0)
                {
                    doMacroCall = false;
                    break;
                }
            }

            if (doMacroCall)
            {
                tempJobList.Add(string.Format("G65 \"{0}\" A{1}", Constants.Directory + "reverse.rev", indexBlockNumber));
            }

            tempJobList.Add("#33500 = 1");
            tempJobList.Add("N1 M225 #33500 \"Reached beginning of job.\"");
            tempJobList.Add("IF [!(#4201 || #4202)] THEN GOTO 1");
            File.WriteAllLines(Constants.Directory + "forward_reverse.cnc", tempJobList);

            CycleStartForTempJob();
        }

        /// <summary>
        /// Returns the remainder of the current original block as one G-code line. Block 1 and -4
        /// yield a comment, so a job that includes it gains nothing executable. The end point comes
        /// from the block's line in forwards, or in backwards while reversing. On a first reverse
        /// call, or while currentLineNumber is 8 or less, it comes instead from the nearest earlier
        /// forwards line with both X and Y, or 0,0 when none exists.
        /// </summary>
        private string PartialGCode()
        {
            int _originalLineNumber;
            if (usingMouseCoords)
            {
                _originalLineNumber = pickupLine;
            }
            else
            {
                _originalLineNumber = GetOriginalBlockNumber();
            }

            if ((_originalLineNumber == 1) || (_originalLineNumber == -4)) { return "; Index out of range."; }

            string currentLine;
            float? x, y;
            int index;

            if (reverseButtonHeld)
            {
                if (!firstCall && currentLineNumber > 8)
                {
                    index = backwards.FindIndex(ByBlockNumber(_originalLineNumber));
                    x = GetParameters.GetXParameter(backwards[index]);
                    y = GetParameters.GetYParameter(backwards[index]);
                }
                else
                {
                    // The walk starts one line before the block; index -1 sets both coordinates to
                    // 0, which ends the loop.
                    index = forwards.FindIndex(ByBlockNumber(_originalLineNumber)) - 1;
                    do
                    {
                        if (index == -1)
                        {
                            y = x = 0;
                        }
                        else
                        {
                            x = GetParameters.GetXParameter(forwards[index]);
                            y = GetParameters.GetYParameter(forwards[index]);
                            index -= 1;
                        }
                    } while (x == null || y == null);
                }

                currentLine = backwards.Find(ByBlockNumber(_originalLineNumber));

            }
            else
            {
                currentLine = forwards.Find(ByBlockNumber(_originalLineNumber));
                index = forwards.FindIndex(ByBlockNumber(_originalLineNumber));
                x = GetParameters.GetXParameter(forwards[index]);
                y = GetParameters.GetYParameter(forwards[index]);
            }

            // Lines with no G word, or a G word other than 2 or 3, are returned as read; arcs are
            // rebuilt.
            int? gCodeNumber = GetParameters.GetGCodeNumber(currentLine);

            if (gCodeNumber != null)
            {
                string[] currentSplit = currentLine.Split(' ');

                if (gCodeNumber == 2 || gCodeNumber == 3)
                {
                    if (reverseButtonHeld)
                    {
                        // Start point of the arc. While reversing the search begins at this block;
                        // going forward it begins at the block before.
                        GetPreviousXY(_originalLineNumber);
                    } else
                    {
                        GetPreviousXY(_originalLineNumber - 1);
                    }
                    Point start = new Point(prevX, prevY);
                    Point end = new Point(x.Value, y.Value);

                    double newRadius;
                    double radius;
                    if (currentLine.Contains('R'))
                    {
                        radius = Convert.ToDouble(currentSplit[4].Substring(1));
                        newRadius = GetCorrectRadiusWithRValue(currentLine, (int)gCodeNumber, start, end, radius, _originalLineNumber);
                    } else
                    {
                        radius = GetParameters.GetRadius(Convert.ToSingle(currentSplit[4].Substring(1)), Convert.ToSingle(currentSplit[5].Substring(1)));
                        newRadius = GetCorrectRadiusWithIJValues(currentLine, (int)gCodeNumber, start, end, radius, _originalLineNumber);
                    }
                    // Rewrites the arc in radius form with at most four decimals, whichever form
                    // the block used. Example: end 12.5,3 and radius -4.25 give "G2 X12.5 Y3
                    // R-4.25" after the block number.
                    currentLine = $"N{_originalLineNumber} G{gCodeNumber} X{end.X:0.####} Y{end.Y:0.####} R{newRadius:0.####}";
                    return currentLine;
                }
                // Joining the split tokens reproduces the line, so the only effect is trimming
                // leading and trailing whitespace.
                currentLine = string.Join(" ", currentSplit).Trim();
            }
            return currentLine;
        }

        private double GetCorrectRadiusWithIJValues(string partialLine, int gCodeNumber, Point start, Point end, double radius, int originalLineNumber)
        {
            string[] splitPartialLine = partialLine.Split(' ');
            object[] returnedObject = GetArcValues(partialLine, splitPartialLine, gCodeNumber, end, radius, originalLineNumber);
            Point machinePosition = (Point)returnedObject[1];
            Point center = (Point)returnedObject[3];

            bool M2OrM3NoIJValues = (bool)returnedObject[4];
            bool isFirstPass = (bool)returnedObject[5];

            if (reverseButtonHeld)
            {
                if (!M2OrM3NoIJValues)
                {
                    radius = -radius;
                }
            }
            else if (M2OrM3NoIJValues && !isFirstPass)
            {
                radius = -radius;
            }

            double angle = FullAngle(gCodeNumber, start, center, end);
            double angle2 = FullAngle(gCodeNumber, start, center, machinePosition);

            // A final negation applies when the swept angle is 180 within Angle180Tolerance. It
            // also applies when the angle lies strictly between 180 and 360 and the machine
            // position's angle falls between angle - 180 and 180. With angle 270, angle2 120 flips
            // and angle2 60 does not.
            if (GetParameters.RoundoffEqual(angle, 180, settings.Attributes.Angle180Tolerance) || (angle2 > angle - 180 && angle2 < 180 && angle > 180 && angle < 360))
            {
                radius = -radius;
            }

            return radius;
        }

        /// <summary>
        /// R-form counterpart. The radius is returned unchanged on the first pass or when the swept
        /// angle is exactly 180, with no tolerance. Otherwise it is negated when reversing with the
        /// slot-4 flag set, or going forward with it clear, the opposite pairing from
        /// GetCorrectRadiusWithIJValues.
        /// </summary>
        private double GetCorrectRadiusWithRValue(string partialLine, int gCodeNumber, Point start, Point end, double radius, int originalLineNumber)
        {
            string[] splitPartialLine = partialLine.Split(' ');

            object[] returnArray = GetArcValues(partialLine, splitPartialLine, gCodeNumber, end, radius, originalLineNumber);
            Point center = (Point)returnArray[3];

            bool M2OrM3NoIJValues = (bool)returnArray[4];
            bool isFirstPass = (bool)returnArray[5];

            double angle = FullAngle(gCodeNumber, start, center, end);

            if (isFirstPass || angle == 180)
            {
              return radius;
            }
            if (reverseButtonHeld)
            {
                if (M2OrM3NoIJValues)
                {
                    radius = -radius;
                }
            }
            else if (!M2OrM3NoIJValues)
            {
                radius = -radius;
            }

            return radius;
        }

        /// <summary>
        /// Turns the chosen pick-up point into a running job. With no valid point it shows a red
        /// warning and returns without leaving restart mode. Block 1 reruns the original job from
        /// the top, and -4 just leaves restart mode. Any other block writes resume_job.rsm and runs
        /// it, or originalJobName when the restart came from an .rsm.
        /// </summary>
        private void ResumeCycleStart()
        {
            ConsoleManager.WriteLine("Creating Resume Job");

            if (((usingMouseCoords) && !(pickUpPoint != null)) || (!usingMouseCoords && !isValidRestartPoint))
            {
                // The brush is created and assigned through the window's dispatcher, on its UI
                // thread.
                this.Dispatcher.Invoke(() => { TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d00000")); });
                MessageWindow = "WARNING: You must select a Pick Up Point using the mouse or the Traverse buttons";
                ConsoleManager.WriteLine("WARNING: You must select a Pick Up Point using the mouse or the Traverse buttons");
                pauseMessageClear = true;
                return;
            }

            // A mouse pick without a lead-in point uses the pick-up point itself, so
            // GetOptionMacro computes zero deltas.
            if (usingMouseCoords && leadInPoint == null)
            {
                leadInPoint = pickUpPoint;
            }

            int _originalLineNumber;

            if (!usingMouseCoords)
            {
                _originalLineNumber = GetOriginalBlockNumber();
            }
            else
            {
                _originalLineNumber = pickupLine;
            }

            if (_originalLineNumber == 1)
            {
                ExecuteJob(originalJobPath);
                ExitRestartMode();
                return;
            }

            if (_originalLineNumber == -4)
            {
                ExitRestartMode();
                return;
            }

            // Writes resume_job.rsm in every case, including when an .rsm restart then runs
            // originalJobName instead.
            ResumeOriginalJob();

            loadingRSM = true;
            if (inRSMFile)
            {
                ExecuteJob(Constants.Directory + originalJobName);
            }
            else // orignal job was .cnc, we need to execute from resume_job.rsm
            {
                ExecuteJob(Constants.Directory + "resume_job.rsm");
            }

            // Busy-waits until the controller reports an automatic run in progress, for at most
            // 10 seconds, so a job that fails to start doesn't hang the button logic. loadingRSM
            // therefore stays set for the entire load.
            IOState jobState;
            DateTime giveUp = DateTime.Now.AddSeconds(10);
            do APIUtils.GetPcSystemVariableBit(PcToMpuSysVarBit.AutoOperationInProgressPcToMpuFlag, out jobState);
            while (jobState != IOState.IO_LOGICAL_1 && DateTime.Now < giveUp);

            loadingRSM = false;
            cycleStartHit = true;
            ExitRestartMode();
        }

        /// <summary>
        /// Loads and then presses cycle start; the press happens once LoadJobHandshake returns,
        /// whether the name matched or the handshake gave up.
        /// </summary>
        private void ExecuteJob(string jobPath)
        {
            ConsoleManager.WriteLine("Executing Job: " + jobPath);
            LoadJobHandshake(jobPath);
            InternalCycleStartButton.Press();
        }

        /// <summary>
        /// Confirms a load by polling the controller's full current job path until it equals
        /// jobPath exactly. Every 100 polls the load is reissued; on the 300th poll it gives up.
        /// Load is therefore called at most three times, and the logged attempt numbers run from 0
        /// to 299. A failed torch_check_macro.cnc load also presses TorchCheckMemoryBitToggle.
        /// </summary>
        private void LoadJobHandshake(string jobPath)
        {
            APIUtils.Load(jobPath);
            int counter = 0;
            int tries = 0;
            string jobNameCurr;
            do
            {
                APIUtils.GetFullPathJobNameCurrent(out jobNameCurr);
                ConsoleManager.WriteLine("Load Job Handshake Attempt #" + (tries * 100 + counter).ToString());
                counter++;
                if (counter == 100)
                {
                    counter = 0;
                    tries++;
                    if (tries == 3)
                    {
                        if (jobPath.Equals(Constants.Directory + "torch_check_macro.cnc"))
                        {
                            TorchCheckMemoryBitToggle.Press();
                        }                     
                        ConsoleManager.WriteLine(jobPath + " failed to load");
                        return;
                    }
                    APIUtils.Load(jobPath);
                }
            } while (jobNameCurr != jobPath);
        }

        /// <summary>
        /// Spins with no timeout until neither the auto-operation flag nor the program-running flag
        /// is set.
        /// </summary>
        private void CNC12Handshake()
        {
            IOState jobState;
            do APIUtils.GetPcSystemVariableBit(PcToMpuSysVarBit.ProgramRunningPcToMpuFlag, out jobState);
            while (JobInProgress() || jobState == IOState.IO_LOGICAL_1);
        }

        /// <summary>
        /// Compares only the short job name, so the load handshake is skipped when
        /// forward_reverse.cnc is already the current job.
        /// </summary>
        private void CycleStartForTempJob()
        {
            APIUtils.GetJobNameCurrent(out string jobName);

            if (!jobName.Equals("forward_reverse.cnc"))
            {
                LoadJobHandshake(Constants.Directory + "forward_reverse.cnc");
            }

            InternalCycleStartButton.Press();
        }

        /// <summary>
        /// Copies the latest DRO fields, narrowed to float; these coordinates feed the N-3 step
        /// move and the N-1 pick-up move.
        /// </summary>
        private void UpdatePosition()
        {
            currentXPosition = (float)_drox;
            currentYPosition = (float)_droy;
            currentZPosition = (float)_droz;
        }

        /// <summary>
        /// Step feed is the slowest of the X and Y fast and slow jog rates, each floored at 1.0.
        /// 400, 100, 300 and 50 give F50, and 400, 0, 300 and 50 give F1.
        /// </summary>
        private double GetFeedRate()
        {
            APIUtils.GetRate(Axes.AXIS_1, Axis.Rate.FAST_JOG, out double xJOV);
            APIUtils.GetRate(Axes.AXIS_1, Axis.Rate.SLOW_JOG, out double xReg);
            APIUtils.GetRate(Axes.AXIS_2, Axis.Rate.FAST_JOG, out double yJOV);
            APIUtils.GetRate(Axes.AXIS_2, Axis.Rate.SLOW_JOG, out double yReg);
            xJOV = Math.Max(1.0, xJOV);
            xReg = Math.Max(1.0, xReg);
            yJOV = Math.Max(1.0, yJOV);
            yReg = Math.Max(1.0, yReg);
            return (new double[] { xJOV, xReg, yJOV, yReg }).Min();
        }

        private bool JobInProgress()
        {
            APIUtils.GetPcSystemVariableBit(PcToMpuSysVarBit.AutoOperationInProgressPcToMpuFlag, out IOState jobState);
            return (jobState == IOState.IO_LOGICAL_1);
        }

        private void ExitRestartMode()
        {
            RestartButton.Press();
            APIUtils.RefreshGraph(true);
        }

        /// <summary>
        /// Writes resume_job.rsm for pick-up block n. Example for n = 5: header, GOTO -11, N1 to
        /// N4, GOTO 5, the recovery section from N-11, GOTO 6, then N5 to the end and a
        /// part-counter loop. The first pass jumps straight to N-11, runs the recovery moves and
        /// the partial block, and skips N5. Later passes start at N1, and the GOTO 5 after N4 jumps
        /// over the recovery section, so N5 runs whole.
        /// </summary>
        private void ResumeOriginalJob()
        {
            resume.Clear();
            // Block numbers are stripped and the lines renumbered, so list entry i becomes block i
            // + 1 whatever its original numbering.
            List<string> alteredOriginalWithoutBlockNumbers = RemoveBlockNumbersFromOriginal(original);

            int _originalLineNumber;

            if (!usingMouseCoords)
            {
                _originalLineNumber = GetOriginalBlockNumber();
            }
            else
            {
                _originalLineNumber = pickupLine;
            }

            GenerateResumeFileHeader();

            resume.Add("GOTO -11");
            for (int i = 0; i < _originalLineNumber - 1; i++)
            {
                resume.Add("N" + (i + 1).ToString() + " " + alteredOriginalWithoutBlockNumbers[i]);
            }

            resume.Add("GOTO " + _originalLineNumber.ToString());

            resume.Add("N-11 G90");

            string modalCode;
            // N-11 sets G90 for the recovery moves; N-10 restores G91 when the block after the
            // pick-up is listed in fwdRev.IncrementalMoves.
            if (fwdRev.IncrementalMoves.Contains(_originalLineNumber + 1))
            {
                modalCode = "G91";
            }
            else
            {
                modalCode = "G90";
            }

            // Order of the recovery section: GetOptionMacro's N-8, N-6 and N-2 lines (and N-9 when
            // written), then the N-1 pick-up move, then the partial block.
            GetOptionMacro(_originalLineNumber);

            GeneratePickupPointInstruction(_originalLineNumber);

            if (!listM61s.Contains(_originalLineNumber) && !listM62s.Contains(_originalLineNumber) && !listM64s.Contains(_originalLineNumber))
            {
                string line = PartialGCode();
                string[] transfer = line.Split(' ');
                // The partial block is renumbered N-5, which GetOriginalBlockNumber maps to the
                // previous block; each token is followed by a space when rebuilt.
                transfer[0] = "N-5";
                line = "";
                for (int j = 0; j < transfer.Length; j++)
                {
                    line += transfer[j] + " ";
                }
                resume.Add(line);
                resume.Add("N-10 " + modalCode);
                resume.Add("GOTO " + (_originalLineNumber + 1).ToString());
            }
            else
            {
                if (listM61s.Contains(_originalLineNumber) || listM64s.Contains(_originalLineNumber))
                {
                    resume.Add("N-10 " + modalCode);
                    resume.Add("GOTO " + (_originalLineNumber + 1).ToString());
                }
            }

            // Lets GetOriginalBlockNumber map the recovery numbers -1, -2, -6, -8 and -9 back to
            // the pick-up block.
            returnToBlockNum = _originalLineNumber;

            for (int i = _originalLineNumber - 1; i < alteredOriginalWithoutBlockNumbers.Count; i++)
            {
                string tempLine = "N" + (i + 1).ToString() + " " + alteredOriginalWithoutBlockNumbers[i];
                resume.Add(tempLine);
            }

            // Each pass decrements #33500; while it stays positive and #4201 and #4202 are both
            // clear, execution returns to N1 for another part.
            resume.Add("#33500 = #33500 - 1");
            resume.Add("IF #33500 > 0 THEN IF [!(#4201 || #4202)] THEN GOTO 1");
            File.WriteAllLines(Constants.Directory + "resume_job.rsm", resume);
        }

        /// <summary>
        /// Writes N-1 as a G1 to the mouse pick-up point or to the stored current position. When
        /// the pick-up block's motion token is G0, only a comment keeps the N-1 number present.
        /// </summary>
        private void GeneratePickupPointInstruction(int originalLineNumber)
        {
            if (!forwards.Find(ByBlockNumber(originalLineNumber)).Split(' ')[1].Equals("G0"))
            {
                if (usingMouseCoords)
                {
                    resume.Add("N-1 G1 X" + pickUpPoint.Value.X.ToString(CultureInfo.InvariantCulture) + " Y" + pickUpPoint.Value.Y.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    resume.Add("N-1 G1 X" + currentXPosition.ToString(CultureInfo.InvariantCulture) + " Y" + currentYPosition.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                resume.Add("N-1 ; ");
            }
        }

        /// <summary>
        /// Writes the approach lines and chooses the N-2 code. Without a mouse pick, the delta is
        /// the stored current position's distance from the live DRO. With one, it writes a Z
        /// retract (N-8) and a rapid (N-6) to the lead-in point, or to the pick-up point. The delta
        /// is then the lead-in to pick-up distance. The pick-up coordinates are kept for
        /// GetOriginalBlockNumber.
        /// </summary>
        private void GetOptionMacro(int originalLineNumber)
        {
            double deltaX, deltaY;
            if (!usingMouseCoords)
            {
                APIUtils.GetDro(out float machineX, out float machineY, out float machineZ);
                deltaX = Math.Abs(currentXPosition - machineX);
                deltaY = Math.Abs(currentYPosition - machineY);
                previousPickupPointX = currentXPosition;
                previousPickupPointY = currentYPosition;
            }
            else
            {
                // The Z retract goes to #33321 on a laser and to <SAFE_HEIGHT> otherwise.
                if (isLaser) { resume.Add("N-8 G0 Z[#33321]"); }
                else { resume.Add("N-8 G0 Z<SAFE_HEIGHT>"); }

                if (leadInPoint != null)
                {
                    deltaX = Math.Abs(leadInPoint.Value.X - pickUpPoint.Value.X);
                    deltaY = Math.Abs(leadInPoint.Value.Y - pickUpPoint.Value.Y);
                    previousPickupPointX = (float)pickUpPoint.Value.X;
                    previousPickupPointY = (float)pickUpPoint.Value.Y;
                    resume.Add("N-6 G0 X" + leadInPoint.Value.X.ToString(CultureInfo.InvariantCulture) + " Y" + leadInPoint.Value.Y.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    deltaX = 0;
                    deltaY = 0;
                    previousPickupPointX = (float)pickUpPoint.Value.X;
                    previousPickupPointY = (float)pickUpPoint.Value.Y;
                    resume.Add("N-6 G0 X" + pickUpPoint.Value.X.ToString(CultureInfo.InvariantCulture) + " Y" + pickUpPoint.Value.Y.ToString(CultureInfo.InvariantCulture));
                }
            }

            string motionCode = forwards.Find(ByBlockNumber(originalLineNumber)).Split(' ')[1];
            // The first match wins. M64 for an M64 block that isn't G0. M61 when either delta
            // exceeds 0.01 or the block is an M61 block, unless G0. A comment for M62 blocks or
            // G0. Otherwise M63, preceded in mouse mode by an N-9 move to the interrupt Z. Deltas
            // 0.005 and 0.003 on a plain G1 block give M63.
            if (listM64s.Contains(originalLineNumber) && !motionCode.Equals("G0"))
            {
                resume.Add("N-2 M64");
                return;
            }
            if (deltaX > 0.01 || deltaY > 0.01 || listM61s.Contains(originalLineNumber))
            {
                if (!motionCode.Equals("G0"))
                {
                    resume.Add("N-2 M61");
                    return;
                }
            }
            if (listM62s.Contains(originalLineNumber) || motionCode.Equals("G0"))
            {
                resume.Add("N-2 ; ");
                return;
            }
            if (usingMouseCoords) { resume.Add("N-9 G0 Z" + interruptPointZ.ToString(CultureInfo.InvariantCulture)); }
            resume.Add("N-2 M63");
        }

        /// <summary>
        /// Starts the resume list: #33500 gets the part count (at least 1), then the units code
        /// from the first alteredOriginal line containing G20 or G21, then G90 and M65. A line
        /// holding both gives G20, which is tested first.
        /// </summary>
        private void GenerateResumeFileHeader()
        {
            if (remainingParts < 1) { remainingParts = 1; }
            resume.Add("#33500 = " + remainingParts.ToString());

            for (int i = 0; i < alteredOriginal.Count; i++)
            {
                if (alteredOriginal[i].Contains("G20"))
                {
                    resume.Add("G20");
                    break;
                }
                else if (alteredOriginal[i].Contains("G21"))
                {
                    resume.Add("G21");
                    break;
                }
            }

            resume.Add("G90");
            resume.Add("M65");
        }

        /// <summary>
        /// Normalises alteredOriginal in place. StandardizeLines runs first, so the later steps
        /// find N and F words as separate space-delimited tokens.
        /// </summary>
        private void CleanUpOriginalJob()
        {
            StandardizeLines();
            alteredOriginal = RemoveBlockNumbersFromOriginal(alteredOriginal);
            RemoveFeedRateFromOriginal();
            ReplaceM102();
        }

        /// <summary>
        /// Returns a copy with the first token starting with N removed from each line. The other
        /// tokens are rejoined, each followed by a space, so "N20 G1 X5" becomes "G1 X5 ". A line
        /// that held only a block number becomes a comment such as "; N20", so no line is left
        /// empty.
        /// </summary>
        private List<string> RemoveBlockNumbersFromOriginal(List<string> originalArray)
        {
            List<string> newList = new List<string>();
            for (int i = 0; i < originalArray.Count; i++)
            {
                string[] splitOriginalArray = originalArray[i].Split(' ');
                bool containsN = false;
                int nIndex = 0;
                for (; nIndex < splitOriginalArray.Count(); nIndex++)
                {
                    if (splitOriginalArray[nIndex].StartsWith("N"))
                    {
                        containsN = true;
                        break;
                    }
                }

                if (containsN)
                {
                    string temp = "";
                    for (int j = 0; j < splitOriginalArray.Count(); j++)
                    {
                        if (j != nIndex)
                        {
                            temp += splitOriginalArray[j] + " ";
                        }
                    }

                    if (string.IsNullOrEmpty(temp))
                    {
                        temp = "; " + splitOriginalArray[nIndex];
                    }
                    newList.Add(temp);
                }
                else
                {
                    newList.Add(originalArray[i]);
                }
            }

            return newList;
        }

        /// <summary>
        /// Same removal, in place, for the first token starting with F: "G1 X1 Y2 F100" becomes "G1
        /// X1 Y2 " and a bare "F100" becomes "; F100".
        /// </summary>
        private void RemoveFeedRateFromOriginal()
        {
            for (int i = 0; i < alteredOriginal.Count; i++)
            {
                string[] splitLine = alteredOriginal[i].Split(' ');
                bool containsN = false;
                int nIndex = 0;
                for (; nIndex < splitLine.Count(); nIndex++)
                {
                    if (splitLine[nIndex].StartsWith("F"))
                    {
                        containsN = true;
                        break;
                    }
                }

                if (containsN)
                {
                    string temp = "";
                    for (int j = 0; j < splitLine.Count(); j++)
                    {
                        if (j != nIndex)
                        {
                            temp += splitLine[j] + " ";
                        }
                    }

                    if (string.IsNullOrEmpty(temp))
                    {
                        temp = "; " + splitLine[nIndex];
                    }
                    alteredOriginal[i] = temp;
                }
            }
        }

        /// <summary>
        /// Only the first M102 line is replaced, by the loop that returns to N1 while #4201 and
        /// #4202 are both clear.
        /// </summary>
        private void ReplaceM102()
        {
            for (int i = 0; i < alteredOriginal.Count; i++)
            {
                if (GetParameters.GetMCodeNumber(alteredOriginal[i]) != null)
                {
                    if ((GetParameters.GetMCodeNumber(alteredOriginal[i]) == 102))
                    {
                        alteredOriginal[i] = "IF [!(#4201 || #4202)] THEN GOTO 1";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes every word space-separated. Whitespace runs collapse to one space. A space is then
        /// inserted wherever a digit, minus or point is followed by a character that is none of
        /// these and not a space, so "G1X1.5Y-2" becomes "G1 X1.5 Y-2". That rule also turns
        /// "F[&lt;FEEDRATE&gt;*0.5]" into "F[&lt;FEEDRATE&gt;*0.5 ]", which fRegex matches; the
        /// second loop then removes the space before the bracket.
        /// </summary>
        private void StandardizeLines()
        {
            char[] numberLiterals = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-', '.' };
            Regex fRegex = new Regex("F\\[<FEEDRATE>\\*\\d*\\.?\\d* \\]");

            for (int i = 0; i < alteredOriginal.Count; i++)
            {
                alteredOriginal[i] = Regex.Replace(alteredOriginal[i], @"\s+", " ");
                // The bound is re-read on every pass, so inserted spaces are covered. The
                // character after an insert is a space, so nothing is split twice.
                for (int j = 0; j < (alteredOriginal[i].Length - 1); j++)
                {
                    if (numberLiterals.Contains(alteredOriginal[i][j])
                        && !numberLiterals.Contains(alteredOriginal[i][j + 1])
                        && alteredOriginal[i][j + 1] != ' ')
                    {
                        alteredOriginal[i] = alteredOriginal[i].Substring(0, j + 1) + " " + alteredOriginal[i].Substring(j + 1);
                    }
                }

                if (fRegex.IsMatch(alteredOriginal[i]))
                {
                    for (int j = alteredOriginal[i].IndexOf("F[<FEEDRATE>"); j < (alteredOriginal[i].Length - 1); j++)
                    {
                        if (alteredOriginal[i][j] == ' ' && alteredOriginal[i][j + 1] == ']')
                        {
                            alteredOriginal[i] = alteredOriginal[i].Remove(j, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends this process when another process with the same executable name exists; the list
        /// includes this process, hence the test for more than one.
        /// </summary>
        private void CheckForSecondInstance()
        {
            Process[] processList = Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location));

            if (processList.Count() > 1) { Process.GetCurrentProcess().Kill(); }
        }

        /// <summary>
        /// Predicate for List Find and FindIndex, matching lines whose parsed block number equals
        /// the argument; lines without one never match.
        /// </summary>
        private Predicate<string> ByBlockNumber(int originalLineNumber)
        {
            return currentLine =>
            {
                int? blockNum = GetParameters.GetBlockNumber(currentLine);
                return blockNum != null && blockNum == originalLineNumber;
            };
        }

        /// <summary>
        /// Maps the executing line to a block of the cleaned original. On the first call it is
        /// restartLineNumber. Otherwise the 1-based executing line number indexes tempJobList, or,
        /// from Constants.TempJobReadLength on, backwards when direction is set and forwards when
        /// not. With no usable line the previous result is reused.
        /// </summary>
        private int GetOriginalBlockNumber()
        {
            int _originalLineNumber;
            if (firstCall)
            {
                _originalLineNumber = restartLineNumber;
            }
            else if ((currentLineNumber > 1) && tempJobList.Count > 0)
            {
                if (currentLineNumber < Constants.TempJobReadLength)
                {
                    _originalLineNumber = GetParameters.GetBlockNumber(tempJobList[currentLineNumber - 1]).Value;
                }
                else
                {
                    if (direction)
                    {
                        _originalLineNumber = GetParameters.GetBlockNumber(backwards[currentLineNumber - 1]).Value;
                    }
                    else
                    {
                        _originalLineNumber = GetParameters.GetBlockNumber(forwards[currentLineNumber - 1]).Value;
                    }
                }
            }
            else
            {
                _originalLineNumber = prevOriginalLineNumber;
            }

            // Negative numbers come from the generated jobs. -1, -2, -6, -8 and -9 are resume-job
            // recovery lines: they map to returnToBlockNum and reset the position to the last
            // pick-up point. -3 and -5 keep the previous block. 0 becomes 1 when reversing and the
            // end marker -4 otherwise. -7, the mouse pick-up move, returns pickupLine and
            // re-enters mouse mode.
            if ((_originalLineNumber == -1) || (_originalLineNumber == -2) || (_originalLineNumber == -6) || (_originalLineNumber == -8) || (_originalLineNumber == -9))
            {
                _originalLineNumber = returnToBlockNum;
                currentXPosition = previousPickupPointX;
                currentYPosition = previousPickupPointY;
            }
            else if ((_originalLineNumber == -3) || (_originalLineNumber == -5))
            {
                _originalLineNumber = prevOriginalLineNumber;
            }
            else if (_originalLineNumber == 0)
            {
                direction = true;
                if (reverseButtonHeld)
                {
                    _originalLineNumber = 1;
                }
                else
                {
                    _originalLineNumber = -4;
                }
            }
            else if (_originalLineNumber == -7)
            {
                _originalLineNumber = pickupLine;
                usingMouseCoords = true;
            }

            // Stored so the -3 and -5 case and the no-line case can return it on the next call.
            prevOriginalLineNumber = _originalLineNumber;
            return _originalLineNumber;
        }

        /// <summary>
        /// Finds the arc start point and puts it in prevX and prevY. Going forward, it reads
        /// forwards from lineNum downward until an X and a Y have each been seen, or block 1 has
        /// been read. Reversing, it looks upward in backwards from lineNum + 1 for the next present
        /// block. When none exists up to original.Count + 1, it uses the stored current position.
        /// Each pass overwrites both values, and a value still missing becomes 0.
        /// </summary>
        private void GetPreviousXY(int lineNum)
        {
            bool foundX = false;
            bool foundY = false;

            float? prevXNull = null;
            float? prevYNull = null;


            do
            {
                string currentLine;
                if (reverseButtonHeld)
                {
                    int index;
                    int indexBlock = lineNum + 1;
                    bool found = true;
                    while (backwards.FindIndex(ByBlockNumber(indexBlock)) == -1)
                    {
                        indexBlock++;
                        if (indexBlock > original.Count + 1)
                        {
                            found = false;
                            break;
                        }
                    }
                    index = backwards.FindIndex(ByBlockNumber(indexBlock));

                    if (found)
                    {
                        prevXNull = GetParameters.GetXParameter(backwards[index]);
                        prevYNull = GetParameters.GetYParameter(backwards[index]);
                    } else
                    {
                        prevXNull = currentXPosition;
                        prevYNull = currentYPosition;
                    }


                    if (index == -2)
                    {
                        index = forwards.FindIndex(ByBlockNumber(lineNum)) - 1;
                        prevXNull = GetParameters.GetXParameter(forwards[index]);
                        prevYNull = GetParameters.GetYParameter(forwards[index]);
                    }
                    if (prevXNull != null)
                    {
                        foundX = true;
                    }
                    if (prevYNull != null)
                    {
                        foundY = true;
                    }
                    lineNum++;

                    if (lineNum > original.Count + 1)
                        break;
                }
                else
                {
                    currentLine = forwards.Find(ByBlockNumber(lineNum));
                    prevXNull = GetParameters.GetXParameter(currentLine);
                    if (prevXNull != null)
                    {
                        foundX = true;
                    }
                    prevYNull = GetParameters.GetYParameter(currentLine);
                    if (prevYNull != null)
                    {
                        foundY = true;
                    }
                    lineNum--;

                    if (lineNum == 0)
                        break;
                }
            } while (!foundX || !foundY);

            prevX = prevXNull.GetValueOrDefault();
            prevY = prevYNull.GetValueOrDefault();
        }

        /// <summary>
        /// Returns the center of the circle through eventStart, machinePosition and end, found by
        /// solving the two perpendicular-bisector equations. The points (0,0), (1,1) and (2,0) give
        /// center (1,0). When the three points are collinear both denominators are zero, and the
        /// coordinates come out infinite or NaN.
        /// </summary>
        private Point GetCenterPointFromRadius(Point eventStart, Point machinePosition, Point end)
        {
            double c_x_one = eventStart.X - machinePosition.X;
            double c_x_two = eventStart.X - end.X;
            double c_x_three = end.X - eventStart.X;
            double c_x_four = machinePosition.X - eventStart.X;

            double c_y_one = eventStart.Y - machinePosition.Y;
            double c_y_two = eventStart.Y - end.Y;
            double c_y_three = end.Y - eventStart.Y;
            double c_y_four = machinePosition.Y - eventStart.Y;

            double n_x_one = Math.Pow(eventStart.X, 2) - Math.Pow(end.X, 2);
            double n_x_two = Math.Pow(machinePosition.X, 2) - Math.Pow(eventStart.X, 2);

            double n_y_one = Math.Pow(eventStart.Y, 2) - Math.Pow(end.Y, 2);
            double n_y_two = Math.Pow(machinePosition.Y, 2) - Math.Pow(eventStart.Y, 2);

            double x_numer = (n_x_one * c_y_one) + (n_y_one * c_y_one) + (n_x_two * c_y_two) + (n_y_two * c_y_two);
            double x_denom = 2 * ((c_x_three * c_y_one) - (c_x_four * c_y_two));

            double x = (-x_numer / x_denom);

            double y_numer = (n_x_one * c_x_one) + (n_y_one * c_x_one) + (n_x_two * c_x_two) + (n_y_two * c_x_two);
            double y_denom = 2 * ((c_y_three * c_x_one) - (c_y_four * c_x_two));

            double y = (-y_numer / y_denom);

            return (new Point(x, y));
        }
    }
}
