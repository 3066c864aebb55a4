/*
 * Saves a list of Data events to a binary ICP stream and loads one back. BuildICP writes a
 * four-character tag, a four-byte version, the header strings and counters, and then each event
 * between the header and the end marker through Build_General. Build_General writes the fields
 * every event shares and then dispatches on the shape to a Build_* writer; grouping shapes call
 * Build_General again for their sub-events. LoadICP reverses this through Populate_General and the
 * Populate_* readers, using the file version to skip fields older files lack and to fill in
 * defaults. Both sides must read and write the same fields in the same order, because the stream
 * has no per-field tags or per-event lengths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;
 
namespace PlasmaInterconStandalone
{
    static class LoadSave
    {
        public static bool outdatedFileNeedsHelp = false;
        #region Save to .ICP

        /// <summary>
        /// Now in binary format! Variables are identifiably by the first 4 or so bytes they are saved as.
        /// DoubleTypes are 8 bytes, IntType are 4 bytes, etc.
        /// The fist few bytes always refer to the event number in the event viewing window and the event type i.e. Rapid, Arc
        /// </summary>
        /// <param name="writer">Your binary data</param>
        /// <param name="data">Incoming data from the users input</param>
        public static void BuildICP(BinaryWriter writer, List<Data> data)
        {
            // Various parameters to be written to the file
            writer.Write("ICP\n".ToCharArray());

            // To keep track of file versions, to make sure new versions are backwards compatible with old ones
            writer.Write(new byte[] { 0, 0, 0, 14 });

            // First() throws on an empty list, so the list must start with its header entry. Only
            // the header's own fields are taken from it here; the events themselves come from the
            // expanded list further down.
            var header = data.First();

            // Each string is stored as a ushort character count followed by its characters in the
            // writer's encoding. The reader passes the same count to ReadChars, so the prefix
            // counts characters, not bytes. FileName has no null check, so a null name throws
            // here. The ushort cast also limits every such string to 65535 characters.
            writer.Write((ushort)header.FileName.Length);
            writer.Write(header.FileName.ToCharArray());

            // Null and empty strings both write a zero count. On load, a zero count leaves JobName
            // unassigned instead of setting it to an empty string.
            if (!string.IsNullOrEmpty(header.JobName))
            {
                writer.Write((ushort)header.JobName.Length);
                writer.Write(header.JobName.ToCharArray());
            }
            else
                writer.Write((ushort)0);

            if (!string.IsNullOrEmpty(header.ProgrammerName))
            {
                writer.Write((ushort)header.ProgrammerName.Length);
                writer.Write(header.ProgrammerName.ToCharArray());
            }
            else
                writer.Write((ushort)0);

            if (!string.IsNullOrEmpty(header.ProgramDescription))
            {
                writer.Write((ushort)header.ProgramDescription.Length);
                writer.Write(header.ProgramDescription.ToCharArray());
            }
            else
                writer.Write((ushort)0);

            if (!string.IsNullOrEmpty(header.DateCreated))
            {
                writer.Write((ushort)header.DateCreated.Length);
                writer.Write(header.DateCreated.ToCharArray());
            }
            else
            {
                writer.Write((ushort)0);
            }
            // LoadICP reads these three back with ReadInt32 in this same order, so they must stay
            // 32-bit integers and keep this sequence.
            writer.Write(header.MaxGroupNumber);
            writer.Write(header.MaxUID);
            writer.Write(header.UID);

            // Events are written from the expanded list, not from data. The file therefore holds
            // whatever ExpandAllGroups returns, with the header assumed first and the
            // end-of-program entry assumed last.
            var dataByByte = HelperFunctions.ExpandAllGroups(data);

            // The stored count leaves out the header and end entries, because LoadICP rebuilds
            // both itself. Example: an expanded list of 7 entries stores 5, and the loop below
            // writes indices 1 through 5.
            writer.Write((uint)(dataByByte.Count - 2));

            // A single separator byte that LoadICP reads and throws away; it must stay here for
            // the two sides to line up.
            writer.Write((byte)1);

            // '-2' since the first event will always be the 'Header', the last event will always be 'EndProgram'
            for (int eventNum = 1; eventNum < dataByByte.Count - 1; eventNum++)
            {
                var currData = dataByByte[eventNum];
                // Build_General also recurses into the sub-events of grouping shapes. The event
                // section is therefore a depth-first stream with no length prefixes, and a reader
                // must parse every field to find where the next event starts.
                Build_General(currData, writer);
            }

            // Only the end entry's SkipEventList is saved: a uint count, then one value per entry
            // that the reader takes back with ReadInt32. The end entry's type, number and comment
            // are not stored; LoadICP regenerates them.
            var endData = dataByByte.Last();

            writer.Write((uint)endData.SkipEventList.Count);

            for (int i = 0; i < endData.SkipEventList.Count; i++)
            {
                writer.Write(endData.SkipEventList[i]);
            }

            // Flush pushes buffered bytes to the underlying stream without closing it; the writer
            // and its stream stay owned by the caller.
            writer.Flush();
        }
        /// <summary>
        /// This function handles getting all the data that is common to all event types (Lead In/Out, types etc.) 
        /// and ColorCodeddata specific to a certain event.
        /// Example, always write start, end, beam, type, etc. coordinates, then start the switch to get the specific data.
        /// </summary>
        /// <param name="currData">Previously determined data passed in, used to look back on, directly write to file.</param>
        /// <param name="writer"></param>
        public static void Build_General(Data currData, BinaryWriter writer)
        {
            // Type must come first, because both this method and Populate_General switch on it to
            // choose the shape-specific layout. Type and EventNumber are written as uint and read
            // back as uint, then cast to the enum and to int.
            writer.Write((uint)currData.Type);
            writer.Write((uint)currData.EventNumber);
            writer.Write((uint)currData.ParentType);
            writer.Write(currData.StartX);
            writer.Write(currData.StartY);
            writer.Write(currData.EndX);
            writer.Write(currData.EndY);
            writer.Write(currData.ShadowEndX);  // These will be used exclusively by event types that group or cut multiple parts such as (Repeat, Rotate, Mirror). Nest
            writer.Write(currData.ShadowEndY);
            writer.Write(currData.ShadowStartX);
            writer.Write(currData.ShadowStartY);
            // On load, GroupNumber and UID are read with ReadInt32 and SkipEvent with ReadBoolean,
            // in this order, so these fields must keep those types.
            writer.Write(currData.GroupNumber);
            writer.Write(currData.UID);
            writer.Write(currData.SkipEvent);

            // PostComment uses the same ushort-prefixed layout as the header strings. An empty
            // comment writes a zero count and loads back with PostComment unassigned.
            if (!string.IsNullOrEmpty(currData.PostComment))
            {
                writer.Write((ushort)currData.PostComment.Length);
                writer.Write(currData.PostComment.ToCharArray());
            }
            else
            {
                writer.Write((ushort)0);
            }
            // The point count is cast to a byte, so the list must hold at most 255 points for the
            // prefix to match the points that follow. Each point is written as two doubles, X then
            // Y.
            writer.Write((byte)currData.ConnRadBezierPoints.Count);

            foreach (var item in currData.ConnRadBezierPoints)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }

            // Shape-specific data follows the common block. Rapid, Repeat, Rotate, Mirror and Nest
            // have no lead-in/lead-out block; every other listed shape appends one after its own
            // data. A shape with no case here, such as the header or end markers, writes nothing
            // more, and Populate_General makes the same choice on the read side.
            switch (currData.Type)
            {
                case Data.Shape.Rapid:
                    Build_Rapid_Data(currData, writer);
                    break;
 
                case Data.Shape.Line:
                    Build_Line_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
 
                case Data.Shape.Arc:
                    Build_Arc_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
 
                case Data.Shape.Circ:
                    Build_Circ_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
 
                case Data.Shape.Rect:
                    Build_Rect_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
 
                // Group start and group end markers share one layout: the group name followed by a
                // lead block.
                case Data.Shape.Group:
                case Data.Shape.GroupEnd:
                    Build_Group_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
 
                // Repeat, Rotate, Mirror and Nest write their sub-events inside their own data
                // blocks through Build_General. How deeply the records nest in the file follows
                // how deeply SubEvents are nested.
                case Data.Shape.Repeat:
                    Build_Repeat_Data(currData, writer);
                    break;
 
                case Data.Shape.Rotate:
                    Build_Rotate_Data(currData, writer);
                    break;
 
                case Data.Shape.Mirror:
                    Build_Mirror_Data(currData, writer);
                    break;
 
                case Data.Shape.Nest:
                    Build_Nest_Data(currData, writer);
                    break;
 
                case Data.Shape.Bezier:
                    Build_Bezier_Data(currData, writer);
 
                    Build_Lead_In_Out_Fields(currData, writer);   
                    break;
 
                case Data.Shape.Unmodifiable:
                    Build_Unmodifiable_Data(currData, writer);
                    Build_Lead_In_Out_Fields(currData, writer);
                    break;
            }
        }
 
        /// <summary>
        /// Writes all the data associated with the Lead In and Lead Out fields
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Lead_In_Out_Fields(Data currData, BinaryWriter writer)
        {
            // Lead In
            #region Lead In
 
            switch (currData.LeadInType)
            {
                // The four lead types map to codes 0 to 3, and Populate_Lead_In_Out_Fields maps
                // them back. LeadInType must hold one of these four strings, because any other
                // value writes no byte and every later field would then sit one byte early.
                case "None":
                    writer.Write((byte)0);
                    break;
 
                case "Arc":
                    writer.Write((byte)1);
                    break;
 
                case "Tangent Line":
                    writer.Write((byte)2);
                    break;
 
                case "Perp. Line":
                    writer.Write((byte)3);
                    break;
            }
            // The start point, the length or radius and the angle are written for every lead type,
            // None included, so the block always has the same fixed core whatever the type.
            writer.Write(currData.LeadInStartX);
            writer.Write(currData.LeadInStartY);
            writer.Write(currData.LeadInLengthOrRadius);
            writer.Write(currData.LeadInAngle);
            switch (currData.LeadInDir)
            {
                // Direction is a signed byte: -1 for CCW and 1 for CW. As with the type, a string
                // other than these two writes nothing, while the reader always takes one byte.
                case "CCW":
                    writer.Write((sbyte)-1);
                    break;
 
                case "CW":
                    writer.Write((sbyte)1);
                    break;
            }
            // The arc centre and the arc's Bezier points are present only when the lead-in is an
            // arc. The reader checks the same type code, 1, before reading them, so the two sides
            // agree.
            if (currData.LeadInType == "Arc")
            {
                writer.Write(currData.LeadInCentX);
                writer.Write(currData.LeadInCentY);
                writer.Write((byte)currData.LeadInArcBezierPoints.Count);
 
                foreach (var item in currData.LeadInArcBezierPoints)
                {
                    writer.Write(item.X);
                    writer.Write(item.Y);
                }
            }
            #endregion
 
            // Lead Out
            #region Lead Out
            switch (currData.LeadOutType)
            {
                // Lead-out type codes use the same 0 to 3 mapping as the lead-in, and the same
                // rule applies: an unlisted string writes no byte.
                case "None":
                    writer.Write((byte)0);
                    break;
 
                case "Arc":
                    writer.Write((byte)1);
                    break;
 
                case "Tangent Line":
                    writer.Write((byte)2);
                    break;
 
                case "Perp. Line":
                    writer.Write((byte)3);
                    break;
            }
            // In the lead-out block, the end point takes the slot that the start point holds in
            // the lead-in block, followed by the same length or radius and angle fields.
            writer.Write(currData.LeadOutEndX);
            writer.Write(currData.LeadOutEndY);
            writer.Write(currData.LeadOutLengthOrRadius);
            writer.Write(currData.LeadOutAngle);
            switch (currData.LeadOutDir)
            {
                case "CCW":
                    writer.Write((sbyte)-1);
                    break;
 
                case "CW":
                    writer.Write((sbyte)1);
                    break;
            }
            // This section is gated on LeadInType, not LeadOutType. Populate_Lead_In_Out_Fields
            // tests the saved lead-in code in the same way, so the writer and the reader stay
            // aligned, and any change to this condition must be made on both sides together.
            if (currData.LeadInType == "Arc")
            {
                writer.Write(currData.LeadOutCentX);
                writer.Write(currData.LeadOutCentY);
                writer.Write((byte)currData.LeadOutArcBezierPoints.Count);
 
                foreach (var item in currData.LeadOutArcBezierPoints)
                {
                    writer.Write(item.X);
                    writer.Write(item.Y);
                }
            }
            #endregion
 
            // Kerf offset is a signed byte: -1 for Left, 0 for Center and 1 for Right. KerfOff
            // must hold one of these three strings, or no byte is written.
            switch (currData.KerfOff)
            {
                case "Left":
                    writer.Write((sbyte)-1);
                    break;
 
                case "Center":
                    writer.Write((sbyte)0);
                    break;
 
                case "Right":
                    writer.Write((sbyte)1);
                    break;
            }
            writer.Write(currData.FeedrateOverridePercentage);
        }
 
        /// <summary>
        /// Writes all the data specific to rapid events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Rapid_Data(Data currData, BinaryWriter writer)
        {
            writer.Write(currData.Angle);
            writer.Write(currData.Length);
            writer.Write(currData.RotDegrees);
            writer.Write(currData.RotMinutes);
            writer.Write(currData.RotSeconds);
            writer.Write(currData.RotDecDegrees);
            writer.Write(currData.IncrementX);
            writer.Write(currData.IncrementY);
            writer.Write(currData.IncrementA);
        }
 
        /// <summary>
        /// Writes all the data specific to line events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Line_Data(Data currData, BinaryWriter writer)
        {
            // Angle, length, the connecting radius and its angle and centre come first, in the
            // same order as in the arc layout's connecting-radius section.
            writer.Write(currData.Angle);
            writer.Write(currData.Length);
            writer.Write(currData.ConnRad);
            writer.Write(currData.ConnRadAng);
            writer.Write(currData.ConnRadCenter.X);
            writer.Write(currData.ConnRadCenter.Y);
 
            // Only CCW and CW write a byte here, but Populate_Line_Data always takes one signed
            // byte, so ConnRadDir must hold one of the two.
            if(currData.ConnRadDir == "CCW")
            {
                writer.Write((sbyte)-1);
            }
            else if (currData.ConnRadDir == "CW")
            {
                writer.Write((sbyte)1);
            }
             
            writer.Write(currData.RotDegrees);
            writer.Write(currData.RotMinutes);
            writer.Write(currData.RotSeconds);
            writer.Write(currData.RotDecDegrees);
            writer.Write(currData.IncrementX);
            writer.Write(currData.IncrementY);
            writer.Write(currData.IncrementA);
            writer.Write(currData.ConnRadTo);
            writer.Write(currData.ConnRadEnd.X);
            writer.Write(currData.ConnRadEnd.Y);
        }
 
        /// <summary>
        /// Writes all the data specific to arc events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Arc_Data(Data currData, BinaryWriter writer)
        {
            // ArcType is stored as a uint and cast back to Constants.ArcTypes on load.
            writer.Write((uint)currData.ArcType);
            writer.Write(currData.ArcMidX);
            writer.Write(currData.ArcMidY);
            writer.Write(currData.ArcCentX);
            writer.Write(currData.ArcCentY);
            writer.Write(currData.ArcAngle);
            writer.Write(currData.ArcRad);
            // The arc direction uses the same -1 for CCW and 1 for CW signed-byte coding as the
            // lead directions.
            switch (currData.ArcDir)
            {
                case "CCW":
                    writer.Write((sbyte)-1);
                    break;
 
                case "CW":
                    writer.Write((sbyte)1);
                    break;
            }
            // The connecting-radius fields repeat the layout used for lines: radius, angle, centre
            // X and Y, then the direction byte.
            writer.Write(currData.ConnRad);
            writer.Write(currData.ConnRadAng);
            writer.Write(currData.ConnRadCenter.X);
            writer.Write(currData.ConnRadCenter.Y);
 
            if (currData.ConnRadDir == "CCW")
            {
                writer.Write((sbyte)-1);
            }
            else if (currData.ConnRadDir == "CW")
            {
                writer.Write((sbyte)1);
            }

            // ArcAngleLess is stored as a boolean. On load, true becomes "YES" and false becomes
            // "NO", so any other string writes nothing and would shift the following fields.
            switch (currData.ArcAngleLess)
            {
                case "YES":
                    writer.Write(true);
                    break;
 
                case "NO":
                    writer.Write(false);
                    break;
            }
            // The arc's Bezier points carry a byte count, so the list must hold at most 255
            // points.
            writer.Write((byte)currData.EventBezierPoints.Count);
 
            foreach (var item in currData.EventBezierPoints)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }
            writer.Write(currData.IncrementX);
            writer.Write(currData.IncrementY);
            writer.Write(currData.IncrementCentX);
            writer.Write(currData.IncrementCentY);
            writer.Write(currData.IncrementMidX);
            writer.Write(currData.IncrementMidY);
            writer.Write(currData.ConnRadTo);
            writer.Write(currData.ConnRadEnd.X);
            writer.Write(currData.ConnRadEnd.Y);
        }
 
        /// <summary>
        /// Writes all the data specific to circle events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Circ_Data(Data currData, BinaryWriter writer)
        {
            writer.Write((uint)currData.FrameType);
            writer.Write(currData.CircFrameCentX);
            writer.Write(currData.CircFrameCentY);
            writer.Write(currData.CircFrameDia);
            switch (currData.CutDir)
            {
                case "CCW":
                    writer.Write((sbyte)-1);
                    break;
 
                case "CW":
                    writer.Write((sbyte)1);
                    break;
            }
            // Circle Bezier points use the same byte count and X/Y pairs as the arc layout.
            writer.Write((byte)currData.EventBezierPoints.Count);
 
            foreach (var item in currData.EventBezierPoints)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }

            writer.Write(currData.IncrementCentX);
            writer.Write(currData.IncrementCentY);
        }
 
        /// <summary>
        /// Writes all the data specific to rectangle events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Rect_Data(Data currData, BinaryWriter writer)
        {
            // FrameType, then the centre, length, width and corner radius, all read back in the
            // same order.
            writer.Write((uint)currData.FrameType);
            writer.Write(currData.RectFrameCentX);
            writer.Write(currData.RectFrameCentY);
            writer.Write(currData.RectFrameLength);
            writer.Write(currData.RectFrameWidth);
            writer.Write(currData.RectFrameCornRad);
            switch (currData.CutDir)
            {
                case "CCW":
                    writer.Write((sbyte)-1);
                    break;
 
                case "CW":
                    writer.Write((sbyte)1);
                    break;
            }
 
            // The corner lists are written without counts, and Populate_Rect_Data reads exactly
            // four points for each list. RecCorners and the three shadow corner lists must
            // therefore each hold four points.
            foreach (var item in currData.RecCorners)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }
            foreach (var item in currData.ShadowRecCornersStart)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }
            foreach (var item in currData.ShadowRecCornersEnd)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }
            foreach (var item in currData.ShadowRecCornersCent)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }
 
            // Each corner's Bezier list gets its own byte count before its points. The reader
            // loops over exactly four corners, so RecCornersBezierPoints must hold four lists. The
            // index i walks alongside the foreach, and the item variable itself is not used.
            int i = 0;
            foreach (var item in currData.RecCornersBezierPoints)
            {
                writer.Write((byte)currData.RecCornersBezierPoints[i].Count);
 
                foreach (var bezierPoint in currData.RecCornersBezierPoints[i])
                {
                    writer.Write(bezierPoint.X);
                    writer.Write(bezierPoint.Y);
                }
                i++;
            }
            writer.Write((uint)currData.RectFramePosType);

            writer.Write(currData.IncrementCentX);
            writer.Write(currData.IncrementCentY);
        }
 
        /// <summary>
        /// Writes all the data specific to group events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Group_Data(Data currData, BinaryWriter writer)
        {
            // GroupName has no null check here, so a null name throws. An empty name writes a zero
            // count and loads back unassigned.
            writer.Write((ushort)currData.GroupName.Length);
            writer.Write(currData.GroupName.ToCharArray());
        }

        /// <summary>
        /// Writes all the data specific to repeat events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Repeat_Data(Data currData, BinaryWriter writer)
        {
            // The three event references and the copy count are stored as Int32. They are followed
            // by exactly Data.SkipListArraySize skip entries with no count prefix; the reader
            // loops on the same constant, so changing it changes the file layout.
            writer.Write(currData.GroupStartEvent);
            writer.Write(currData.StartEvent);
            writer.Write(currData.EndEvent);
            writer.Write(currData.NumCopies);
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                writer.Write(currData.SkipList[i]);
            }

            writer.Write(currData.IncrementX);
            writer.Write(currData.IncrementY);
            writer.Write(currData.RemoveOriginal);
            // Sub-events are written as complete event records through Build_General, so a Repeat
            // record embeds whole events, and those events may hold sub-events of their own.
            writer.Write((uint)currData.SubEvents.Count);
 
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write(currData.IncrementA);
            writer.Write(currData.StartUID);
            writer.Write(currData.EndUID);
        }
 
        /// <summary>
        /// Writes all the data specific to rotate events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Rotate_Data(Data currData, BinaryWriter writer)
        {
            // Same opening as Repeat: three event references, the copy count and the fixed-size
            // skip list, followed by the rotation centre and angles.
            writer.Write(currData.GroupStartEvent);
            writer.Write(currData.StartEvent);
            writer.Write(currData.EndEvent);
            writer.Write(currData.NumCopies);

            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                writer.Write(currData.SkipList[i]);
            }
            writer.Write(currData.RotateCenter.X);
            writer.Write(currData.RotateCenter.Y);
            writer.Write(currData.StartAng);
            writer.Write(currData.EndAng);
            writer.Write(currData.AngInc);
            writer.Write(currData.RemoveOriginal);
            // Sub-events come after RemoveOriginal, and the centre increments come after them, so
            // reading must finish every nested record before it reaches the increments.
            writer.Write((uint)currData.SubEvents.Count);
 
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write(currData.IncrementCentX);
            writer.Write(currData.IncrementCentY);
            writer.Write(currData.StartUID);
            writer.Write(currData.EndUID);
        }
 
        /// <summary>
        /// Writes all the data specific to mirror events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Mirror_Data(Data currData, BinaryWriter writer)
        {
            // Mirror stores no copy count and no skip list. MirrorLine is stored as a uint and
            // cast back to Data.MirrorLines on load.
            writer.Write(currData.GroupStartEvent);
            writer.Write(currData.StartEvent);
            writer.Write(currData.EndEvent);
            writer.Write((uint)currData.MirrorLine);
            writer.Write(currData.XOffset);
            writer.Write(currData.YOffset);
            writer.Write(currData.MirrorAngle);
            writer.Write(currData.RemoveOriginal);
            writer.Write(currData.SameCutDir);
            writer.Write((uint)currData.SubEvents.Count);
 
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write(currData.StartUID);
            writer.Write(currData.EndUID);
        }
 
        /// <summary>
        /// Writes all the data specific to nest events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Nest_Data(Data currData, BinaryWriter writer)
        {
            // The start list and the copies list each carry their own uint count and are read in
            // this order for versions above 0.0.0.2. Older files hold a single copies value
            // followed by a single start value, with no counts.
            writer.Write((uint)currData.GroupEventStartList.Count);
 
            for (int i = 0; i < currData.GroupEventStartList.Count; i++)
            {
                writer.Write(currData.GroupEventStartList[i]);
            }
 
            writer.Write((uint)currData.NumCopiesList.Count);
 
            for (int i = 0; i < currData.NumCopiesList.Count; i++)
            {
                writer.Write(currData.NumCopiesList[i]);
            }
            // Sheet size comes before the sub-events, and the spacing comes after them.
            writer.Write(currData.SheetLength);
            writer.Write(currData.SheetWidth);
            writer.Write((uint)currData.SubEvents.Count);
 
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            writer.Write(currData.NestSpacing);
        }
 
        /// <summary>
        /// Writes all the data specific to Bezier events
        /// </summary>
        /// <param name="currData"></param>
        /// <param name="writer"></param>
        public static void Build_Bezier_Data(Data currData, BinaryWriter writer)
        {
            // The kerf offset is stored here and again in the lead block that Build_General
            // appends afterwards, so a Bezier record holds it twice.
            switch (currData.KerfOff)
            {
                case "Left":
                    writer.Write((sbyte)-1);
                    break;
 
                case "Center":
                    writer.Write((sbyte)0);
                    break;
 
                case "Right":
                    writer.Write((sbyte)1);
                    break;
            }
            // The point count is a byte, so the list must hold at most 255 points. Degree is read
            // back as an Int32.
            writer.Write((byte)currData.EventBezierPoints.Count);
 
            foreach (var item in currData.EventBezierPoints)
            {
                writer.Write(item.X);
                writer.Write(item.Y);
            }
            writer.Write(currData.Degree);
        }
 
        /// <summary>
        /// Writes kerf offset, group name, sub-events and cut direction for an unmodifiable event.
        /// Build_General then appends a lead block after this data.
        /// </summary>
        public static void Build_Unmodifiable_Data(Data currData, BinaryWriter writer)
        {
            switch (currData.KerfOff)
            {
                case "Left":
                    writer.Write((sbyte)-1);
                    break;
 
                case "Center":
                    writer.Write((sbyte)0);
                    break;
 
                case "Right":
                    writer.Write((sbyte)1);
                    break;
            }
            // GroupName has no null check here either, so a null name throws. An empty name writes
            // a zero count.
            writer.Write((ushort)currData.GroupName.Length);
            writer.Write(currData.GroupName.ToCharArray());
            writer.Write((uint)currData.SubEvents.Count);
 
            for (int i = 0; i < currData.SubEvents.Count; i++)
            {
                Build_General(currData.SubEvents[i], writer);
            }
            switch (currData.CutDir)
            {
                case "CCW":
                    writer.Write((sbyte)-1);
                    break;
 
                case "CW":
                    writer.Write((sbyte)1);
                    break;
            }
        }
 
        /// <summary>
        /// Returns the events with a rebuilt header first and a rebuilt end entry last, together
        /// with the header's file name and the end event's number as instructionCount. If the first
        /// four characters are not the ICP tag, no case matches: nothing after the version is read,
        /// and the method returns an empty list with fileName set to "" and instructionCount set to
        /// 0.
        /// </summary>
        public static List<Data> LoadICP(FileStream file, out string fileName, out int instructionCount)
        {
            List<Data> ret = new();
            fileName = "";
            instructionCount = 0;
 
            // Disposing the BinaryReader also closes the FileStream passed in, so the caller's
            // stream can't be used after this method returns.
            using (BinaryReader reader = new(file))
            {
                ret.Clear();
                string fileStart = new string(reader.ReadChars(4));
                Version fileVersion = new(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
 
                switch (fileStart)
                {
                    case "ICP\n":
                        // The header is not stored as an event record. It is rebuilt here with
                        // event number 1 and a fixed comment, and its fields are read in the order
                        // BuildICP wrote them.
                        Data header = new();
                        header.Type = Data.Shape.Header;
                        header.EventNumber = 1;                     
                        header.PostComment = "--- Header ---";
                        header.FileName = new string(reader.ReadChars(reader.ReadUInt16()));
 
                        // A zero count reads no characters and leaves the field unassigned, the
                        // same convention used for all later strings.
                        var sizeOfStr = reader.ReadUInt16();
                        if (sizeOfStr > 0)
                            header.JobName = new string(reader.ReadChars(sizeOfStr));

                        sizeOfStr = reader.ReadUInt16();
                        if (sizeOfStr > 0)
                            header.ProgrammerName = new string(reader.ReadChars(sizeOfStr));

                        sizeOfStr = reader.ReadUInt16();
                        if (sizeOfStr > 0)
                            header.ProgramDescription = new string(reader.ReadChars(sizeOfStr));

                        if (fileVersion > new Version(0, 0, 0, 6))
                        {
                            sizeOfStr = reader.ReadUInt16();
                            if (sizeOfStr > 0)
                            {
                                header.DateCreated = new string(reader.ReadChars(sizeOfStr));
                            }
                        }
                        else
                        {
                            header.DateCreated = string.Format("{1}/{2}/{0}", reader.ReadUInt16(),
                                reader.ReadByte(),
                                reader.ReadByte());
                        }
                        
                        // The header is added before its counters are read. The list holds the
                        // same object, so the assignments below still end up in the returned list.
                        ret.Add(header);

                        header.MaxGroupNumber = reader.ReadInt32();
                        header.MaxUID = reader.ReadInt32();
                        header.UID = reader.ReadInt32();
                        fileName = header.FileName;
                        // Provisional value; it is replaced by the end event's number once all
                        // events are read.
                        instructionCount = header.EventNumber;
 
                        // The count leaves out the header and end entries. The byte after it is
                        // the separator BuildICP writes, and it carries no data.
                        var dataEventCount = reader.ReadUInt32();
                        reader.ReadByte();
                        for (ulong iCurrEvent = 0; iCurrEvent < dataEventCount; iCurrEvent++)
                        {
                            Data data = new Data();
                            // Each event gets a new Data, which Populate_General needs because it
                            // appends to lists instead of replacing them.
                            Populate_General(data, reader, fileVersion);
 
                            ret.Add(data);
                        }

                        Data endData = new();

                        if(fileVersion >= new Version(0, 0, 0, 1))
                        {
                            var skipEventCount = reader.ReadUInt32();
                            for (int i = 0; i < skipEventCount; i++)
                            {
                                endData.SkipEventList.Add(reader.ReadInt32());
                            }
                        }

                        endData.Type = Data.Shape.EndProg;
                        // The end entry's number is one past the list size before it is added.
                        // Example: a header plus 5 events makes 6 entries, so EndProg becomes
                        // event 7 and instructionCount becomes 7.
                        endData.EventNumber = ret.Count + 1;
                        endData.PostComment = "--- End of Program ---";
                        ret.Add(endData);
                        instructionCount = endData.EventNumber;

                        // The repair runs only after every event is in ret, because the UID lookup
                        // searches the whole list. The flag is cleared before the repair, so it
                        // does not carry into the next load.
                        if (outdatedFileNeedsHelp)
                        {
                            outdatedFileNeedsHelp = false;
                            HelpOutdatedFiles(ret);
                        }
                        break;
                }
            }
            return ret;
        }
 
        /// <summary>
        /// Reads one event record field by field in the order Build_General writes it. Fields newer
        /// than the file's version are skipped and keep whatever a new Data holds for them, unless
        /// a reader sets an explicit default.
        /// </summary>
        public static void Populate_General(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.Type = (Data.Shape)reader.ReadUInt32();
            currData.EventNumber = (int)reader.ReadUInt32();
            
            if (fileVersion >= new Version(0, 0, 0, 8))
            {
                currData.ParentType = (Data.Shape)reader.ReadUInt32();
            }
            currData.StartX = reader.ReadDouble();
            currData.StartY = reader.ReadDouble();
            currData.EndX = reader.ReadDouble();
            currData.EndY = reader.ReadDouble();
            currData.ShadowEndX = reader.ReadDouble();
            currData.ShadowEndY = reader.ReadDouble();
            currData.ShadowStartX = reader.ReadDouble();
            currData.ShadowStartY = reader.ReadDouble();
            currData.GroupNumber = reader.ReadInt32();
            currData.UID = reader.ReadInt32();
            // Read as a boolean, matching the single byte BinaryWriter writes for a bool.
            currData.SkipEvent = reader.ReadBoolean();
 
            var sizeOfStr = reader.ReadUInt16();
            if (sizeOfStr > 0)
            {
                currData.PostComment = new string(reader.ReadChars(sizeOfStr));
            }

            // Points are appended to the existing list, so every caller passes a new Data, as each
            // caller here does.
            var sizeOfConnRadBezierPoints = reader.ReadByte();

            for (int i = 0; i < sizeOfConnRadBezierPoints; i++)
            {
                currData.ConnRadBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }

            switch (currData.Type)
            {
                case Data.Shape.Rapid:
                    Populate_Rapid_Data(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Line:
                    Populate_Line_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Arc:
                    Populate_Arc_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break; 
 
                case Data.Shape.Circ:
                    Populate_Circ_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Rect:
                    Populate_Rect_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Group:
                case Data.Shape.GroupEnd:
                    Populate_Group_Data(currData, reader, fileVersion);
                    Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Repeat:
                    Populate_Repeat_Data(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Rotate:
                    Populate_Rotate_Data(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Mirror:
                    Populate_Mirror_Data(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Nest:
                    Populate_Nest_Data(currData, reader, fileVersion);
                    break;
 
                case Data.Shape.Bezier:
                    Populate_Bezier_Data(currData, reader, fileVersion);
                    if(fileVersion > new Version(0, 0, 0, 8))
                    {
                        Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    }
                    break;
 
                case Data.Shape.Unmodifiable:
                    Populate_Unmodifiable_Data(currData, reader, fileVersion);
                    if (fileVersion > new Version(0, 0, 0, 8))
                    {
                        Populate_Lead_In_Out_Fields(currData, reader, fileVersion);
                    }
                    break;
            }
        }
 
        public static void Populate_Lead_In_Out_Fields(Data currData, BinaryReader reader, Version fileVersion)
        {
            // The raw code is kept in a variable because it also decides, further down, whether
            // both arc sections are present. An unknown code leaves LeadInType unchanged, but
            // reading still carries on through the fixed fields.
            byte leadInTypeCode = reader.ReadByte();
            switch (leadInTypeCode)
            {
                case 0:
                    currData.LeadInType = "None";
                    break; // default
 
                case 1:
                    currData.LeadInType = "Arc";
                    break;
 
                case 2:
                    currData.LeadInType = "Tangent Line";
                    break;
 
                case 3:
                    currData.LeadInType = "Perp. Line";
                    break;
            }
            currData.LeadInStartX = reader.ReadDouble();
            currData.LeadInStartY = reader.ReadDouble();
            currData.LeadInLengthOrRadius = reader.ReadDouble();
            currData.LeadInAngle = reader.ReadDouble();
            // Only -1 and 1 set a direction. Any other value is consumed but leaves LeadInDir as
            // it was.
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.LeadInDir = "CCW";
                    break;
                case 1:
                    currData.LeadInDir = "CW";
                    break;
            }
            // Arc centre and points are read only when the lead-in code was 1 (Arc), matching the
            // writer's test on LeadInType.
            if (leadInTypeCode == 1)
            {
                currData.LeadInCentX = reader.ReadDouble();
                currData.LeadInCentY = reader.ReadDouble();
                byte bezPointCount = reader.ReadByte();

                for (int i = 0; i < bezPointCount; i++)
                    currData.LeadInArcBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
 
            // The lead-out code is switched on directly and not kept, since nothing later in this
            // method depends on it.
            switch (reader.ReadByte())
            {
                case 0:
                    currData.LeadOutType = "None";
                    break; // default
 
                case 1:
                    currData.LeadOutType = "Arc";
                    break;
 
                case 2:
                    currData.LeadOutType = "Tangent Line";
                    break;
 
                case 3:
                    currData.LeadOutType = "Perp. Line";
                    break;
            }
            currData.LeadOutEndX = reader.ReadDouble();
            currData.LeadOutEndY = reader.ReadDouble();
            currData.LeadOutLengthOrRadius = reader.ReadDouble();
            currData.LeadOutAngle = reader.ReadDouble();
 
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.LeadOutDir = "CCW";
                    break;
                case 1:
                    currData.LeadOutDir = "CW";
                    break;
            }
            // Keyed on the saved lead-in code, not the lead-out type, exactly as
            // Build_Lead_In_Out_Fields writes it; changing one side alone would misalign every
            // field after this point.
            if (leadInTypeCode == 1)
            {
                currData.LeadOutCentX = reader.ReadDouble();
                currData.LeadOutCentY = reader.ReadDouble();
                byte bezPointCount = reader.ReadByte();

                for (int i = 0; i < bezPointCount; i++)
                    currData.LeadOutArcBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
 
            // Kerf offset: -1 Left, 0 Center, 1 Right. An unlisted value leaves KerfOff unchanged.
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.KerfOff = "Left";
                    break;
                case 0:
                    currData.KerfOff = "Center";
                    break;
                case 1:
                    currData.KerfOff = "Right";
                    break;
            }

            if(fileVersion > new Version(0, 0, 0, 12))
            {
                currData.FeedrateOverridePercentage = reader.ReadInt32();
            }
            else
            {
                currData.FeedrateOverridePercentage = 100;
            }
        }
 
        public static void Populate_Rapid_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.Angle = reader.ReadDouble();
            currData.Length = reader.ReadDouble();

            if (fileVersion > new Version(0, 0, 0, 4))
            {
                currData.RotDegrees = reader.ReadDouble();
                currData.RotMinutes = reader.ReadDouble();
                currData.RotSeconds = reader.ReadDouble();
                currData.RotDecDegrees = reader.ReadDouble();
            }

            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementX = reader.ReadDouble();
                currData.IncrementY = reader.ReadDouble();
                currData.IncrementA = reader.ReadDouble();
            }
            else
            {
                currData.IncrementX = currData.IncrementY = currData.IncrementA = 100000.0;    // values used previously as constants
            }
        }
 
        public static void Populate_Line_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // Same field order as Build_Line_Data. The connecting-radius centre is read as X then
            // Y into a new Point.
            currData.Angle = reader.ReadDouble();
            currData.Length = reader.ReadDouble();
            currData.ConnRad = reader.ReadDouble();
            currData.ConnRadAng = reader.ReadDouble();
            currData.ConnRadCenter = new Point(reader.ReadDouble(), reader.ReadDouble());
 
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.ConnRadDir = "CCW";
                    break;
                case 1:
                    currData.ConnRadDir = "CW";
                    break;
            }
 
            // Rotation values exist only above 0.0.0.4. For older files they keep whatever a new
            // Data holds.
            if (fileVersion > new Version(0, 0, 0, 4))
            {
                currData.RotDegrees = reader.ReadDouble();
                currData.RotMinutes = reader.ReadDouble();
                currData.RotSeconds = reader.ReadDouble();
                currData.RotDecDegrees = reader.ReadDouble();
            }
 
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementX = reader.ReadDouble();
                currData.IncrementY = reader.ReadDouble();
                currData.IncrementA = reader.ReadDouble();
            }
            else
            {
                currData.IncrementX = currData.IncrementY = currData.IncrementA = 100000.0;    // values used previously as constants
            }

            if (fileVersion > new Version(0, 0, 0, 13))
            {
                currData.ConnRadTo = reader.ReadInt32();
                currData.ConnRadEnd = new Point(reader.ReadDouble(), reader.ReadDouble());
            }
        }
 
        public static void Populate_Arc_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // The uint is cast straight to Constants.ArcTypes with no range check, so an
            // unexpected value stays in the enum as a number without a name.
            currData.ArcType = (Constants.ArcTypes)reader.ReadUInt32();
            currData.ArcMidX = reader.ReadDouble();
            currData.ArcMidY = reader.ReadDouble();
            currData.ArcCentX = reader.ReadDouble();
            currData.ArcCentY = reader.ReadDouble();
            currData.ArcAngle = reader.ReadDouble();
            currData.ArcRad = reader.ReadDouble();
 
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.ArcDir = "CCW";
                    break;
                case 1:
                    currData.ArcDir = "CW";
                    break;
            }
            currData.ConnRad = reader.ReadDouble();
            currData.ConnRadAng = reader.ReadDouble();
            currData.ConnRadCenter = new Point(reader.ReadDouble(), reader.ReadDouble());
 
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.ConnRadDir = "CCW";
                    break;
                case 1:
                    currData.ConnRadDir = "CW";
                    break;
            }
            // Any nonzero byte reads as true and becomes "YES"; a zero byte becomes "NO".
            if (reader.ReadBoolean())
                currData.ArcAngleLess = "YES";
            else
                currData.ArcAngleLess = "NO";

            // The count is one byte, so at most 255 points follow, each as two doubles.
            var bezCount = reader.ReadByte();
            for (int i = 0; i < bezCount; i++)
            {
                currData.EventBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }

            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementX = reader.ReadDouble();
                currData.IncrementY = reader.ReadDouble();
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
                currData.IncrementMidX = reader.ReadDouble();
                currData.IncrementMidY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementX = currData.IncrementY = currData.IncrementCentX = currData.IncrementCentY = currData.IncrementMidX = currData.IncrementMidY = 100000.0;    // values used previously as constants
            }

            // As for lines, these fields exist only in files newer than 0.0.0.13.
            if (fileVersion > new Version(0, 0, 0, 13))
            {
                currData.ConnRadTo = reader.ReadInt32();
                currData.ConnRadEnd = new Point(reader.ReadDouble(), reader.ReadDouble());
            }
        }
 
        public static void Populate_Circ_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.FrameType = (MainViewModel.FrameTypes)reader.ReadUInt32();
            if (fileVersion <= new Version(0, 0, 0, 2))
            {
                reader.ReadBoolean();
            }
            currData.CircFrameCentX = reader.ReadDouble();
            currData.CircFrameCentY = reader.ReadDouble();
            currData.CircFrameDia = reader.ReadDouble();
 
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.CutDir = "CCW";
                    break;
                case 1:
                    currData.CutDir = "CW";
                    break;
            }
            // Circle Bezier points: a byte count, then X/Y pairs.
            byte bezCount = reader.ReadByte();

            for (int i = 0; i < bezCount; i++)
            {
                currData.EventBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }

            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementCentX = currData.IncrementCentY = 100000.0;
            }
        }
 
        public static void Populate_Rect_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            currData.FrameType = (MainViewModel.FrameTypes)reader.ReadUInt32();
            if (fileVersion <= new Version(0, 0, 0, 3))
            {
                switch (reader.ReadByte())
                {
                    case 0:
                        currData.RectFramePosType = MainViewModel.PositionTypes.Center;
                        break;
 
                    case 1:
                        currData.RectFramePosType = MainViewModel.PositionTypes.LowerLeft;
                        break;
                }
            }
            currData.RectFrameCentX = reader.ReadDouble();
            currData.RectFrameCentY = reader.ReadDouble();
            currData.RectFrameLength = reader.ReadDouble();
            currData.RectFrameWidth = reader.ReadDouble();
            currData.RectFrameCornRad = reader.ReadDouble();
 
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.CutDir = "CCW";
                    break;
                case 1:
                    currData.CutDir = "CW";
                    break;
            }
            // Exactly four points are read into each corner list. Nothing is added to these lists,
            // so each one must already have four entries, and X and Y are assigned in place.
            for (int i = 0; i < 4; i++)
            {
                currData.RecCorners[i].X = reader.ReadDouble();
                currData.RecCorners[i].Y = reader.ReadDouble();
            }
            for (int i = 0; i < 4; i++)
            {
                currData.ShadowRecCornersStart[i].X = reader.ReadDouble();
                currData.ShadowRecCornersStart[i].Y = reader.ReadDouble();
            }
            for (int i = 0; i < 4; i++)
            {
                currData.ShadowRecCornersEnd[i].X = reader.ReadDouble();
                currData.ShadowRecCornersEnd[i].Y = reader.ReadDouble();
            }
            for (int i = 0; i < 4; i++)
            {
                currData.ShadowRecCornersCent[i].X = reader.ReadDouble();
                currData.ShadowRecCornersCent[i].Y = reader.ReadDouble();
            }
            // Four corners, each with its own byte count and points, appended to
            // RecCornersBezierPoints[k]; those four inner lists must already exist.
            for (int k = 0; k < 4; k++)
            {
                byte recsBezCount = reader.ReadByte();

                for (int i = 0; i < recsBezCount; i++)
                {
                    currData.RecCornersBezierPoints[k].Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
                }
            }
            if (fileVersion > new Version(0, 0, 0, 3))
            {
                currData.RectFramePosType = (MainViewModel.PositionTypes)reader.ReadUInt32();
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementCentX = currData.IncrementCentY = 100000.0;
            }
        }
 
        private static void Populate_Group_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // A zero length leaves GroupName at its existing value. The lead block that
            // Populate_General reads next follows immediately after the name.
            var sizeOfStr = reader.ReadUInt16();
            if (sizeOfStr > 0)
            {
                currData.GroupName = new string(reader.ReadChars(sizeOfStr));
            }
        }
 
        private static void Populate_Repeat_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // Same order as Build_Repeat_Data: references and copy count, then exactly
            // Data.SkipListArraySize skip entries, which must match the writer's constant.
            currData.GroupStartEvent = reader.ReadInt32();
            currData.StartEvent = reader.ReadInt32();
            currData.EndEvent = reader.ReadInt32();
            currData.NumCopies = reader.ReadInt32();
 
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                currData.SkipList[i] = reader.ReadInt32();
            }
            currData.IncrementX = reader.ReadDouble();
            currData.IncrementY = reader.ReadDouble();

            if (fileVersion >= new Version(0, 0, 0, 1))
            {
                currData.RemoveOriginal = reader.ReadBoolean();
            }
            else if(fileVersion == new Version(0, 0, 0, 0))
            {
                if(currData.SkipList.Contains(0))
                {
                    currData.RemoveOriginal = true;
                }
                for (int i = 0; i < Data.SkipListArraySize; i++)
                {
                    if (currData.SkipList[i] == -1)
                    {
                        currData.SkipList[i] = 0;
                    }
                }
            } 
            // Each sub-event is read with Populate_General, which may recurse again for nested
            // grouping shapes, before any field after the sub-events is read.
            var subEventsCount = reader.ReadUInt32();
            for (ulong i = 0; i < subEventsCount; i++)
            {
                Data subEvent = new();
                Populate_General(subEvent, reader, fileVersion);
                currData.SubEvents.Add(subEvent);
            }
 
            // IncrementA exists only above 0.0.0.4. Older files leave it at its initial value,
            // with no 100000.0 default here.
            if (fileVersion > new Version(0, 0, 0, 4))
            {
                currData.IncrementA = reader.ReadDouble();
            }

            // Stored UIDs exist only above 0.0.0.10. Otherwise the shared flag asks LoadICP to
            // derive them later from StartEvent and EndEvent, once every event is loaded.
            if(fileVersion > new Version(0, 0, 0, 10))
            {
                currData.StartUID = reader.ReadInt32();
                currData.EndUID = reader.ReadInt32();
            }
            else
            {
                outdatedFileNeedsHelp = true;
            }
        }
 
        private static void Populate_Rotate_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // Same opening as Repeat; the rotation centre, the start and end angles and the angle
            // increment follow the skip list.
            currData.GroupStartEvent = reader.ReadInt32();
            currData.StartEvent = reader.ReadInt32();
            currData.EndEvent = reader.ReadInt32();
            currData.NumCopies = reader.ReadInt32();
 
            for (int i = 0; i < Data.SkipListArraySize; i++)
            {
                currData.SkipList[i] = reader.ReadInt32();
            }
            currData.RotateCenter = new Point
            {
                X = reader.ReadDouble(),
                Y = reader.ReadDouble()
            };
            currData.StartAng = reader.ReadDouble();
            currData.EndAng = reader.ReadDouble();
            currData.AngInc = reader.ReadDouble();
            if (fileVersion >= new Version(0, 0, 0, 1))
            {
                currData.RemoveOriginal = reader.ReadBoolean();
            }
            else if(fileVersion == new Version(0, 0, 0, 0))
            {
                if (currData.SkipList.Contains(0))
                {
                    currData.RemoveOriginal = true;
                }
                for (int i = 0; i < Data.SkipListArraySize; i++)
                {
                    if (currData.SkipList[i] == -1)
                    {
                        currData.SkipList[i] = 0;
                    }
                }
            }
            var subEventsCount = reader.ReadUInt32();
            for (ulong i = 0; i < subEventsCount; i++)
            {
                Data subEvent = new();
                Populate_General(subEvent, reader, fileVersion);
                currData.SubEvents.Add(subEvent);
            }
            if (fileVersion > new Version(0, 0, 0, 5))
            {
                currData.IncrementCentX = reader.ReadDouble();
                currData.IncrementCentY = reader.ReadDouble();
            }
            else
            {
                currData.IncrementCentX = currData.IncrementCentY = 100000.0;
            }

            // As for Repeat, older files raise the shared flag so that LoadICP fills the UIDs
            // after loading.
            if (fileVersion > new Version(0, 0, 0, 10))
            {
                currData.StartUID = reader.ReadInt32();
                currData.EndUID = reader.ReadInt32();
            }
            else
            {
                outdatedFileNeedsHelp = true;
            }
        }
 
        private static void Populate_Mirror_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // Mirror stores no copy count or skip list. MirrorLine is read as a uint and cast to
            // Data.MirrorLines.
            currData.GroupStartEvent = reader.ReadInt32();
            currData.StartEvent = reader.ReadInt32();
            currData.EndEvent = reader.ReadInt32();
            currData.MirrorLine = (Data.MirrorLines)reader.ReadUInt32();
            currData.XOffset = reader.ReadDouble();
            currData.YOffset = reader.ReadDouble();
            currData.MirrorAngle = reader.ReadDouble();
            if (fileVersion >= new Version(0, 0, 0, 1))
            {
                currData.RemoveOriginal = reader.ReadBoolean();
                currData.SameCutDir = reader.ReadBoolean();
            }
            else if (fileVersion == new Version(0, 0, 0, 0))
            {
                if (currData.SkipList.Contains(0))
                {
                    currData.RemoveOriginal = true;
                }
                for (int i = 0; i < Data.SkipListArraySize; i++)
                {
                    if (currData.SkipList[i] == -1)
                    {
                        currData.SkipList[i] = 0;
                    }
                }
            }
            // Sub-events are read through Populate_General, and the UIDs follow them.
            var subEventsCount = reader.ReadUInt32();
            for (ulong i = 0; i < subEventsCount; i++)
            {
                Data subEvent = new();
                Populate_General(subEvent, reader, fileVersion);
                currData.SubEvents.Add(subEvent);
            }

            if (fileVersion > new Version(0, 0, 0, 10))
            {
                currData.StartUID = reader.ReadInt32();
                currData.EndUID = reader.ReadInt32();
            }
            else
            {
                outdatedFileNeedsHelp = true;
            }
        }
 
        private static void Populate_Nest_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            if (fileVersion <= new Version(0, 0, 0, 2))
            {
                currData.NumCopiesList.Add(reader.ReadInt32());
                currData.GroupEventStartList.Add(reader.ReadInt32());
            }
            else
            {
                var eventStartListCount = reader.ReadUInt32();
 
                for (ulong i = 0; i < eventStartListCount; i++)
                {
                    currData.GroupEventStartList.Add(reader.ReadInt32());
                }
                var numCopiesListCounts = reader.ReadUInt32();
 
                for (ulong i = 0; i < numCopiesListCounts; i++)
                {
                    currData.NumCopiesList.Add(reader.ReadInt32());
                }
            }
            // Sheet length and width come before the sub-events in every version.
            currData.SheetLength = reader.ReadDouble();
            currData.SheetWidth = reader.ReadDouble();

            var subEventsCount = reader.ReadUInt32();
            for (ulong i = 0; i < subEventsCount; i++)
            {
                Data subEvent = new();
                Populate_General(subEvent, reader, fileVersion);
                currData.SubEvents.Add(subEvent);
            }
 
            if (fileVersion > new Version(0, 0, 0, 9))
            {
                currData.NestSpacing = reader.ReadDouble();
            }
            else
            {
                currData.NestSpacing = .2;
            }
        }
 
        private static void Populate_Bezier_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
             
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.KerfOff = "Left";
                    break;
                case 0:
                    currData.KerfOff = "Center";
                    break;
                case 1:
                    currData.KerfOff = "Right";
                    break;
            }
           
            // A byte count followed by X/Y pairs, appended to EventBezierPoints.
            byte bezPointCount = reader.ReadByte();
            for (int i = 0; i < bezPointCount; i++)
            {
                currData.EventBezierPoints.Add(new Point(reader.ReadDouble(), reader.ReadDouble()));
            }
            // Degree is the last field of the Bezier data and is always present.
            currData.Degree = reader.ReadInt32();
        }
 
        private static void Populate_Unmodifiable_Data(Data currData, BinaryReader reader, Version fileVersion)
        {
            // The kerf byte comes first, then the group name, with a zero length leaving GroupName
            // unchanged.
            switch (reader.ReadSByte())
            {
                case -1:
                    currData.KerfOff = "Left";
                    break;
                case 0:
                    currData.KerfOff = "Center";
                    break;
                case 1:
                    currData.KerfOff = "Right";
                    break;
            }
            var sizeOfStr = reader.ReadUInt16();
            if(sizeOfStr > 0)
            {
                currData.GroupName = new string(reader.ReadChars(sizeOfStr));
            }
            // Sub-events must be fully read before the cut direction, because the fallback below
            // derives the direction from them.
            var subEventsCount = reader.ReadUInt32();
            for (ulong i = 0; i < subEventsCount; i++)
            {
                Data subEvent = new();
                Populate_General(subEvent, reader, fileVersion);
                currData.SubEvents.Add(subEvent);
            }
            // Cut direction is stored only above 0.0.0.11. For older files it is computed by
            // Geometry.DetermineCutDirectionOfSubEvents from the sub-events just loaded.
            if (fileVersion > new Version(0, 0, 0, 11))
            {
                switch (reader.ReadSByte())
                {
                    case -1:
                        currData.CutDir = "CCW";
                        break;
                    case 1:
                        currData.CutDir = "CW";
                        break;
                }
            }
            else
            {
                currData.CutDir = Geometry.DetermineCutDirectionOfSubEvents(currData);
            }
        }
 
        /// <summary>
        /// Helps update EventNumbers
        /// </summary>
        /// <param name="data"></param>
        private static void HelpOutdatedFiles(List<Data> data)
        {
            // For top-level Repeat, Rotate and Mirror entries, looks up the UIDs of the events
            // that StartEvent and EndEvent point to and stores them as StartUID and EndUID.
            // Entries nested inside SubEvents are not visited, and the lookup uses the whole list,
            // so it must run after loading finishes.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].Type == Data.Shape.Repeat || data[i].Type == Data.Shape.Rotate || data[i].Type == Data.Shape.Mirror)
                {
                    data[i].StartUID = HelperFunctions.GetUIDFromEventNumber(data, data[i].StartEvent);
                    data[i].EndUID = HelperFunctions.GetUIDFromEventNumber(data, data[i].EndEvent);
                }
            }
        }
 
        #endregion
    }
}
