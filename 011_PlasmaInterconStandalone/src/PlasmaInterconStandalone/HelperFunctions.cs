/*
 * Utility routines for a list of toolpath events (Data) that can nest sub events under groups and
 * transformations such as Repeat, Rotate and Mirror. Position lookups walk backwards or forwards
 * through the list and step into collapsed groups to find where the tool is before or after an
 * event. Rapid traverses are re-anchored between neighbouring events, and adjacent rapids are
 * merged into one. Other helpers flatten nested events into a linear list (optionally carrying
 * comments down), select or skip event-number ranges, build line, rapid and Bezier events,
 * evaluate Bezier curves, and render a WPF element to a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Stateless static helpers; every method works only on the lists and events passed in, and
    /// several change those events in place.
    /// </summary>
    class HelperFunctions
    {
        #region Update Visuals and Process Data

        /// <summary>
        /// Returns the tool position just before event i, using the previous positioning event from
        /// GetLastPositionEvent. For i == 0 that lookup returns data[0], so the first event uses
        /// its own start point, or its lead-in start when a lead-in type other than "None" with a
        /// positive length is set. For example, data[0] with LeadInType "Arc", LeadInLengthOrRadius
        /// 2 and LeadInStart (1,1) gives (1,1).
        /// </summary>
        public static Point SetCurr(List<Data> data, int i)
        {
            
            Point currentEventPoint = new Point();
            // Every later branch reads only this event; nothing else in the list is checked.
            Data tempSet = GetLastPositionEvent(data, i);

            //1 Case if First Event
            if (i == 0)
            {
                // A null or empty LeadInType falls back to the plain start point, the same as
                // "None".
                if (!string.IsNullOrEmpty(tempSet.LeadInType))
                {
                    if (!tempSet.LeadInType.Equals("None") && tempSet.LeadInLengthOrRadius > 0)
                    {
                        currentEventPoint.X = tempSet.LeadInStartX;
                        currentEventPoint.Y = tempSet.LeadInStartY;
                    }
                    else
                    {
                        currentEventPoint.X = tempSet.StartX;
                        currentEventPoint.Y = tempSet.StartY;
                    }
                }
                else
                {
                    currentEventPoint.X = tempSet.StartX;
                    currentEventPoint.Y = tempSet.StartY;
                }
            }
            //2 If Last Event is a group and has SubEvents return last SubEvent
            //Should actually never be reached, should not a collapsed group be the last element of ProData
            else if (tempSet.SubEvents.Count > 0)
            {
                // An event carrying sub events has no end point of its own here, so its deepest
                // last sub event supplies it.
                return GetEndPointFromSubEvent(tempSet);
            }
            //3 All other cases
            else
            {
                // For EndProg and Rapid events the lead-out is ignored and the plain end point is
                // used.
                if (tempSet.Type != Data.Shape.EndProg && tempSet.Type != Data.Shape.Rapid)
                {

                    // An empty LeadInType falls back to the plain end point. The lead-out is only
                    // honoured when a lead-in type is set.
                    if (!string.IsNullOrEmpty(tempSet.LeadInType))
                    {
                        if (!tempSet.LeadInType.Equals("None") && tempSet.LeadOutLengthOrRadius > 0)
                        {
                            currentEventPoint.X = tempSet.LeadOutEndX;
                            currentEventPoint.Y = tempSet.LeadOutEndY;
                        }
                        else
                        {
                            currentEventPoint.X = tempSet.EndX;
                            currentEventPoint.Y = tempSet.EndY;
                        }
                    }
                    else
                    {
                        currentEventPoint.X = tempSet.EndX;
                        currentEventPoint.Y = tempSet.EndY;
                    }


                }
                else
                {
                    currentEventPoint.X = tempSet.EndX;
                    currentEventPoint.Y = tempSet.EndY;
                }
            }

            return currentEventPoint;
        }

        /// <summary>
        /// Reads RotDecDegrees from the same previous positioning event that SetCurr uses.
        /// </summary>
        public static double GetPreviousRotationalValue(List<Data> data, int currentIndex)
        {
            return GetLastPositionEvent(data, currentIndex).RotDecDegrees;
        }

        /// <summary>
        /// Substitutes the control value ("0.0000" unless another is given) when the string is
        /// empty or only whitespace, so a numeric field is never left blank.
        /// </summary>
        public static string CheckValueEmpty(string str, string control = "0.0000")
        {
            if (str.Trim().Equals(""))
            {
                str = control;
            }
            return str;
        }

        /// <summary>
        /// Walks backwards from the event before currentIndex down to index 1 and skips expanded
        /// Group and GroupEnd markers, which carry no position. A collapsed group answers with its
        /// second-to-last sub event. When nothing qualifies, including currentIndex 0 or 1, where
        /// the loop does not run, data[0] is returned.
        /// </summary>
        public static Data GetLastPositionEvent(List<Data> data, int currentIndex)
        {
            for (int i = currentIndex - 1; i > 0; i--)
            {
                //If Group and Collapsed return last SubEvent
                if (data[i].Type == PlasmaInterconStandalone.Data.Shape.Group && data[i].Collapsed)
                {
                    // Needs a collapsed group with at least two sub events; fewer makes this index
                    // negative and the list access throws.
                    return data[i].SubEvents[data[i].SubEvents.Count - 2];
                }
                //If other than group or GroupEnd
                else if (data[i].Type != PlasmaInterconStandalone.Data.Shape.Group && data[i].Type != PlasmaInterconStandalone.Data.Shape.GroupEnd)
                {
                    return data[i];
                }
            }

            // Fallback when the walk finds nothing, so the caller always gets an event back.
            return data[0];
        }

        /// <summary>
        /// Forward counterpart of GetLastPositionEvent: a collapsed group answers with its first
        /// sub event, and Group or GroupEnd markers are skipped. If nothing follows, the last
        /// element of the list is returned.
        /// </summary>
        public static Data GetNextPositionEvent(List<Data> data, int currentIndex)
        {
            for (int i = currentIndex + 1; i < data.Count; i++)
            {
                //If Group and Collapsed return first SubEvent
                if (data[i].Type == PlasmaInterconStandalone.Data.Shape.Group && data[i].Collapsed)
                {
                    return data[i].SubEvents[0];
                }
                //If other than group or GroupEnd
                else if (data[i].Type != PlasmaInterconStandalone.Data.Shape.Group && data[i].Type != PlasmaInterconStandalone.Data.Shape.GroupEnd)
                {
                    return data[i];
                }
            }

            // Also reached when currentIndex is the last index, so the last event can be returned
            // for itself.
            return data[data.Count - 1];
        }

        /// <summary>
        /// Does nothing unless the event at rapidIndex is a Rapid. It then moves only the rapid's
        /// shadow end onto where the target event begins: the lead-in start when a lead-in is
        /// active, otherwise the target's shadow start. The shadow start, the real coordinates, the
        /// angle and the length are left as they were.
        /// </summary>
        public static void AdjustRapid(List<Data> dataList,int rapidIndex, int adjustToIndex)
        {
            if(dataList[rapidIndex].Type == Data.Shape.Rapid)
            {
            //Move the rapid shadow end to the start point of the target event

                if (!dataList[adjustToIndex].LeadInType.Equals("None") && dataList[adjustToIndex].LeadInLengthOrRadius > 0)
                {
                    dataList[rapidIndex].ShadowEndX = dataList[adjustToIndex].LeadInStartX;
                    dataList[rapidIndex].ShadowEndY = dataList[adjustToIndex].LeadInStartY;
                }
                else
                {
                    dataList[rapidIndex].ShadowEndX = dataList[adjustToIndex].ShadowStartX;
                    dataList[rapidIndex].ShadowEndY = dataList[adjustToIndex].ShadowStartY;
                }
            
            
            }
        }

        /// <summary>
        /// Runs AdjustRapid and then copies the resulting shadow end into EndX/EndY. The copy
        /// happens even when rapidIndex is not a rapid, in which case the event's existing shadow
        /// end is copied.
        /// </summary>
        public static void AdjustRapidScreen(List<Data> dataList, int rapidIndex, int adjustToIndex)
        {
            //Adjust Shadow points
            AdjustRapid(dataList, rapidIndex, adjustToIndex);

            //Now adjust real points according to shadow points
            dataList[rapidIndex].EndX = dataList[rapidIndex].ShadowEndX;
            // The order matters: the real end must be copied only after AdjustRapid has set the
            // shadow end.
            dataList[rapidIndex].EndY = dataList[rapidIndex].ShadowEndY;
            
        }

        #endregion

        #region General

        /// <summary>
        /// Flattens the tree into one list and keeps the original objects, not copies.
        /// Transformations (Repeat, Rotate, Mirror, Nest, Unmodifiable) and collapsed groups are
        /// replaced by their recursively flattened sub events. Plain shapes, expanded groups and
        /// GroupEnd markers are kept as single entries.
        /// </summary>
        public static List<Data> InlineSubEvents(List<Data> data)
        {
            List<Data> outList = new List<Data>();

            foreach (var itr in data)
            {
                // The switch has no default, so an event whose Type is not listed is left out of
                // the result.
                switch (itr.Type)
                {
                    case Data.Shape.Header:
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                    case Data.Shape.Arc:
                    case Data.Shape.Circ:
                    case Data.Shape.Rect:
                    case Data.Shape.EndProg:
                    case Data.Shape.GroupEnd:
                    case Data.Shape.Bezier:
                        outList.Add(itr);
                        break;
                    case Data.Shape.Repeat:
                    case Data.Shape.Rotate:
                    case Data.Shape.Mirror:
                    case Data.Shape.Nest:
                    case Data.Shape.Unmodifiable:
                        // The transformation event itself is dropped; only its flattened contents
                        // appear in the result.
                        outList.AddRange(InlineSubEvents(itr.SubEvents));
                        break;
                    case Data.Shape.Group:
                        //When Group is collapsed inline elements
                        if (itr.Collapsed)
                        {
                            outList.AddRange(InlineSubEvents(itr.SubEvents));
                        }
                        //When group not collapsed add group itself
                        else
                        {
                            outList.Add(itr);
                        }
                        break;                    
                }

            }

            // An empty input gives an empty list.
            return outList;
        }


        /// <summary>
        /// Gives every sub event at every depth the EventNumber of the top event passed in, because
        /// the recursion passes the child down, and the child already holds that same number.
        /// </summary>
        public static void UpdateSubEventEventNumber(Data currData)
        {
            foreach (var itr in currData.SubEvents)
            {
                itr.EventNumber = currData.EventNumber;

                if(itr.SubEvents.Count > 0)
                {
                    UpdateSubEventEventNumber(itr);
                }
            }
        }

        /// <summary>
        /// Unlike the event-number copy, each level receives its own direct parent's Type. A Rotate
        /// inside a Mirror, for example, gives its own children ParentType Rotate, not Mirror.
        /// </summary>
        public static void UpdateSubEventParentType(Data currData)
        {
            foreach(var itr in currData.SubEvents)
            {
                itr.ParentType = currData.Type;

                if(itr.SubEvents.Count > 0)
                {
                    UpdateSubEventParentType(itr);
                }
            }
        }

        /// <summary>
        /// Follows the last sub event down through nested levels until it reaches one with no sub
        /// events. It returns that event's lead-out end when a lead-out is active, otherwise its
        /// shadow end. currData must have at least one sub event.
        /// </summary>
        public static Point GetEndPointFromSubEvent(Data currData)
        {
            Point currentEventPoint = new Point();

            //If SubEvent has also SubEvents call recursively with this new element 
            //Until you reach the deepest nested sub event that does not have sub events
            if (currData.SubEvents[currData.SubEvents.Count - 1].SubEvents.Count > 0)
            {
                // The recursion stops at the first level whose last sub event has no children.
                return GetEndPointFromSubEvent(currData.SubEvents[currData.SubEvents.Count - 1]);
            }

            //Found deepest SubEvent and just return this EndPoint
            if (!currData.SubEvents[currData.SubEvents.Count - 1].LeadInType.Equals("None") && currData.SubEvents[currData.SubEvents.Count - 1].LeadOutLengthOrRadius > 0)
            {
                // The lead-out is honoured only when LeadInType is not "None" and the lead-out
                // length is positive, the same test that SetCurr applies.
                currentEventPoint.X = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutEndX;
                currentEventPoint.Y = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutEndY;
            }
            else
            {
                currentEventPoint.X = currData.SubEvents[currData.SubEvents.Count - 1].ShadowEndX;
                currentEventPoint.Y = currData.SubEvents[currData.SubEvents.Count - 1].ShadowEndY;
            }

            return currentEventPoint;
        }

        /// <summary>
        /// Returns clones of every event whose EventNumber lies in currData's inclusive
        /// StartEvent..EndEvent range. Sub events of collapsed groups are searched one level deep.
        /// For example, with StartEvent 3 and EndEvent 5, events numbered 3, 4 and 5 are copied,
        /// and the scan stops at the first top-level event numbered above 5.
        /// </summary>
        public static List<Data> GetPointsFromDataSet(Data currData, List<Data> data)
        {
            List<Data> workingDataSet = new List<Data>();

            for (int i = 0; i < data.Count; i++)
            {
                // Both bounds are inclusive, so StartEvent == EndEvent selects a single event
                // number.
                if (currData.StartEvent <= data[i].EventNumber && data[i].EventNumber <= currData.EndEvent)
                {
                    workingDataSet.Add(data[i].Clone());
                }
                
                // A collapsed group is both tested itself and searched through its sub events, so
                // the group and any matching children can all be added.
                if (data[i].Type == Data.Shape.Group && data[i].Collapsed)
                {
                    for (int j = 0; j < data[i].SubEvents.Count; j++)
                    {
                        if (currData.StartEvent <= data[i].SubEvents[j].EventNumber && data[i].SubEvents[j].EventNumber <= currData.EndEvent)
                        {
                            workingDataSet.Add(data[i].SubEvents[j].Clone());
                        }
                    }
                }

                // The early stop expects event numbers to rise along the list; an out-of-order
                // event past the first one above EndEvent is never reached.
                if (data[i].EventNumber > currData.EndEvent)
                {
                    break;
                }
            }

            return workingDataSet;
        }

        /// <summary>
        /// Uses the same range walk as GetPointsFromDataSet, but records the UIDs of matching
        /// events instead of copying them. The UIDs go into the SkipEventList of the last element
        /// in data, which SetCurrIgnoringSkippedEvents later reads.
        /// </summary>
        public static void SetSkipEventTrueForRange(Data currData, List<Data> data)
        {
            for (int i = 0; i < data.Count; i++)
            {

                //Event does not belong to group
                if (currData.StartEvent <= data[i].EventNumber && data[i].EventNumber <= currData.EndEvent)
                {

                    // The skip list always lives on data[data.Count - 1], so the list must not be
                    // empty.
                    data[data.Count - 1].SkipEventList.Add(data[i].UID);
                }
                //Event belongs to group and is collapsed
                if (data[i].Type == Data.Shape.Group && data[i].Collapsed)
                {
                    for (int j = 0; j < data[i].SubEvents.Count; j++)
                    {
                        if (currData.StartEvent <= data[i].SubEvents[j].EventNumber && data[i].SubEvents[j].EventNumber <= currData.EndEvent)
                        {

                            //add UID
                            data[data.Count - 1].SkipEventList.Add(data[i].SubEvents[j].UID);
                        }
                    }
                }

                // The check runs after the group's children have been scanned, so a collapsed
                // group numbered above EndEvent still has its matching sub events recorded.
                if (data[i].EventNumber > currData.EndEvent)
                {
                    break;
                }
            }
        }

        
        /// <summary>
        /// Sets SkipEvent on every event at every depth; SetSkipEventFalseAllEvents below clears it
        /// the same way.
        /// </summary>
        public static void SetSkipEventTrueAllEvents(List<Data> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].SkipEvent = true;
                if(data[i].SubEvents.Count > 0)
                {
                    SetSkipEventTrueAllEvents(data[i].SubEvents);
                }
            }
        }

        /// <summary>
        /// Clears SkipEvent recursively through all sub-event levels; it does not touch the
        /// SkipEventList UIDs.
        /// </summary>
        public static void SetSkipEventFalseAllEvents(List<Data> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                data[i].SkipEvent = false;
                if (data[i].SubEvents.Count > 0)
                {
                    SetSkipEventFalseAllEvents(data[i].SubEvents);
                }
            }
        }

        /// <summary>
        /// Appends a new Rapid that travels from where the last event in shiftedEvents ends to
        /// where shifted begins, and sets both real and shadow coordinates to the same values.
        /// shifted itself is not added to the list. When shiftedEvents is empty, endPoint is used
        /// as the start.
        /// </summary>
        public static void InsertRapidBefore(List<Data> shiftedEvents, Data shifted, Point endPoint)
        {
            Data RapidBefore = new Data();
            RapidBefore.Type = Data.Shape.Rapid;
            RapidBefore.PostComment = "--- Rapid Traverse ---";
            //Rapid: Set End point of previous event as start point

            if (shiftedEvents.Count > 0)
            {
                //When Rapid begins at Group Event set start Point on last subevents end point
                if (shiftedEvents[shiftedEvents.Count - 1].SubEvents.Count > 0)
                {
                    // A last event with sub events (for example a group) ends where its deepest
                    // last sub event ends.
                    Point currMax = GetEndPointFromSubEvent(shiftedEvents[shiftedEvents.Count - 1]);
                    RapidBefore.ShadowStartX = RapidBefore.StartX = currMax.X;
                    RapidBefore.ShadowStartY = RapidBefore.StartY = currMax.Y;
                }
                else if (shiftedEvents[shiftedEvents.Count - 1].LeadInType != "None" && shiftedEvents[shiftedEvents.Count - 1].LeadOutLengthOrRadius > 0)
                {
                    RapidBefore.ShadowStartX = RapidBefore.StartX = shiftedEvents[shiftedEvents.Count - 1].LeadOutEndX;
                    RapidBefore.ShadowStartY = RapidBefore.StartY = shiftedEvents[shiftedEvents.Count - 1].LeadOutEndY;
                }
                else
                {
                    RapidBefore.ShadowStartX = RapidBefore.StartX = shiftedEvents[shiftedEvents.Count - 1].ShadowEndX;
                    RapidBefore.ShadowStartY = RapidBefore.StartY = shiftedEvents[shiftedEvents.Count - 1].ShadowEndY;
                }
            }
            else
            {
                // Used only for the first rapid of an empty list, where no earlier event gives a
                // start.
                RapidBefore.ShadowStartX = RapidBefore.StartX = endPoint.X;
                RapidBefore.ShadowStartY = RapidBefore.StartY = endPoint.Y;
            }

            //Rapid: Set end position to start position of actual first event of group
            if (shifted.LeadInType != "None" && shifted.LeadInLengthOrRadius > 0)
            {
                // The rapid must arrive at the lead-in start when a lead-in is active, so the
                // lead-in is cut from there and not from the shape's start.
                RapidBefore.ShadowEndX = RapidBefore.EndX = shifted.LeadInStartX;
                RapidBefore.ShadowEndY = RapidBefore.EndY = shifted.LeadInStartY;
            }
            else
            {
                RapidBefore.ShadowEndX = RapidBefore.EndX = shifted.ShadowStartX;
                RapidBefore.ShadowEndY = RapidBefore.EndY = shifted.ShadowStartY;
            }

            // Angle and length are taken from the shadow coordinates after both ends are set, so
            // they always match the final segment.
            RapidBefore.Angle = Geometry.Angle(1, new Point(RapidBefore.ShadowStartX, RapidBefore.ShadowStartY), new Point(RapidBefore.ShadowEndX, RapidBefore.ShadowEndY));
            RapidBefore.Length = Geometry.LineLength(RapidBefore.ShadowStartX, RapidBefore.ShadowStartY, RapidBefore.ShadowEndX, RapidBefore.ShadowEndY);

            // Added at the end of the list, so the caller must append shifted afterwards to keep
            // the rapid in front of it.
            shiftedEvents.Add(RapidBefore);
        }

        /// <summary>
        /// Rewrites every Rapid so that it starts where the event before it ends and ends where the
        /// event after it begins (its lead-in start if present). Each Rapid right after another is
        /// folded into the one before. Then the same is done for each level of sub events, starting
        /// from the position before that parent.
        /// </summary>
        public static void FixRapids(List<Data> data, Point startPoint)
        {
            // The loop stops one short of the end so that data[i + 1] always exists; a rapid in
            // the last position is not re-anchored here.
            for (int i = 0; i < data.Count - 1; i++)
            {
                // data.Count - 1 is re-evaluated on every pass, so the bound shrinks when a merge
                // removes an element.
                if (i > 0 && data[i].Type == Data.Shape.Rapid)
                {
                    //Rapid: Set Start position of rapid to end point of previous event
                    if (!data[i - 1].LeadInType.Equals("None") && data[i - 1].LeadOutLengthOrRadius > 0)
                    {
                        // The previous event's lead-out end counts as its end only when its
                        // lead-in type is not "None" and its lead-out length is positive.
                        data[i].ShadowStartX = data[i].StartX = data[i - 1].LeadOutEndX;
                        data[i].ShadowStartY = data[i].StartY = data[i - 1].LeadOutEndY;
                    }
                    else
                    {
                        data[i].ShadowStartX = data[i].StartX = data[i - 1].ShadowEndX;
                        data[i].ShadowStartY = data[i].StartY = data[i - 1].ShadowEndY;
                    }

                    //Rapid: Set end position start position of next event
                    if (!data[i + 1].LeadInType.Equals("None") && data[i + 1].LeadInLengthOrRadius > 0)
                    {
                        // Both the real and the shadow end are set here, so the merge step below
                        // can copy either.
                        data[i].ShadowEndX = data[i].EndX = data[i + 1].LeadInStartX;
                        data[i].ShadowEndY = data[i].EndY = data[i + 1].LeadInStartY;
                    }
                    else
                    {
                        data[i].ShadowEndX = data[i].EndX = data[i + 1].ShadowStartX;
                        data[i].ShadowEndY = data[i].EndY = data[i + 1].ShadowStartY;
                    }

                    //Rapid: Calc angle and length
                    data[i].Angle = Geometry.Angle(1, new Point(data[i].ShadowStartX, data[i].ShadowStartY), new Point(data[i].ShadowEndX, data[i].ShadowEndY));
                    // Recomputed after both ends move, so stale values from the old position do
                    // not remain.
                    data[i].Length = Geometry.LineLength(data[i].ShadowStartX, data[i].ShadowStartY, data[i].ShadowEndX, data[i].ShadowEndY);

                }
                else if(i == 0 && data[i].Type == Data.Shape.Rapid)
                {
                    //First event rapid is always Start Point of Dataset
                    data[i].ShadowStartX = data[i].StartX = startPoint.X;
                    // A leading rapid has no event before it, so the caller's startPoint anchors
                    // it.
                    data[i].ShadowStartY = data[i].StartY = startPoint.Y;

                    //Rapid: Set end position start position of next event
                    if (!data[i + 1].LeadInType.Equals("None") && data[i + 1].LeadInLengthOrRadius > 0)
                    {
                        data[i].ShadowEndX = data[i].EndX = data[i + 1].LeadInStartX;
                        data[i].ShadowEndY = data[i].EndY = data[i + 1].LeadInStartY;
                    }
                    else
                    {
                        data[i].ShadowEndX = data[i].EndX = data[i + 1].ShadowStartX;
                        data[i].ShadowEndY = data[i].EndY = data[i + 1].ShadowStartY;
                    }

                    //Rapid: Calc angle and length
                    data[i].Angle = Geometry.Angle(1, new Point(data[i].ShadowStartX, data[i].ShadowStartY), new Point(data[i].ShadowEndX, data[i].ShadowEndY));
                    data[i].Length = Geometry.LineLength(data[i].ShadowStartX, data[i].ShadowStartY, data[i].ShadowEndX, data[i].ShadowEndY);
                }

                

                //Rapid: If previous is also a rapid, combine the rapids to one long rapid
                if (i > 0 && data[i - 1].Type == Data.Shape.Rapid && data[i].Type == Data.Shape.Rapid)
                {
                    //Combine the rapids, so Start from previous start, end from following end 
                    data[i - 1].EndX = data[i].EndX;
                    // Example: rapid A (0,0)->(5,0) followed by rapid B (5,0)->(5,5) becomes A
                    // (0,0)->(5,5) with length about 7.07, and B is removed.
                    data[i - 1].EndY = data[i].EndY;
                    data[i - 1].ShadowEndX = data[i].ShadowEndX;
                    data[i - 1].ShadowEndY = data[i].ShadowEndY;

                    //Recalculate Angle and Length
                    data[i - 1].Angle = Geometry.Angle(1, new Point(data[i-1].ShadowStartX, data[i-1].ShadowStartY), new Point(data[i-1].ShadowEndX, data[i-1].ShadowEndY));
                    data[i - 1].Length = Geometry.LineLength(data[i - 1].ShadowStartX, data[i - 1].ShadowStartY, data[i - 1].ShadowEndX, data[i - 1].ShadowEndY);

                    //Remove Second Rapid
                    data.Remove(data[i]);
                    // Stepping back means the element now at index i, which followed the removed
                    // rapid, is still processed on the next pass.
                    i--;
                }

               
            }

            //Call for Sub Events
            for (int i = 0; i < data.Count; i++)
            {
                // Done after the merge pass, so SetCurr sees the already re-anchored top-level
                // rapids.
                if (data[i].SubEvents.Count > 0)
                {
                    // The first element has no predecessor, so its sub events start from the
                    // caller's startPoint.
                    if(i == 0)
                    {
                        FixRapids(data[i].SubEvents, startPoint);
                    }
                    else
                    {
                        // SetCurr(data, i) gives the position before event i, which becomes the
                        // start point of the nested list.
                        FixRapids(data[i].SubEvents, SetCurr(data, i));
                    }
                }
            }
        }

        /// <summary>
        /// Works like InlineSubEvents but clones the plain shapes and keeps comments in place
        /// across the flattening. A group's or transformation's PostComment is prefixed onto the
        /// next event (or onto its first sub event). The overwritten comment is written back into
        /// the input afterwards, so the output copy has the combined text and the input mostly
        /// keeps its original. Expanded Group and GroupEnd entries are added without cloning.
        /// </summary>
        public static List<Data> InlineSubEventsWithComments(List<Data> data)
        {
            List<Data> outList = new List<Data>();

            //Hold the comments under the group after the expanding of the group
            string hold = "";
            // hold carries the comment to restore across iterations: it is set while handling a
            // group at index i and applied while handling i + 1.
            for (int i = 0; i < data.Count; i++)
            {
                // As in InlineSubEvents, types not listed in the switch are left out of the
                // output.
                switch (data[i].Type)
                {
                    case Data.Shape.Header:
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                    case Data.Shape.Arc:
                    case Data.Shape.Circ:
                    case Data.Shape.Rect:
                    case Data.Shape.EndProg:
                    case Data.Shape.Bezier:
                        outList.Add(data[i].Clone());
                        break;
                    case Data.Shape.Group:
                    case Data.Shape.GroupEnd:
                        //When Group is collapsed inline elements
                        if (data[i].Collapsed)
                        {
                            //Clear hold for the expanding of subevents
                            //Because the comments of the group are integrated in the subevents
                            //And will also be inlined
                            hold = "";
                            // A collapsed Group or GroupEnd is handled exactly like a
                            // transformation: its sub events are inlined recursively.
                            goto case Data.Shape.Repeat;
                        }
                        //When group not collapsed add group itself
                        else
                        {
                            //Copy comment of the group into the next event
                            //So it will still be used in the toolpath if the group is expanded
                            try
                            {
                                // Example: an expanded group with comment "G" followed by an event
                                // with comment "E". hold becomes "E" and the event's comment
                                // becomes "G\n;E". The event's clone keeps "G\n;E", and the check
                                // after the switch then sets the input event back to "E".
                                hold = data[i + 1].PostComment;
                                //Add group comment to following comment
                                data[i + 1].PostComment = data[i].PostComment + "\n;" + data[i+1].PostComment;
                                
                            }
                            //If no event is after the group hold comment empty string
                            catch (Exception ex) 
                            {
                                // Reached when the group is the last element and data[i + 1]
                                // throws; no following event exists to carry the comment.
                                hold = "";
                            }
                            finally
                            {
                                // In finally, so the group is added whether or not a following
                                // event exists.
                                outList.Add(data[i]);
                            }
                            
                        }
                        
                        break;
                    // Requires at least one sub event: SubEvents[0] is read before the try, so an
                    // empty list throws here.
                    case Data.Shape.Repeat:
                    case Data.Shape.Rotate:
                    case Data.Shape.Mirror:
                    case Data.Shape.Nest:
                    case Data.Shape.Unmodifiable:
                        //Remember comment of first event in sub events
                        string temp = data[i].SubEvents[0].PostComment;

                        //Copy comment of that transformation MIrror, Rotate, Repeat, etc into the first subevent
                        //So it will still be used in the toolpath if the group is expanded
                        try
                        {
                            //Add group comment to following comment
                            data[i].SubEvents[0].PostComment = data[i].PostComment + "\n;" + data[i].SubEvents[0].PostComment;
                        }
                        catch (Exception ex)
                        {
                            
                        }
                        finally
                        {
                            //Invert leadIns if transformation is mirror
                            if (data[i].Type == Data.Shape.Mirror)
                            {
                                //Invert leadIns in subevents only
                                foreach (var itr in data[i].SubEvents)
                                {
                                    // Only Circ sub events are flipped, and the CW/CCW swap is
                                    // made on the input sub events themselves; values other than
                                    // "CW" or "CCW" are left unchanged.
                                    if (itr.Type == Data.Shape.Circ)
                                    {
                                        if(itr.LeadInDir == "CW")
                                        {
                                            itr.LeadInDir = "CCW";
                                        }
                                        else if(itr.LeadInDir == "CCW")
                                        {
                                            itr.LeadInDir = "CW";
                                        }

                                        if (itr.LeadOutDir == "CW")
                                        {
                                            itr.LeadOutDir = "CCW";
                                        }
                                        else if (itr.LeadOutDir == "CCW")
                                        {
                                            itr.LeadOutDir = "CW";
                                        }
                                    }
                                }
                            }

                            // The recursion runs while the first sub event still holds the
                            // combined comment, so that text reaches the output; the restore
                            // follows straight after.
                            outList.AddRange(InlineSubEventsWithComments(data[i].SubEvents));
                            //Restore comment of first event
                            data[i].SubEvents[0].PostComment = temp;

                            
                        }
                        break;
                }


                //With this function the comments under a group of events after ungrouping them correctly show up under the last subevent
                //Set the comment to fall down to the next event only if the actual event is a groupend and just there is previously also no group end 
                //So only under the last event of a group
                try
                {
                    // At i == 0 the access to data[-1] throws and is caught, so the first event is
                    // never changed here. Only an event directly after a Group or GroupEnd has its
                    // comment replaced with hold, and only when hold is non-empty.
                    if ((data[i-1].Type == Data.Shape.Group || (data[i-1].Type == Data.Shape.GroupEnd)) && !string.IsNullOrEmpty(hold))
                    {
                        data[i].PostComment = hold;
                    }
                }
                catch (Exception ex)
                {
                    
                }


            }

            return outList;
        }

        /// <summary>
        /// Renders a WPF element into a bitmap the size of its RenderSize, truncated to whole
        /// pixels, at 96 DPI in Pbgra32 format. The element must already have been measured and
        /// arranged, or the size is zero.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource ConvertToBitmapSource(System.Windows.UIElement element)
        {
            // A size under one pixel truncates to 0, and RenderTargetBitmap does not accept a zero
            // width or height.
            var target = new System.Windows.Media.Imaging.RenderTargetBitmap((int)(element.RenderSize.Width), (int)(element.RenderSize.Height), 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            // Drawing the element through a VisualBrush into a fresh DrawingVisual places it at
            // (0,0) in the bitmap, whatever its offset inside its parent.
            var brush = new System.Windows.Media.VisualBrush(element);

            var visual = new System.Windows.Media.DrawingVisual();
            var drawingContext = visual.RenderOpen();

            // The rectangle covers the full render size, so the brush fills the whole bitmap.
            drawingContext.DrawRectangle(brush, null, new Rect(new Point(0, 0), new Point(element.RenderSize.Width, element.RenderSize.Height)));
            drawingContext.Close();

            // The drawing context must be closed before rendering, or the visual has no content to
            // draw.
            target.Render(visual);
            return target;
        }

        /// <summary>
        /// Builds a standalone Line event with no lead-in, centre kerf and identical real and
        /// shadow coordinates. Angle and length are computed from the two points when the event is
        /// created.
        /// </summary>
        public static Data LineBetweenTwoPoints(Point startPoint, Point endPoint)
        {
            //Create Line Data Object
            return new Data
            {
                Type = Data.Shape.Line,
                PostComment = "--- Line ---",
                KerfOff = "Center",
                LeadInDir = "CW",
                LeadInType = "None",
                ShadowStartX = startPoint.X,
                ShadowStartY = startPoint.Y,
                StartX = startPoint.X,
                StartY = startPoint.Y,
                ShadowEndX = endPoint.X,
                ShadowEndY = endPoint.Y,
                EndX = endPoint.X,
                EndY = endPoint.Y,
                Angle = Geometry.Angle(1, new Point(startPoint.X, startPoint.Y), new Point(endPoint.X, endPoint.Y)),
                Length = Geometry.LineLength(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y)
            };
        }

        /// <summary>
        /// Same as LineBetweenTwoPoints but as a Rapid. No lead-in or kerf fields are set, so those
        /// keep the Data defaults.
        /// </summary>
        public static Data RapidBetweenTwoPoints(Point startPoint, Point endPoint)
        {
            //Create Rapid Data Object
            return new Data
            {
                Type = Data.Shape.Rapid,
                PostComment = "--- Rapid ---",
                ShadowStartX = startPoint.X,
                ShadowStartY = startPoint.Y,
                StartX = startPoint.X,
                StartY = startPoint.Y,
                ShadowEndX = endPoint.X,
                ShadowEndY = endPoint.Y,
                EndX = endPoint.X,
                EndY = endPoint.Y,
                Angle = Geometry.Angle(1, new Point(startPoint.X, startPoint.Y), new Point(endPoint.X, endPoint.Y)),
                Length = Geometry.LineLength(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y)
            };
        }

        /// <summary>
        /// Builds a Bezier event from its points in order: the first point is the start, all later
        /// points (control points and end) go to EventBezierPoints, and the last point is also the
        /// end. points must not be empty.
        /// </summary>
        public static Data CreateBezierEvent(List<Point> points)
        {
            Data bezier = new Data();
            bezier.Type = Data.Shape.Bezier;
            // Degree equals the number of points minus one, e.g. 4 points give a cubic (3) and 3
            // give a quadratic (2).
            bezier.Degree = points.Count - 1;
            bezier.ShadowStartX = bezier.StartX = points[0].X;
            bezier.ShadowStartY = bezier.StartY = points[0].Y;
            // Starting at 1 keeps the start point out of EventBezierPoints, which matches the
            // layout that the two curve evaluators below expect.
            for (int i = 1; i < points.Count; i++)
            {
                bezier.EventBezierPoints.Add(points[i]);
            }

            // The end point is also kept as the last entry of EventBezierPoints.
            bezier.ShadowEndX = bezier.EndX = points[points.Count-1].X;
            bezier.ShadowEndY = bezier.EndY = points[points.Count - 1].Y;

            return bezier;
        }

        /// <summary>
        /// Evaluates a cubic Bezier at parameter time: startPoint is the first control point and
        /// points[0..2] are the next three, with the end last, the same layout CreateBezierEvent
        /// stores. time 0 gives startPoint and time 1 gives points[2].
        /// </summary>
        public static Point GetPointOfCubicBezierCurve(List<Point> points, Point startPoint, double time)
        {
            // Bernstein weights; at time 0.5 they are 0.125, 0.375, 0.375 and 0.125, which add up
            // to 1.
            double a1 = Math.Pow(1.0 - time, 3);
            double b1 = 3 * Math.Pow(1.0 - time, 2) * time;
            double c1 = 3 * (1.0 - time) * Math.Pow(time, 2);
            double d1 = Math.Pow(time, 3);

            // Each coordinate is the weighted sum of the four control points, so points must hold
            // at least three entries.
            double x = startPoint.X * a1 + points[0].X * b1 + points[1].X * c1 + points[2].X * d1;
            double y = startPoint.Y * a1 + points[0].Y * b1 + points[1].Y * c1 + points[2].Y * d1;

            return new Point(x, y);
        }

        /// <summary>
        /// Quadratic version: startPoint, then points[0] as the control point and points[1] as the
        /// end.
        /// </summary>
        public static Point GetPointOfQuadraticBezierCurve(List<Point> points, Point startPoint,double time)
        {
            // At time 0.5 the weights are 0.25, 0.5 and 0.25.
            double a1 = Math.Pow(1.0 - time, 2);
            double b1 = 2 * (1.0 - time) * time;
            double c1 = Math.Pow(time, 2);

            double x = a1 * startPoint.X + b1 * points[0].X + c1 * points[1].X;
            double y = a1 * startPoint.Y + b1 * points[0].Y + c1 * points[1].Y;
            return new Point(x, y);
        }

        /// <summary>
        /// Returns a new list without any Line whose shadow start and end coincide (checked by
        /// Geometry.PointsEqual with tolerance 0.000000001). Every other event, including
        /// zero-length rapids or arcs, is kept in order.
        /// </summary>
        public static List<Data> RemoveSinglePointsFrom(List<Data> workingDataSet)
        {
            List<Data> dataSet = new List<Data>();
            //Remove Single Points
            for (int i = 0; i < workingDataSet.Count; i++)
            {
                if (workingDataSet[i].Type == Data.Shape.Line)
                {
                    // Only Line events are tested; other shapes are never removed here.
                    if (Geometry.PointsEqual(new Point(workingDataSet[i].ShadowStartX, workingDataSet[i].ShadowStartY), new Point(workingDataSet[i].ShadowEndX, workingDataSet[i].ShadowEndY), 0.000000001))
                    {
                        continue;
                    }
                }
                dataSet.Add(workingDataSet[i]);
            }

            return dataSet;
        }

        public static Point SetCurrIgnoringSkippedEvents(List<Data> data, int currEvent)
        {
            //Ignore Skip Event
            Data tempSet = GetLastPositionEvent(data, currEvent);
            // oldIndex is passed to SetCurr at the end, so the returned point belongs to the first
            // earlier event not listed as skipped.
            int oldIndex = currEvent;
            // Steps back past every event listed in the skip list held by the last element. If
            // every earlier event is skipped, the loop stops at index 0.
            while (oldIndex > 0 && data[data.Count-1].SkipEventList.Contains(tempSet.UID))
            {
                oldIndex--;
                tempSet = GetLastPositionEvent(data, oldIndex);
            }

            // When no skipped event is hit, this gives the same result as SetCurr(data,
            // currEvent).
            return SetCurr(data, oldIndex);
        }

        /// <summary>
        /// Linear search on top-level events only; sub events inside groups are not searched.
        /// </summary>
        public static int GetIndexFromEventNumber(List<Data> data, int eventNumber)
        {
            for(int i = 0; i < data.Count; i++)
            {
                if(data[i].EventNumber == eventNumber)
                {
                    return i;
                }
            }
            // -1 signals that no top-level event has that number.
            return -1;
        }

        /// <summary>
        /// Returns a clone of the top-level list in which each collapsed group is expanded in
        /// place: the group stays, its sub events follow it directly, and its own SubEvents list is
        /// emptied.
        /// </summary>
        public static List<Data> ExpandAllGroups(List<Data> data)
        {
            List<Data> outData = new List<Data>();

            for (int i = 0; i < data.Count; i++)
            {
                // The top-level entries are cloned first, so the Collapsed and SubEvents changes
                // below are made on the clones.
                outData.Add(data[i].Clone());
            }

            for (int i = 0; i < outData.Count; i++)
            {
                // The loop runs over the growing list, so collapsed groups that were just inserted
                // as sub events are expanded on later passes too.
                if(outData[i].Type == Data.Shape.Group && outData[i].Collapsed)
                {
                    // Set before inserting so the group reads as expanded; its children now follow
                    // it in the list.
                    outData[i].Collapsed = false;
                    //Insert all Sub Events into outData
                    outData.InsertRange(i + 1, outData[i].SubEvents);
                    //Clear Sub Events
                    outData[i].SubEvents.Clear();
                }
            }

            return outData;
        }

        /// <summary>
        /// Top-level search only; -1 when no event has that UID.
        /// </summary>
        public static int GetEventNumberFromUID(List<Data> data, int uid)
        {
            for(int i = 0; i < data.Count; i++)
            {
                if(data[i].UID == uid)
                {
                    return data[i].EventNumber;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the UID of the first top-level event with that number, or -1.
        /// </summary>
        public static int GetUIDFromEventNumber(List<Data> data, int eventNumber)
        {
            for(int i = 0; i < data.Count; i++)
            {
                if (data[i].EventNumber == eventNumber)
                {
                    return data[i].UID;
                }
            }

            return -1;
        }

        /// <summary>
        /// Looks only at the event directly before currentEvent: a Line or Arc passes on its
        /// KerfOff, and anything else, including index 0, gives "Center".
        /// </summary>
        public static string GetLastKerfOffset(List<Data> data, int currentEvent)
        {
            // No earlier events are searched, so a rapid just before the current event resets the
            // result to "Center".
            if(currentEvent > 0 && (data[currentEvent - 1].Type == Data.Shape.Line || data[currentEvent - 1].Type == Data.Shape.Arc))
            {
                return data[currentEvent - 1].KerfOff;
            }
            else return "Center";
        }

        /// <summary>
        /// Returns the feed rate override of the event before currentEvent as a string, with "100"
        /// as the default.
        /// </summary>
        public static string GetLastFeedrateOverridePercentage(List<Data> data, int currentEvent)
        {
            //Expand data so the previous event of possibly collapsed group gets accessed
            List<Data> workingDataList = ExpandAllGroups(data);

            // currentEvent is used as an index into the expanded list, so it must count positions
            // after all collapsed groups are expanded. Only Line, Arc, Circ, Rect and Unmodifiable
            // events supply a value.
            if(currentEvent > 0 && (workingDataList[currentEvent-1].Type == Data.Shape.Line || workingDataList[currentEvent - 1].Type == Data.Shape.Arc || workingDataList[currentEvent - 1].Type == Data.Shape.Circ || workingDataList[currentEvent - 1].Type == Data.Shape.Rect || workingDataList[currentEvent - 1].Type == Data.Shape.Unmodifiable))
            {
                return workingDataList[currentEvent - 1].FeedrateOverridePercentage.ToString();
            }

            else return "100";
        }

        /// <summary>
        /// Converts the rectangle's reference point (RectFrameCentX/Y) into its centre, based on
        /// which corner RectFramePosType says that point is. An unknown position type gives (0,0).
        /// </summary>
        public static Point GetCenterPointOfRect(Data recData)
        {
            // Half of RectFrameLength shifts X and half of RectFrameWidth shifts Y.
            double recFrameWidthH = recData.RectFrameLength / 2;
            double recFrameHeightH = recData.RectFrameWidth / 2;
            // Example: UpperLeft with RectFrameLength 10, RectFrameWidth 4 and reference point
            // (0,0) gives centre (5,-2).
            switch (recData.RectFramePosType)
            {
                case MainViewModel.PositionTypes.Center:
                    return new Point(recData.RectFrameCentX, recData.RectFrameCentY);
                case MainViewModel.PositionTypes.UpperLeft:
                    // For UpperLeft, half the length is added to X and half the width is
                    // subtracted from Y; the other corners use the matching signs.
                    return new Point(recData.RectFrameCentX + recFrameWidthH, recData.RectFrameCentY - recFrameHeightH);
                case MainViewModel.PositionTypes.UpperRight:
                    return new Point(recData.RectFrameCentX - recFrameWidthH, recData.RectFrameCentY - recFrameHeightH);
                case MainViewModel.PositionTypes.LowerLeft:
                    return new Point(recData.RectFrameCentX + recFrameWidthH, recData.RectFrameCentY + recFrameHeightH);
                case MainViewModel.PositionTypes.LowerRight:
                    return new Point(recData.RectFrameCentX - recFrameWidthH, recData.RectFrameCentY + recFrameHeightH);
                default:
                    return new Point();
            }

            
        }
        #endregion

    }
}
