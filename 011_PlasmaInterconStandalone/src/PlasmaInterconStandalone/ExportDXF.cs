/*
 * Exports a list of cut events to a DXF drawing file. The constructor does the whole job: it
 * flattens sub-events, asks the user for a target path, converts every event into netDxf entities
 * through ParseData and saves the document. ParseData picks one Add method per event shape. Each
 * Add method appends the optional lead-in first, then the shape, then either a lead-out or a
 * connecting radius, so entities land in the document in cut order.
 */
using System;
using System.Collections.Generic;
using PlasmaInterconStandalone.MessageBox;
using netDxf;
using netDxf.Entities;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Building an instance is the export itself; no state is kept in fields, and every method
    /// works only on the Data and DxfDocument passed in.
    /// </summary>
    class ExportDXF
    {
        /// <summary>
        /// Runs the full export with dialogs for the user, so it has to run on a thread that can
        /// show the save dialog and message boxes.
        /// </summary>
        public ExportDXF(List<Data> data, string currentFileName) 
        {
            // Sub-events are inlined first, so ParseData only ever sees a flat list of top-level
            // events.
            List<Data> InlineData = HelperFunctions.InlineSubEvents(data);
            // When the dialog is cancelled, the method returns before any conversion work, and
            // nothing is written or shown.
            bool dialogResult = OpenSaveDialog(currentFileName, out string filePath);
            if (!dialogResult)
            {
                return;
            }
            else
            {
                // Conversion happens outside the try block, so an exception from ParseData is not
                // caught by the catch below and is not reported with the error message.
                DxfDocument doc = ParseData(InlineData);

                try
                {
                    // netDxf overwrites an existing file at this path; the save dialog is where
                    // the user confirms that.
                    doc.Save(filePath);
                    _ = new RYOMessageBox("File Exported to " + filePath, MessageType.Info).ShowDialog();
                }
                catch
                {
                    // Any failure during saving is reduced to this one generic message, and the
                    // exception details are dropped.
                    _ = new RYOMessageBox("An error has occured", MessageType.Info).ShowDialog();
                }
            }
        }

        /// <summary>
        /// Builds a one-entity document holding a cubic spline with explicit knots. The knot count
        /// must be control points plus degree plus one: 10 + 3 + 1 = 14.
        /// </summary>
        private DxfDocument DebugDoc()
        {
            DxfDocument doc = new DxfDocument();


            List<SplineVertex> CP = new List<SplineVertex>()
            {
                new SplineVertex(0, 0, 0),
                new SplineVertex(-50, 100, 0),
                new SplineVertex(2, 169.282, 0),
                new SplineVertex(39.881786, 206.35, 0),
                new SplineVertex(55.3175, 214.28382, 0),
                new SplineVertex(65.607, 219.573, 0),
                new SplineVertex(103.53096, 228.80376, 0),
                new SplineVertex(200, 180, 0),
                new SplineVertex(225, 70, 0),
                new SplineVertex(125, -10, 0)
            };

            // Each end knot repeats four times (degree + 1), which clamps the curve to the first
            // and last control points. The interior 0.4 appears three times, which for a cubic
            // leaves only positional continuity at that knot.
            List<double> Knots = new List<double>()
            {
                0.0,
                0.0,
                0.0,
                0.0,
                0.25,
                0.4,
                0.4,
                0.4,
                0.5,
                0.75,
                1,
                1,
                1,
                1
            };

            Spline spline2 = new Spline(CP, Knots, 3);


            doc.AddEntity(spline2);
            return doc;
        }



        /// <summary>
        /// Returns true with the chosen path, or false with a null path. Callers must check the
        /// return value before they use filePath.
        /// </summary>
        public bool OpenSaveDialog(string currentFileName, out string filePath)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Drawing Exchange Format (.dxf)|*.dxf",
                DefaultExt = ".dxf",
                FileName = currentFileName
            };
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (saveFileDialog.ShowDialog() == true)
            {
                filePath = saveFileDialog.FileName;
                return true;
            }
            else
            {
                filePath = null;
                return false;
            }
        }

        /// <summary>
        /// Walks the events in list order and gives each one its own appender, so the DXF entity
        /// order matches the event order.
        /// </summary>
        public DxfDocument ParseData(List<Data> data)
        {
            DxfDocument doc = new DxfDocument();

            for (int i = 0; i < data.Count; i++)
            {
                // Events flagged to be skipped produce no entities at all, not even lead-ins or
                // lead-outs.
                if (data[i].SkipEvent)
                {
                    continue;
                }
                // A shape with no case here is passed over silently and adds nothing to the
                // document.
                switch (data[i].Type)
                {
                    case Data.Shape.Line:

                        AddLine(data[i], doc);

                        break;
                    case Data.Shape.Arc:

                        AddArc(data[i], doc);

                        break;
                    case Data.Shape.Circ:

                        AddCircle(data[i], doc);

                        break;
                    case Data.Shape.Rect:

                        AddRectangle(data[i], doc);

                        break;
                    case Data.Shape.Bezier:

                        AddBezier(data[i], doc);

                        break;
                }

            }
            return doc;
        }
        /// <summary>
        /// Draws a straight cut from the shadow start point to the shadow end point, with its
        /// optional lead-in before it and its lead-out or connecting radius after it.
        /// </summary>
        public void AddLine(Data currData, DxfDocument doc)
        {
            // A lead-in needs both a type other than "None" and a positive length or radius; a
            // zero value turns it off even when a type is chosen.
            if (!currData.LeadInType.Equals("None") && currData.LeadInLengthOrRadius > 0)
            {
                AddLeadIn(currData, doc);
            }



            Line line = new Line(new Vector2(currData.ShadowStartX, currData.ShadowStartY), new Vector2(currData.ShadowEndX, currData.ShadowEndY));
            doc.AddEntity(line);



            // Lead-outs use the lead-in type, so one type setting controls both ends. When a
            // lead-out is drawn, the connecting radius is not drawn, so a lead-out takes priority
            // over ConnRad.
            if (!currData.LeadInType.Equals("None") && currData.LeadOutLengthOrRadius > 0)
            {
                AddLeadOut(currData, doc);
            }
            else if (currData.ConnRad > 0)
            {
                AddConnRad(currData, doc);
            }
        }
        /// <summary>
        /// Draws the arc from its stored centre and radius, with angles measured from the centre to
        /// the shadow start and end points.
        /// </summary>
        public void AddArc(Data currData, DxfDocument doc)
        {
            if (!currData.LeadInType.Equals("None") && currData.LeadInLengthOrRadius > 0)
            {
                AddLeadIn(currData, doc);
            }


            // Both angles come from Geometry.Angle with the same first argument, so start and end
            // are measured the same way.
            double startAngle = Geometry.Angle(1, new System.Windows.Point(currData.ArcCentX, currData.ArcCentY), new System.Windows.Point(currData.ShadowStartX, currData.ShadowStartY));
            double endAngle = Geometry.Angle(1, new System.Windows.Point(currData.ArcCentX, currData.ArcCentY), new System.Windows.Point(currData.ShadowEndX, currData.ShadowEndY));
            // DXF arcs always run counterclockwise from start angle to end angle. A clockwise cut
            // therefore swaps the two angles so the same piece of circle is drawn: a CW cut from
            // 90 to 0 becomes a CCW arc from 0 to 90.
            if (currData.ArcDir.Equals("CW"))
            {
                Arc arc = new Arc(new Vector2(currData.ArcCentX, currData.ArcCentY), currData.ArcRad, endAngle, startAngle);
                doc.AddEntity(arc);
            }
            else
            {
                Arc arc = new Arc(new Vector2(currData.ArcCentX, currData.ArcCentY), currData.ArcRad, startAngle, endAngle);
                doc.AddEntity(arc);
            }




            // Same rule as for lines: a lead-out, when present, takes the place of the connecting
            // radius.
            if (!currData.LeadInType.Equals("None") && currData.LeadOutLengthOrRadius > 0)
            {
                AddLeadOut(currData, doc);
            }
            else if (currData.ConnRad > 0)
            {
                AddConnRad(currData, doc);
            }

        }
        /// <summary>
        /// Circles take an optional lead-in and lead-out but never a connecting radius.
        /// </summary>
        public void AddCircle(Data currData, DxfDocument doc)
        {
            if (!currData.LeadInType.Equals("None") && currData.LeadInLengthOrRadius > 0)
            {
                AddLeadIn(currData, doc);
            }


            // The frame is stored as a diameter, so a diameter of 50 becomes a DXF radius of 25.
            Circle circle = new Circle(new Vector2(currData.CircFrameCentX, currData.CircFrameCentY), currData.CircFrameDia / 2);
            doc.AddEntity(circle);


            if (!currData.LeadInType.Equals("None") && currData.LeadOutLengthOrRadius > 0)
            {
                AddLeadOut(currData, doc);
            }
        }
        /// <summary>
        /// Draws the rectangle outline as five lines. The start and end points both lie on the edge
        /// between corners 1 and 2, which is split into l1 and l2. RecCorners must hold at least
        /// four points.
        /// </summary>
        public void AddRectangle(Data currData, DxfDocument doc)
        {
            if (!currData.LeadInType.Equals("None") && currData.LeadInLengthOrRadius > 0)
            {
                AddLeadIn(currData, doc);
            }

            Line l1, l2, l3, l4, l5;

            // CW runs start → corner 2 → 3 → 0 → 1 → end. The other branch builds the same five
            // segments in the opposite direction, from the end point back to the start point.
            if (currData.CutDir.Equals("CW"))
            {
                l1 = new Line(new Vector2(currData.ShadowStartX, currData.ShadowStartY), new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y));
                l3 = new Line(new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y), new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y));
                l4 = new Line(new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y), new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y));
                l5 = new Line(new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y), new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y));
                l2 = new Line(new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y), new Vector2(currData.ShadowEndX, currData.ShadowEndY));
            }
            else
            {
                l2 = new Line(new Vector2(currData.ShadowEndX, currData.ShadowEndY), new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y));
                l5 = new Line(new Vector2(currData.RecCorners[1].X, currData.RecCorners[1].Y), new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y));
                l4 = new Line(new Vector2(currData.RecCorners[0].X, currData.RecCorners[0].Y), new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y));
                l3 = new Line(new Vector2(currData.RecCorners[3].X, currData.RecCorners[3].Y), new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y));
                l1 = new Line(new Vector2(currData.RecCorners[2].X, currData.RecCorners[2].Y), new Vector2(currData.ShadowStartX, currData.ShadowStartY));
            }




            // With rounded corners, the lines are cut back to the tangent points in
            // ShadowRecCornersStart and ShadowRecCornersEnd, and an arc of RectFrameCornRad is
            // drawn around each ShadowRecCornersCent. All three arrays are read at indexes 0 to 3.
            if (currData.RectFrameCornRad > 0)
            {
                if (currData.CutDir.Equals("CW"))
                {
                    // Only the corner-side ends of l1 and l2 move; their ends at the start and end
                    // points stay put. That is why these two lines are changed in place, while l3
                    // to l5 are built again.
                    l1.EndPoint = new Vector3(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y, 0);
                    l2.StartPoint = new Vector3(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y, 0);

                    l3 = new Line(new Vector2(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y), new Vector2(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y));
                    l4 = new Line(new Vector2(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y), new Vector2(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y));
                    l5 = new Line(new Vector2(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y), new Vector2(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y));

                    // In CW, each corner is entered at its Start point and left at its End point.
                    // Since DXF arcs run counterclockwise, the arc goes from the End angle to the
                    // Start angle, which traces the same clockwise fillet.
                    Arc a2 = new Arc(new Vector2(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y)),
                        Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y)));
                    Arc a3 = new Arc(new Vector2(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y)),
                        Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y)));
                    Arc a4 = new Arc(new Vector2(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y)),
                        Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y)));
                    Arc a5 = new Arc(new Vector2(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y)), 
                        Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y)));

                    // Entities are added in travel order, each line followed by the fillet at the
                    // corner it reaches.
                    doc.AddEntity(l1);
                    doc.AddEntity(a2);
                    doc.AddEntity(l3);
                    doc.AddEntity(a3);
                    doc.AddEntity(l4);
                    doc.AddEntity(a4);
                    doc.AddEntity(l5);
                    doc.AddEntity(a5);
                    doc.AddEntity(l2);

                }
                else
                {
                    // Going the other way, l1 now ends at the start point and l2 begins at the end
                    // point. So the corner-side ends are l1's start and l2's end.
                    l1.StartPoint = new Vector3(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y, 0);
                    l2.EndPoint = new Vector3(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y, 0);

                    l5 = new Line(new Vector2(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y), new Vector2(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y));
                    l4 = new Line(new Vector2(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y), new Vector2(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y));
                    l3 = new Line(new Vector2(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y), new Vector2(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y));

                    // Here the travel around each corner is counterclockwise from its Start point
                    // to its End point, so the arc angles are passed in their natural order.
                    Arc a2 = new Arc(new Vector2(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersStart[2].X, currData.ShadowRecCornersStart[2].Y)),
    Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[2].X, currData.ShadowRecCornersCent[2].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[2].X, currData.ShadowRecCornersEnd[2].Y)));
                    Arc a3 = new Arc(new Vector2(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersStart[3].X, currData.ShadowRecCornersStart[3].Y)),
    Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[3].X, currData.ShadowRecCornersCent[3].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[3].X, currData.ShadowRecCornersEnd[3].Y)));
                    Arc a4 = new Arc(new Vector2(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersStart[0].X, currData.ShadowRecCornersStart[0].Y)),
    Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[0].X, currData.ShadowRecCornersCent[0].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[0].X, currData.ShadowRecCornersEnd[0].Y)));
                    Arc a5 = new Arc(new Vector2(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), currData.RectFrameCornRad, Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersStart[1].X, currData.ShadowRecCornersStart[1].Y)),
    Geometry.Angle(1, new System.Windows.Point(currData.ShadowRecCornersCent[1].X, currData.ShadowRecCornersCent[1].Y), new System.Windows.Point(currData.ShadowRecCornersEnd[1].X, currData.ShadowRecCornersEnd[1].Y)));

                    // Same travel order as the lines, run backward from the end-point side: l2,
                    // the fillet at corner 1, l5 and onward to l1.
                    doc.AddEntity(l2);
                    doc.AddEntity(a5);
                    doc.AddEntity(l5);
                    doc.AddEntity(a4);
                    doc.AddEntity(l4);
                    doc.AddEntity(a3);
                    doc.AddEntity(l3);
                    doc.AddEntity(a2);
                    doc.AddEntity(l1);
                }
            }
            else
            {

                if (currData.CutDir.Equals("CW"))
                {
                    doc.AddEntity(l1);
                    doc.AddEntity(l3);
                    doc.AddEntity(l4);
                    doc.AddEntity(l5);
                    doc.AddEntity(l2);
                }
                else
                {
                    doc.AddEntity(l2);
                    doc.AddEntity(l5);
                    doc.AddEntity(l4);
                    doc.AddEntity(l3);
                    doc.AddEntity(l1);
                }
            }




            // Rectangles get a lead-out but never a connecting radius.
            if (!currData.LeadInType.Equals("None") && currData.LeadOutLengthOrRadius > 0)
            {
                AddLeadOut(currData, doc);
            }
        }
        /// <summary>
        /// Builds one spline whose first control point is the shadow start, followed by the event's
        /// Bezier points in order. Lead-ins, lead-outs and connecting radii are not added for this
        /// shape.
        /// </summary>
        public void AddBezier(Data currData, DxfDocument doc)
        {
            List<SplineVertex> CP = new List<SplineVertex>()
            {
                new SplineVertex(currData.ShadowStartX, currData.ShadowStartY, 0)
            };

            for (int i = 0; i < currData.EventBezierPoints.Count; i++)
            {
                CP.Add(new SplineVertex(currData.EventBezierPoints[i].X, currData.EventBezierPoints[i].Y, 0));
            }

            // The degree is read from the event and cast to short; netDxf makes the knot vector
            // because none is passed here.
            Spline spline2 = new Spline(CP, (short)currData.Degree);


            doc.AddEntity(spline2);
        }
        /// <summary>
        /// The "None" check repeats the callers' guard, so a direct call with no lead-in type also
        /// draws nothing.
        /// </summary>
        public void AddLeadIn(Data currData, DxfDocument doc)
        {
            if (currData.LeadInType.Equals("None"))
            {
                return;
            }
            else if (currData.LeadInType.Equals("Perp. Line") || currData.LeadInType.Equals("Tangent Line"))
            {
                Line line = new Line(new Vector2(currData.LeadInStartX, currData.LeadInStartY), new Vector2(currData.ShadowStartX, currData.ShadowStartY));
                doc.AddEntity(line);
            }
            else
            {
                // The loop counter is kept after the loop and used as the spline degree. It always
                // ends one less than the control point count, so with 3 arc points there are 4
                // control points and degree 3, giving a single polynomial span.
                int i = 0;
                List<SplineVertex> CP = new List<SplineVertex>()
                {
                    new SplineVertex(currData.LeadInStartX, currData.LeadInStartY, 0)
                };
                for (; i < currData.LeadInArcBezierPoints.Count; i++)
                {
                    CP.Add(new SplineVertex(currData.LeadInArcBezierPoints[i].X, currData.LeadInArcBezierPoints[i].Y, 0));

                }
                Spline spline2 = new Spline(CP, (short)i);
                doc.AddEntity(spline2);
            }
        }
        /// <summary>
        /// Mirrors AddLeadIn, but starts at the shadow end and runs outward. Its style is read from
        /// LeadInType, because no separate lead-out type is used.
        /// </summary>
        public void AddLeadOut(Data currData, DxfDocument doc)
        {
            if (currData.LeadInType.Equals("None"))
            {
                return;
            }
            else if (currData.LeadInType.Equals("Perp. Line") || currData.LeadInType.Equals("Tangent Line"))
            {
                Line line = new Line(new Vector2(currData.ShadowEndX, currData.ShadowEndY), new Vector2(currData.LeadOutEndX, currData.LeadOutEndY));
                doc.AddEntity(line);
            }
            else
            {
                // As in AddLeadIn, the degree equals the number of added points, one less than the
                // control points, so the whole lead-out is one curve span.
                int i = 0;
                List<SplineVertex> CP = new List<SplineVertex>()
                {
                    new SplineVertex(currData.ShadowEndX, currData.ShadowEndY, 0)
                };
                for (; i < currData.LeadOutArcBezierPoints.Count; i++)
                {
                    CP.Add(new SplineVertex(currData.LeadOutArcBezierPoints[i].X, currData.LeadOutArcBezierPoints[i].Y, 0));

                }
                Spline spline2 = new Spline(CP, (short)i);
                doc.AddEntity(spline2);
            }
        }
        /// <summary>
        /// Draws the connecting arc that leaves the shadow end point around ConnRadCenter. Its end
        /// point and radius come from ArcCalc, not from ConnRad directly.
        /// </summary>
        public void AddConnRad(Data currData, DxfDocument doc)
        {
            // Only zero is filtered here; callers also make sure ConnRad is positive before
            // calling.
            if (currData.ConnRad == 0) { return; }


            (int error, double radius, System.Windows.Point endpoint, System.Windows.Point _) = ArcCalc.CPandAngleValues(new System.Windows.Point(currData.ShadowEndX, currData.ShadowEndY), currData.ConnRadCenter, currData.ConnRadAng, currData.ConnRadDir);

            // A non-zero error code from ArcCalc means no usable arc, so nothing is added and no
            // error is reported.
            if (error != 0) { return; }


            // Both angles are measured from the connection centre, the start angle at the event's
            // end point and the end angle at the point ArcCalc worked out.
            double StartAngle = Geometry.Angle(1, currData.ConnRadCenter, new System.Windows.Point(currData.ShadowEndX, currData.ShadowEndY));
            double EndAngle = Geometry.Angle(1, currData.ConnRadCenter, endpoint);


            // Same CCW-only DXF rule as in AddArc: a clockwise connection swaps the angles so the
            // arc covers the same sweep.
            if (currData.ConnRadDir.Equals("CW"))
            {
                Arc arc = new Arc(new Vector2(currData.ConnRadCenter.X, currData.ConnRadCenter.Y), radius, EndAngle, StartAngle);
                doc.AddEntity(arc);
            }
            else
            {
                Arc arc = new Arc(new Vector2(currData.ConnRadCenter.X, currData.ConnRadCenter.Y), radius, StartAngle, EndAngle);
                doc.AddEntity(arc);
            }
        }
    }
}
