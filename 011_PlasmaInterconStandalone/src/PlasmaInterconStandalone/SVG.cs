/*
 * Turns an SVG file chosen by the user into a flat list of Data cutting events, then rescales them
 * into inches or millimetres. SelectSVGFile loads the XDocument that ParseFile walks, so it must
 * succeed first. For each supported shape element, ParseFile emits a rapid from the previous end
 * point followed by that shape's events, each passed through the transform GetTransform finds for
 * the element. Path text goes through a small tokenizer that returns the unread rest of the string
 * through out parameters, while the current point and last control point carry from one command to
 * the next. Static helpers mirror a drawing about its horizontal centre line and convert units.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using PlasmaInterconStandalone.MessageBox;
using System.Linq;
using PlasmaInterconStandalone.ViewModel;
using PlasmaInterconStandalone;

namespace PlasmaInterconStandalone
{
   /// <summary>
   /// Holds one loaded document and its file path. The parsing methods are instance members because
   /// they read that document, while mirroring and unit conversion are static and need no loaded
   /// file.
   /// </summary>
   public class SVG
   {

      /// <summary>
      /// Set only by SelectSVGFile after XDocument.Load succeeds and null until then. ParseFile
      /// reads it without a null check, so a file must be loaded first.
      /// </summary>
      XDocument doc;
      /// <summary>
      /// Full path of the loaded file, assigned right after a successful load; empty until then.
      /// </summary>
      string docName = "";
      /// <summary>
      /// Divisor that turns pixel values into inches when the file's units are "Other" (overRidePPI
      /// false in PixtoIn and PixToMM).
      /// </summary>
      public const double convertToInDefault = 72.0;
      /// <summary>
      /// Divisor used instead when the file declares "px" units (overRidePPI true). Example: 96 px
      /// becomes 1 in, or 25.4 mm.
      /// </summary>
      public const double convertToInSpecial = 96.00;
      /// <summary>
      /// Millimetres per inch, used by InToMM, MMToIn and PixToMM.
      /// </summary>
      public const double convertINtoMM = 25.4;

      /// <summary>
      /// Starts with no document; IsDocValid stays false until SelectSVGFile loads one.
      /// </summary>
      public SVG()
      {
      }

      /// <summary>
      /// Returns the full path as chosen in the dialog, or an empty string before any load.
      /// </summary>
      public string GetDocPath()
      {
         return docName;
      }

      public string GetDocName()
      {
         // Takes the text after the last backslash and drops its last four characters, the ".svg"
         // extension the dialog filters for. Example: "D:\work\plate.svg" gives "plate". A name
         // shorter than four characters, such as the empty docName before a load, makes the
         // Substring length negative, and the call throws.
         string[] temp = docName.Split('\\');
         return temp[temp.Count() - 1].Substring(0, temp[temp.Count() - 1].Length - 4);
      }

       //flip image about its horizontal center line
      public static List<Data> FlipImage(List<Data> workingData)
      {
            // Builds a new list. Each event is cloned before it is changed, and the mirrored
            // clones are collected in order, so index i in the result matches index i in
            // workingData.
            List<Data> tempData = new List<Data>();

            // The mirror line is computed once from the whole drawing, so every event reflects
            // about the same height.
            Geometry.Line2D flipLine = GetMirrorLine(workingData);

            //preprocess data for arcs flipping
            for (int i = 0; i < workingData.Count; i++)
            {
               Data d2 = workingData[i].Clone();
               // Every event, whatever its shape, first passes through FlipArcs and then has its
               // start and end points mirrored. The switch below adds a shape step only for arc,
               // circle, rectangle and Bezier events; other types such as lines and rapids get no
               // further shape step.
               d2 = MirrorMenuViewModel.FlipArcs(d2);
               d2 = MirrorMenuViewModel.MirrorStartAndEnd(d2, flipLine);

               switch (d2.Type)
               {
                  case Data.Shape.Arc:
                     d2 = MirrorMenuViewModel.MirrorArc(d2, flipLine);
                     break;
                  case Data.Shape.Circ:
                     d2 = MirrorMenuViewModel.MirrorCirc(d2, flipLine);
                     break;
                  case Data.Shape.Rect:
                     d2 = MirrorMenuViewModel.MirrorRect(d2, flipLine);
                     break;
                  case Data.Shape.Bezier:
                     d2 = MirrorMenuViewModel.MirrorBezier(d2, flipLine);
                     break;

               }

               // A lead-in or lead-out is mirrored only when a lead-in type other than "None" is
               // set and the matching length or radius is positive, so events without them skip
               // these calls.
               if (!(d2.LeadInType.Equals("None")) && d2.LeadInLengthOrRadius > 0)
               {
                  d2 = MirrorMenuViewModel.MirrorLeadIn(d2, flipLine);
               }
               if (!(d2.LeadInType.Equals("None")) && d2.LeadOutLengthOrRadius > 0)
               {
                  d2 = MirrorMenuViewModel.MirrorLeadOut(d2, flipLine);
               }
               // MirrorConnRad receives the original list and this event's index i as well as the
               // clone.
               if (d2.ConnRad > 0.0)
               {
                  d2 = MirrorMenuViewModel.MirrorConnRad(d2, flipLine, workingData, i);
               }

               tempData.Add(d2);
            }
            return tempData;
      }

      static Geometry.Line2D GetMirrorLine(List<Data> workingData)
      {
         // The midpoint of the bounding box in Y is the height of the horizontal mirror line.
         // Example: a box from Y = 2 to Y = 10 puts the line at Y = 6.
         var box = Grapher.GetBoundingBoxOfDrawing(workingData);

         double y = (box.BottomLeft.Y + box.TopRight.Y) / 2;

         Geometry.Line2D line = new Geometry.Line2D();

         // Both endpoints share that Y, so the line is horizontal; x = ±100000 sets how far it
         // runs on either side.
         line.p1 = new Point(-100000.0, y);
         line.p2 = new Point(100000.0, y);

         return line;
      }

      /// <summary>
      /// Walks the loaded document and returns all events in document order. The units out value is
      /// the last document-units value found on a namedview, or "Other" when none has one;
      /// ConvertToUnits acts only on "in", "mm", "px" and "Other".
      /// </summary>
      public List<Data> ParseFile(out string units)
      {
         List<Data> workingData = new List<Data>();
         units = "Other";
         int startIndex;

         // Descendants visits every element at any depth in document order, so shapes nested in
         // groups are reached directly, and the group case itself does nothing.
         foreach (XElement node in doc.Descendants())
         {
            // Only the local name is compared, so the element's namespace prefix does not matter.
            switch (node.Name.LocalName)
            {
               case "namedview":
                  // This attribute is in the Inkscape namespace. If a namedview lacks it, units
                  // keeps its default.
                  units = ParsePathUnits(node) ?? units;
                  break;

               case "path":
                  {
                     // Each shape is preceded by a rapid that starts where the previous event ends
                     // (or at the origin for the first shape) and ends at (0,0) for now.
                     // AdjustRapidScreen is then given the rapid's index and the index of the
                     // shape's first event, the one right after it.
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParsePath(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
               // Groups produce nothing themselves. Their children are handled as descendants of
               // their own, and a group's transform reaches them through GetTransform when the
               // child has none of its own.
               case "g":
                  break;
               case "line":
                  {
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParseLine(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
               case "circle":
                  {
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParseCircle(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
               case "rect":
                  {
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParseRect(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
               case "ellipse":
                  {
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParseEllipse(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
               case "polyline":
                  {
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParsePolyLine(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
               case "polygon":
                  {
                     Data d = CreateRapid(workingData);
                     workingData.Add(d);
                     startIndex = workingData.Count - 1;

                     workingData.AddRange(ParsePolygon(node));
                     HelperFunctions.AdjustRapidScreen(workingData, startIndex, startIndex + 1);
                  }
                  break;
            }
         }

         return workingData;
      }

      private List<Data> ParseLine(XElement node)
      {
         string x1, y1, x2, y2;
         x1 = (string)node.Attribute("x1");
         y1 = (string)node.Attribute("y1");
         x2 = (string)node.Attribute("x2");
         y2 = (string)node.Attribute("y2");
         Point start = new Point(Convert.ToDouble(x1, CultureInfo.InvariantCulture), Convert.ToDouble(y1, CultureInfo.InvariantCulture));
         Point end = new Point(Convert.ToDouble(x2, CultureInfo.InvariantCulture), Convert.ToDouble(y2, CultureInfo.InvariantCulture));
         // The line is built in the element's own coordinates and only then run through the
         // element's transform.
         return Transform.ApplyTransform(GetTransform(node), HelperFunctions.LineBetweenTwoPoints(start, end));
      }

      private List<Data> ParseCircle(XElement node)
      {
         string cx, cy, r;
         cx = (string)node.Attribute("cx");
         cy = (string)node.Attribute("cy");
         r = (string)node.Attribute("r");

         // The circle is stored as a centred circle frame cut clockwise, and its diameter is twice
         // the radius attribute. Example: cx=10, cy=20, r=5 gives centre (10,20) and diameter 10.
         Data d1 = new Data()
         {
            Type = Data.Shape.Circ,
            PostComment = "--- Center Circ Frame ---",
            KerfOff = "Center",
            LeadInDir = "CW",
            CircFrameCentX = Convert.ToDouble(cx, CultureInfo.InvariantCulture),
            CircFrameCentY = Convert.ToDouble(cy, CultureInfo.InvariantCulture),
            CircFrameDia = Convert.ToDouble(r, CultureInfo.InvariantCulture) * 2,
            FrameType = MainViewModel.FrameTypes.Center,
            CutDir = "CW",
         };
         // Start and end coincide for a full circle, and the shadow copies take the same values as
         // the working ones.
         d1.ShadowEndX = d1.EndX = d1.ShadowStartX = d1.StartX = d1.CircFrameCentX;
         // The start point lies one radius along +Y from the centre; with the example above it is
         // (10,25).
         double startEndY = d1.CircFrameCentY + (0.5 * d1.CircFrameDia);
         d1.ShadowEndY = d1.EndY = d1.ShadowStartY = d1.StartY = startEndY;
         // A 360-degree sweep around the centre from that point gives the display curve. The final
         // true matches CutDir "CW", the same flag BuildArc passes as ArcDir == "CW".
         d1.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(d1.CircFrameCentX, d1.CircFrameCentY), new Point(d1.ShadowStartX, d1.ShadowStartY), new Point(d1.ShadowEndX, d1.ShadowEndY), Convert.ToDouble(r, CultureInfo.InvariantCulture), 360.0, true);

         return Transform.ApplyTransform(GetTransform(node), d1);
      }

      private List<Data> ParseRect(XElement node)
      {
         // eFix marks unequal corner radii for the elliptic corner builder. circ marks a square
         // whose radii round it whole, which is turned into a circle below.
         bool eFix = false;
         bool circ = false;
         double radx = 0, rady = 0;
         string x, y, width, height, rx, ry;
         x = (string)node.Attribute("x");
         y = (string)node.Attribute("y");
         width = (string)node.Attribute("width");
         height = (string)node.Attribute("height");
         rx = (string)node.Attribute("rx");
         ry = (string)node.Attribute("ry");

         // A throwaway RecFrameViewModel, built on a fresh MainViewModel and an empty event list,
         // is used only to compute the corner points and frame fields that are copied out below.
         RecFrameViewModel temp = new RecFrameViewModel(new MainViewModel(), new List<Data>(), 0, false);
         temp.FrameTypeScreen = MainViewModel.FrameTypes.Center.ToString();
         // The frame is placed by its lower-left corner at the SVG x and y.
         temp.RecFramePosType = MainViewModel.PositionTypes.LowerLeft;
         double posx = Convert.ToDouble(x, CultureInfo.InvariantCulture);
         double posy = Convert.ToDouble(y, CultureInfo.InvariantCulture);
         temp.RecFramePosXScreen = posx.ToString();
         temp.RecFramePosYScreen = posy.ToString();
         // The SVG height goes into the view model's width and the SVG width into its length; the
         // circle branch later uses width as the diameter.
         temp.RecFrameWidthScreen = Convert.ToDouble(height, CultureInfo.InvariantCulture).ToString();
         temp.RecFrameLengthScreen = Convert.ToDouble(width, CultureInfo.InvariantCulture).ToString();

         // A radius given alone stands for both, and each is capped at half the side it runs
         // along. Equal radii become a corner radius, unless they round a square whole, which
         // makes a circle. Unequal radii go through the elliptic corner builder.
         if (String.IsNullOrEmpty(rx)) rx = ry;
         if (String.IsNullOrEmpty(ry)) ry = rx;
         // When neither attribute is present, both stay empty and the rect keeps square corners.
         if (!(String.IsNullOrEmpty(rx) || String.IsNullOrEmpty(ry)))
         {
            double wide = Convert.ToDouble(width, CultureInfo.InvariantCulture);
            double high = Convert.ToDouble(height, CultureInfo.InvariantCulture);
            // Examples: width 10, height 4, rx 2 gives 2 and 2, a corner radius of 2. With rx 3
            // the caps give 3 and 2, so eFix is set. A 10 by 10 square with rx 5 gives 5 and 5,
            // each half a side, so circ is set. A 10 by 12 rect with rx 5 also gives 5 and 5, but
            // its sides differ, so it keeps a corner radius of 5.
            radx = Math.Min(Convert.ToDouble(rx, CultureInfo.InvariantCulture), wide / 2);
            rady = Math.Min(Convert.ToDouble(ry, CultureInfo.InvariantCulture), high / 2);
            if (radx == rady && (radx < wide / 2 || wide != high))
               temp.RecFrameCornRadScreen = radx.ToString();
            else if (radx == rady)
               circ = true;
            else
               eFix = true;
         }

         temp.CutDir = "CW";
         // Corners are computed after the cut direction is set, and every field copied into the
         // Data below is read after this call.
         temp.CalculateCorners();

         // Start, end and their shadow copies all take the frame's start point, so the closed
         // outline begins and ends at the same spot. The numeric fields pass through
         // ConvertWithinRoundoff on the way in; the corner arrays are taken over as they are.
         Data d = new Data()
         {
            Type = Data.Shape.Rect,
            PostComment = "--- " + temp.FrameTypeScreen + " Frame ---",
            FrameType = temp.FrameType,
            RectFramePosType = temp.RecFramePosType,
            RectFrameCentX = Geometry.ConvertWithinRoundoff(temp.RecFramePosX),
            RectFrameCentY = Geometry.ConvertWithinRoundoff(temp.RecFramePosY),
            ShadowStartX = Geometry.ConvertWithinRoundoff(temp.RecFrameStartX),
            ShadowEndX = Geometry.ConvertWithinRoundoff(temp.RecFrameStartX),
            StartX = Geometry.ConvertWithinRoundoff(temp.RecFrameStartX),
            EndX = Geometry.ConvertWithinRoundoff(temp.RecFrameStartX),
            ShadowStartY = Geometry.ConvertWithinRoundoff(temp.RecFrameStartY),
            ShadowEndY = Geometry.ConvertWithinRoundoff(temp.RecFrameStartY),
            StartY = Geometry.ConvertWithinRoundoff(temp.RecFrameStartY),
            EndY = Geometry.ConvertWithinRoundoff(temp.RecFrameStartY),
            RectFrameLength = Geometry.ConvertWithinRoundoff(temp.RecFrameLength),
            RectFrameWidth = Geometry.ConvertWithinRoundoff(temp.RecFrameWidth),
            RectFrameCornRad = Geometry.ConvertWithinRoundoff(temp.RecFrameCornRad),
            RecCorners = temp.RecCorners,
            CutDir = temp.CutDir,
            LeadInType = temp.LeadInType,
            LeadInDir = temp.LeadInDir,
            LeadInLengthOrRadius = Geometry.ConvertWithinRoundoff(temp.LeadInLengthOrRadius),
            LeadOutLengthOrRadius = Geometry.ConvertWithinRoundoff(temp.LeadOutLengthOrRadius),
            KerfOff = temp.KerfOff,
            GroupNumber = temp.GroupNumber,
            RecCornersBezierPoints = temp.RecCornersBezierPoints,
            ShadowRecCornersStart = temp.ShadowRecCornersStart,
            ShadowRecCornersEnd = temp.ShadowRecCornersEnd,
            ShadowRecCornersCent = temp.ShadowRecCornersCent,
         };
         if (eFix)
         {
            // Unequal radii go to FindEllipticCornerRadiusOfRect with the capped radx and rady,
            // and this return skips the lead-in and lead-out step at the end.
            return Transform.ApplyTransform(GetTransform(node), ConnectRadius.FindEllipticCornerRadiusOfRect(d, radx, rady));
         }
         if (circ)
         {

            // A fully rounded square becomes a centred circle. Its centre is the rect's centre,
            // its diameter is the width, and it keeps the start point the rect frame computed.
            d.Type = Data.Shape.Circ;
            d.FrameType = MainViewModel.FrameTypes.Center;
            d.PostComment = "--- " + d.FrameType.ToString() + " Frame ---";
            Point p = HelperFunctions.GetCenterPointOfRect(d);
            d.CircFrameCentX = p.X;
            d.CircFrameCentY = p.Y;
            d.CircFrameDia = Convert.ToDouble(width, CultureInfo.InvariantCulture);
            d.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(d.CircFrameCentX, d.CircFrameCentY), new Point(d.StartX, d.StartY), new Point(d.EndX, d.EndY), d.CircFrameDia / 2, 360.0, false);
         }
         // Lead-ins and lead-outs are computed for the plain or rounded rect, and also for a
         // circle made above, before the transform is applied.
         LeadInOut.CalculateLeadInOutRect(d);
         return Transform.ApplyTransform(GetTransform(node), d);
      }

      private List<Data> ParseEllipse(XElement node)
      {
         string cx, cy, rx, ry;
         cx = (string)node.Attribute("cx");
         cy = (string)node.Attribute("cy");
         rx = (string)node.Attribute("rx");
         ry = (string)node.Attribute("ry");
         List<Data> eventResult = new List<Data>();

         // Missing attributes read as 0, as in ParseLine.
         double CX = Convert.ToDouble(cx, CultureInfo.InvariantCulture), CY = Convert.ToDouble(cy, CultureInfo.InvariantCulture), RX = Convert.ToDouble(rx, CultureInfo.InvariantCulture), RY = Convert.ToDouble(ry, CultureInfo.InvariantCulture);
         double left = CX - RX, top = CY - RY;
         // 0.5522848 is the usual factor for drawing a quarter circle with one cubic Bezier.
         // Scaling it by each radius gives the control-point offsets for the ellipse's quarters.
         double bezArc = 0.5522848, rxBez = RX * bezArc, ryBez = RY * bezArc;
         // Example: cx=0, cy=0, rx=10, ry=5 gives left -10, right 10, top -5, bottom 5 and mid
         // (0,0); ryBez is about 2.76 and rxBez about 5.52.
         double right = left + RX * 2, bottom = top + RY * 2, midX = left + RX, midY = top + RY;

         // Four quarters run left to top, top to right, right to bottom and bottom back to left.
         // Each starts at the previous end, so the last one closes the loop. With the example
         // above, q0 runs from (-10,0) through controls (-10,-2.76) and (-5.52,-5) to (0,-5).
         List<Point> q0 = new List<Point>()
         {
            new Point(left, midY),
            new Point(left, midY - ryBez),
            new Point(midX - rxBez, top),
            new Point(midX, top)
         };

         List<Point> q1 = new List<Point>()
         {
            new Point(midX, top),
            new Point(midX + rxBez, top),
            new Point(right, midY - ryBez),
            new Point(right, midY)
         };

         List<Point> q2 = new List<Point>()
         {
            new Point(right, midY),
            new Point(right, midY + ryBez),
            new Point(midX + rxBez, bottom),
            new Point(midX , bottom)
         };

         List<Point> q3 = new List<Point>()
         {
            new Point(midX , bottom),
            new Point(midX - rxBez, bottom),
            new Point(left, midY + ryBez),
            new Point(left, midY)
         };

         // The four curves go in as separate Bezier events with no rapid between them, and all
         // four then share the element's transform.
         eventResult.Add(HelperFunctions.CreateBezierEvent(q0));
         eventResult.Add(HelperFunctions.CreateBezierEvent(q1));
         eventResult.Add(HelperFunctions.CreateBezierEvent(q2));
         eventResult.Add(HelperFunctions.CreateBezierEvent(q3));

         return Transform.ApplyTransform(GetTransform(node), eventResult);
      }

      private List<Data> ParsePolyLine(XElement node)
      {
         string points;
         // The points attribute must be present, since a null string would fail on Length.
         points = (string)node.Attribute("points");

         List<Point> pts = new List<Point>();
         List<Data> result = new List<Data>();

         // Each pass reads one x,y pair and then drops any spaces and commas after it, so the loop
         // ends when the text is used up. Example: "0,0 10,0 10,5" gives three points.
         while (points.Length > 0)
         {
            pts.Add(ReadPoint(points, out points));
            SkipWhiteSpace(points, true, out points);
         }

         // At least one point is needed for pts[0], and a single point yields no lines. With the
         // example above, the lines run (0,0)-(10,0) and (10,0)-(10,5).
         Point prev = pts[0];
         for (int i = 1; i < pts.Count; i++)
         {
            result.Add(HelperFunctions.LineBetweenTwoPoints(prev, pts[i]));
            prev = pts[i];
         }

         // The transform is applied to the list of lines as a whole.
         return Transform.ApplyTransform(GetTransform(node), result);
      }

      private List<Data> ParsePolygon(XElement node)
      {
         // ParsePolyLine must return at least one line, which takes at least two points, or the
         // indexing below fails.
         List<Data> result = ParsePolyLine(node);
         // The closing segment uses the shadow ends of the lines built by ParsePolyLine, which
         // already include the element's transform, so the list is not transformed again.
         Point endOrig = new Point(result[result.Count() - 1].ShadowEndX, result[result.Count() - 1].ShadowEndY);
         Point startOrig = new Point(result[0].ShadowStartX, result[0].ShadowStartY);
         result.Add(HelperFunctions.LineBetweenTwoPoints(endOrig, startOrig));
         return result;
      }

      private List<Data> ParsePath(XElement node)
      {
         string path;
         path = (string)node.Attribute("d");
         // Path events are built from the raw d text in the element's own coordinates and then
         // transformed together. A path without d passes null on, and the string overload's loop
         // stops at once on null, so it gives no events.
         return Transform.ApplyTransform(GetTransform(node), ParsePath(path));
      }

      private string ParsePathUnits(XElement node)
      {
         string units;
         // Returns the raw attribute text, or null when it is absent; the value is not checked
         // against the unit names ConvertToUnits knows.
         units = (string)node.Attribute("{http://www.inkscape.org/namespaces/inkscape}document-units");
         return units;
      }
      /// <summary>
      /// Parses SVG path data into events. firstPoint is the start of the current subpath for Z,
      /// lastPoint is the current point, and lastControl is the last control point in absolute
      /// terms for the smooth commands. prev holds the previous command in upper case, so relative
      /// and absolute forms count alike.
      /// </summary>
      internal List<Data> ParsePath(string path)
      {
         List<Data> eventResult = new List<Data>();
         // The current point starts at (0,0), so a leading relative 'm' behaves as an absolute
         // move.
         Point firstPoint, lastPoint = default(Point), lastControl = default(Point); //lastControl used for quadratic beziers
         firstPoint = default(Point);
         Data temp;
         char prev = ' ';
         // Each pass skips spaces (but not commas), takes one command letter and handles it
         // together with all the coordinate groups that follow.
         while (!String.IsNullOrWhiteSpace(path))
         {
            SkipWhiteSpace(path, false, out path);

            char cmd = path[0];
            path = path.Remove(0, 1);
            SkipWhiteSpace(path, false, out path);



            // A character that matches no case is dropped. The characters after it are then taken
            // one by one as commands and dropped in turn until a recognised letter comes up, so an
            // unknown command and its numbers add nothing.
            switch (cmd)
            {
               case 'm':
                  {
                     firstPoint = ReadPoint(path, out path);
                     // In a relative move the pair is an offset from the current point. Example:
                     // from (5,5), "m 2 3" moves to (7,8).
                     firstPoint = new Point(firstPoint.X + lastPoint.X, firstPoint.Y + lastPoint.Y);
                     // A rapid joins subpaths only once some event exists; the rapid in front of
                     // the whole path comes from ParseFile.
                     if(eventResult.Count > 0) eventResult.Add(HelperFunctions.RapidBetweenTwoPoints(lastPoint, firstPoint));
                     lastPoint = firstPoint;
                     prev = 'M';

                     SkipWhiteSpace(path, false, out path);
                     // Coordinate pairs after a moveto are implicit lineto commands. A following
                     // digit, sign or '.' means another pair follows.
                     while (StartsWithNumber(path))
                     {
                        // Implicit lines after 'm' are relative, each starting from the end of the
                        // previous one.
                        eventResult.Add(RelativeLine(path, lastPoint, out path, out lastPoint));
                        prev = 'L';
                        SkipWhiteSpace(path, false, out path);
                     }
                  }
                  break;
               case 'M':
                  {
                     firstPoint = ReadPoint(path, out path);
                     if(eventResult.Count > 0) eventResult.Add(HelperFunctions.RapidBetweenTwoPoints(lastPoint, firstPoint));
                     lastPoint = firstPoint;
                     prev = 'M';

                     SkipWhiteSpace(path, false, out path);
                     while (StartsWithNumber(path))
                     {
                        // After 'M' the implicit line pairs are absolute.
                        eventResult.Add(AbsoluteLine(path, lastPoint, out path, out lastPoint));
                        prev = 'L';
                        SkipWhiteSpace(path, false, out path);
                     }
                  }
                  break;
               case 'c':
                  // The do-while reads at least one group for each command letter and repeats
                  // while the text still starts with a number.
                  do
                  {
                     eventResult.Add(RelativeCubicBezier(path, lastPoint, out path, out lastPoint, out lastControl));
                     prev = 'C';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'C':
                  do
                  {
                     eventResult.Add(AbsoluteCubicBezier(path, lastPoint, out path, out lastPoint, out lastControl));
                     prev = 'C';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'S':
                  do
                  {
                     // The previous control point is reflected only when the last command was a
                     // cubic one (C, c, S or s). Otherwise lastControl is left out, and its
                     // default of null makes the first control equal to the current point.
                     if (prev.Equals('C') || prev.Equals('S'))
                     {
                        eventResult.Add(AbsoluteSmoothCubicBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl, lastControl));
                     }
                     else
                     {
                        eventResult.Add(AbsoluteSmoothCubicBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl));
                     }
                     prev = 'S';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 's':
                  do
                  {
                     if (prev.Equals('C') || prev.Equals('S'))
                     {
                        eventResult.Add(RelativeSmoothCubicBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl, lastControl));
                     }
                     else
                     {
                        eventResult.Add(RelativeSmoothCubicBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl));
                     }
                     prev = 'S';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'Q':
                  do
                  {
                     // lastControl becomes this quadratic's single control point, in absolute
                     // terms, ready for a following T.
                     eventResult.Add(AbsoluteQuadraticBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl));
                     prev = 'Q';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'q':
                  do
                  {
                     eventResult.Add(RelativeQuadraticBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl));
                     prev = 'Q';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'T':
                  do
                  {
                     // The same rule holds for quadratics: reflect only after Q, q, T or t. After
                     // anything else the control point is the current point, which makes the curve
                     // a straight run to the end point.
                     if (prev.Equals('Q') || prev.Equals('T'))
                     {
                        eventResult.Add(AbsoluteSmoothQuadraticBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl, lastControl));
                     }
                     else
                     {
                        eventResult.Add(AbsoluteSmoothQuadraticBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl));
                     }
                     prev = 'T';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 't':
                  do
                  {
                     if (prev.Equals('Q') || prev.Equals('T'))
                     {
                        eventResult.Add(RelativeSmoothQuadraticBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl, lastControl));
                     }
                     else
                     {
                        eventResult.Add(RelativeSmoothQuadraticBezierCurve(path, lastPoint, out path, out lastPoint, out lastControl));
                     }
                     prev = 'T';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'l':
                  do
                  {
                     temp = RelativeLine(path, lastPoint, out path, out lastPoint);
                     eventResult.Add(temp);
                     prev = 'L';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'L':
                  do
                  {
                     temp = AbsoluteLine(path, lastPoint, out path, out lastPoint);
                     eventResult.Add(temp);
                     prev = 'L';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'H':
                  do
                  {
                     // Horizontal and vertical lines read a single number and keep the other
                     // coordinate of the current point.
                     temp = AbsoluteHorizontalLine(path, lastPoint, out path, out lastPoint);
                     eventResult.Add(temp);
                     prev = 'H';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'h':
                  do
                  {
                     temp = RelativeHorizontalLine(path, lastPoint, out path, out lastPoint);
                     eventResult.Add(temp);
                     prev = 'H';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'V':
                  do
                  {
                     temp = AbsoluteVerticalLine(path, lastPoint, out path, out lastPoint);
                     eventResult.Add(temp);
                     prev = 'V';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'v':
                  do
                  {
                     temp = RelativeVerticalLine(path, lastPoint, out path, out lastPoint);
                     eventResult.Add(temp);
                     prev = 'V';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'Z':
               case 'z':
                  // Closes the subpath with a straight line back to its first point, even when the
                  // current point is already there, and makes that point current again. Z reads no
                  // numbers.
                  temp = HelperFunctions.LineBetweenTwoPoints(lastPoint, firstPoint);
                  eventResult.Add(temp);
                  lastPoint = firstPoint;
                  prev = 'Z';
                  break;

               case 'A':
                  do
                  {
                     temp = AbsoluteArc(path, lastPoint, out path, out lastPoint);
                     // Arcs that could not be worked out come back typed Header and are left out.
                     // lastPoint has already moved to the arc's end point, so the next segment
                     // starts there.
                     if (temp.Type != Data.Shape.Header)
                     {
                        eventResult.Add(temp);
                     }
                     prev = 'A';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
               case 'a':
                  do
                  {
                     temp = RelativeArc(path, lastPoint, out path, out lastPoint);
                     if (temp.Type != Data.Shape.Header)
                     {
                        eventResult.Add(temp);
                     }
                     prev = 'A';

                     SkipWhiteSpace(path, false, out path);
                  } while (StartsWithNumber(path));
                  break;
            }
         }
         return eventResult;
      }

      private Data CreateRapid(List<Data> workingData)
      {
         Data d1 = new Data()
         {
            Type = Data.Shape.Rapid,
            PostComment = "--- Rapid ---",
         };
         // The rapid starts at the origin for the first event, and otherwise at the point
         // HelperFunctions.SetCurr gives for the last event in the list.
         Point prevP = new Point(0.0, 0.0);
         if(workingData.Count > 0)
         {
            prevP = HelperFunctions.SetCurr(workingData, workingData.Count - 1);
         }
         d1.ShadowStartX = d1.StartX = prevP.X;
         d1.ShadowStartY = d1.StartY = prevP.Y;
         // The end is left at (0,0); ParseFile hands the rapid to AdjustRapidScreen once the
         // shape's first event follows it.
         d1.ShadowEndX = d1.EndX = 0.0;
         d1.ShadowEndY = d1.EndY = 0.0;
         return d1;
      }

      private Data AbsoluteLine(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         // newPath carries the text after the pair back to the caller's loop.
         endPoint = ReadPoint(path, out newPath);
         return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
      }
      private Data RelativeLine(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         endPoint = ReadPoint(path, out newPath);
         // Example: from (5,5), "l 3 -2" ends at (8,3).
         endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);
         return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
      }

      private Data AbsoluteHorizontalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         double x;
         x = ReadNumber(path, out newPath);
         // Only x is read, and y stays the current point's. Example: from (4,7), "H 10" ends at
         // (10,7).
         endPoint = new Point(x, lastPoint.Y);
         return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
      }

      private Data RelativeHorizontalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         double x;
         x = ReadNumber(path, out newPath);
         // Example: from (4,7), "h -1" ends at (3,7).
         endPoint = new Point(x + lastPoint.X, lastPoint.Y);
         return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
      }

      private Data AbsoluteVerticalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         double y;
         y = ReadNumber(path, out newPath);
         // Example: from (4,7), "V 2" ends at (4,2).
         endPoint = new Point(lastPoint.X, y);
         return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
      }

      private Data RelativeVerticalLine(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         double y;
         y = ReadNumber(path, out newPath);
         // Example: from (4,7), "v 2" ends at (4,9).
         endPoint = new Point(lastPoint.X, y + lastPoint.Y);
         return HelperFunctions.LineBetweenTwoPoints(lastPoint, endPoint);
      }

      private Data AbsoluteCubicBezier(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
      {
         Point start;
         // start holds the first control point and lastControl the second. The local path variable
         // is used up as the three pairs are read, and only the text after the end point goes out
         // through newPath.
         start = ReadPoint(path, out path);
         lastControl = ReadPoint(path, out path);
         endPoint = ReadPoint(path, out newPath);

         // The points go in curve order: current point, first control, second control, end.
         List<Point> eventPoints = new List<Point>() { lastPoint, start, lastControl, endPoint};
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }
      private Data RelativeCubicBezier(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
      {
         Point start;
         start = ReadPoint(path, out path);
         lastControl = ReadPoint(path, out path);
         endPoint = ReadPoint(path, out newPath);

         // All three pairs are offsets from the same current point, not from one another. Example:
         // from (10,10), "c 1 2 3 4 5 6" gives controls (11,12) and (13,14) and end (15,16).
         start = new Point(start.X + lastPoint.X, start.Y + lastPoint.Y);
         lastControl = new Point(lastControl.X + lastPoint.X, lastControl.Y + lastPoint.Y);

         endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);

         List<Point> eventPoints = new List<Point>() { lastPoint, start, lastControl, endPoint };
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }

      private Data AbsoluteSmoothCubicBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
      {
         Point start;
         // lastControl is null when the caller leaves it out after a command that was not cubic,
         // and the first control is then the current point.
         if (lastControl is null)
         {
            start = lastPoint;
         }
         else
         {
            // Otherwise the previous second control is reflected through the current point by
            // CreateFirstControl.
            start = CreateFirstControl(lastControl.Value, lastPoint);
         }
         newLastControl = ReadPoint(path, out path);
         endPoint = ReadPoint(path, out newPath);

         List<Point> eventPoints = new List<Point>() { lastPoint, start, newLastControl, endPoint };
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }
      private Data RelativeSmoothCubicBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
      {
         Point start;
         if (lastControl is null)
         {
            start = lastPoint;
         }
         else
         {
            start = CreateFirstControl(lastControl.Value, lastPoint);
         }
         newLastControl = ReadPoint(path, out path);
         endPoint = ReadPoint(path, out newPath);

         // The reflected first control is already absolute, because lastControl is always stored
         // absolute; only the pair just read and the end point are offsets.
         newLastControl = new Point(newLastControl.X + lastPoint.X, newLastControl.Y + lastPoint.Y);
         endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);

         List<Point> eventPoints = new List<Point>() { lastPoint, start, newLastControl, endPoint };
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }

      private Data AbsoluteQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
      {
         lastControl = ReadPoint(path, out path);
         endPoint = ReadPoint(path, out newPath);

         // Three points (current, control and end) make a quadratic curve for CreateBezierEvent.
         List<Point> eventPoints = new List<Point>() { lastPoint, lastControl, endPoint};
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }
      private Data RelativeQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point lastControl)
      {
         lastControl = ReadPoint(path, out path);
         endPoint = ReadPoint(path, out newPath);

         // Example: from (2,2), "q 1 1 4 0" gives control (3,3) and end (6,2).
         lastControl = new Point(lastControl.X + lastPoint.X, lastControl.Y + lastPoint.Y);
         endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);

         List<Point> eventPoints = new List<Point>() { lastPoint, lastControl, endPoint };
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }

      private Data AbsoluteSmoothQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
      {
         if (lastControl is null)
         {
            newLastControl = lastPoint;
         }
         else
         {
            // The reflected control is both used and returned, so a run of T commands keeps
            // reflecting each new control.
            newLastControl = CreateFirstControl(lastControl.Value, lastPoint);
         }
         endPoint = ReadPoint(path, out newPath);

         List<Point> eventPoints = new List<Point>() { lastPoint, newLastControl, endPoint };
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }      
      private Data RelativeSmoothQuadraticBezierCurve(string path, Point lastPoint, out string newPath, out Point endPoint, out Point newLastControl, Point? lastControl = null)
      {
         if (lastControl is null)
         {
            newLastControl = lastPoint;
         }
         else
         {
            newLastControl = CreateFirstControl(lastControl.Value, lastPoint);
         }
         endPoint = ReadPoint(path, out newPath);
         // Only the end point is relative; the control comes from the reflection, in absolute
         // terms.
         endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);

         List<Point> eventPoints = new List<Point>() { lastPoint, newLastControl, endPoint };
         return HelperFunctions.CreateBezierEvent(eventPoints);
      }

      private Data AbsoluteArc(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         double a, b;
         int c, sweepFlag;
         // Arc parameters come in this order: x radius, y radius, x-axis rotation (read and
         // discarded), large-arc flag and sweep flag, then the end point.
         a = ReadNumber(path, out path);
         b = ReadNumber(path, out path);
         ReadNumber(path, out path);
         // The flags are read with ReadNumber and cut to int, so each must be separated from the
         // next value; digits written together are taken as one number.
         c = (int)ReadNumber(path, out path);
         sweepFlag = (int)ReadNumber(path, out path);
         endPoint = ReadPoint(path, out newPath);

         // The x and y radii are averaged into one circle radius. Example: rx 4 and ry 6 give 5.
         double radius = (a + b) / 2.0;
         string dir;
         // Sweep flag 0 maps to "CW" and any other value to "CCW"; large-arc flag 0 sets dirRJust
         // to "YES" and any other value to "NO".
         if (sweepFlag == 0)
         {
            dir = "CW";
         }
         else
         {
            dir = "CCW";
         }
         string dirRJust;
         if(c == 0)
         {
            dirRJust = "YES";
         }
         else
         {
            dirRJust = "NO";
         }
         // An arc is built only when the first tuple item is 0, and the fourth item is used as the
         // point the arc passes through between start and end.
         var tuple = ArcCalc.EPandRValues(radius, lastPoint, endPoint, dir, dirRJust);
         if(tuple.Item1 == 0)
         {
            return BuildArc(lastPoint, tuple.Item4, endPoint);
         }
         // Otherwise a Header-typed Data is returned, which ParsePath drops.
         return new Data() { Type = Data.Shape.Header };
      }

      private Data RelativeArc(string path, Point lastPoint, out string newPath, out Point endPoint)
      {
         double a, b;
         int c, sweepFlag;
         a = ReadNumber(path, out path);
         b = ReadNumber(path, out path);
         ReadNumber(path, out path);
         c = (int)ReadNumber(path, out path);
         sweepFlag = (int)ReadNumber(path, out path);
         endPoint = ReadPoint(path, out newPath);
         // The end point is the only relative value; radii and flags are read as in the absolute
         // form.
         endPoint = new Point(endPoint.X + lastPoint.X, endPoint.Y + lastPoint.Y);

         double radius = (a + b) / 2.0;
         string dir;
         if (sweepFlag == 0)
         {
            dir = "CW";
         }
         else
         {
            dir = "CCW";
         }
         string dirRJust;
         if (c == 0)
         {
            dirRJust = "YES";
         }
         else
         {
            dirRJust = "NO";
         }
         var tuple = ArcCalc.EPandRValues(radius, lastPoint, endPoint, dir, dirRJust);
         if (tuple.Item1 == 0)
         {
            return BuildArc(lastPoint, tuple.Item4, endPoint);
         }
         return new Data() { Type = Data.Shape.Header };
      }


      private Point CreateFirstControl(Point lastControl, Point lastPoint)
      {
         // Reflects the previous control point through the current point: twice the current point
         // minus the control. Example: control (8,6) and current point (10,10) give (12,14).
         return new Point(2 * lastPoint.X - lastControl.X, 2 * lastPoint.Y - lastControl.Y);
      }

      /// <summary>
      /// Builds an arc event through three points. When ThreePtValues reports failure it returns a
      /// Header-typed Data, which the arc readers in this class drop.
      /// </summary>
      public static Data BuildArc(Point startPoint, Point midPoint, Point endPoint)
      {
         Data arc = new Data();
         arc.Type = Data.Shape.Arc;
         arc.PostComment = "--- Arc ---";
         arc.KerfOff = "Center";
         arc.LeadInDir = "CW";
         Point centP;
         // Only a first tuple item of 0 leads to an arc; items two to five are taken as angle,
         // radius, centre and direction, as assigned below.
         var tuple = ArcCalc.ThreePtValues(startPoint, midPoint, endPoint);
         if(tuple.Item1 == 0)
         {
            arc.ArcAngle = tuple.Item2;
            arc.ArcRad = tuple.Item3;
            centP = tuple.Item4;
            arc.ArcCentX = centP.X;
            arc.ArcCentY = centP.Y;
            arc.ArcDir = tuple.Item5;
         }
         else
         {
            return new Data() { Type = Data.Shape.Header };
         }

         // ThreePtValues gives the sweep from the start through the mid point to the end, which may
         // be more than 180 degrees; ArcAngleLess is then "NO".
         arc.ArcAngleLess = arc.ArcAngle <= 180 ? "YES" : "NO";

         // The display Bezier points follow the arc from start to end around the centre; the last
         // argument is true for a "CW" arc.
         arc.EventBezierPoints = ArcCalc.CalculateBezierPoints(centP, startPoint, endPoint, arc.ArcRad, arc.ArcAngle, arc.ArcDir == "CW");

         arc.ShadowStartX = arc.StartX = startPoint.X;
         arc.ShadowStartY = arc.StartY = startPoint.Y;
         arc.ShadowEndX = arc.EndX = endPoint.X;
         arc.ShadowEndY = arc.EndY = endPoint.Y;
         // The mid point is stored with the arc, and ScaleDown converts it along with the centre
         // and radius.
         arc.ArcMidX = midPoint.X;
         arc.ArcMidY = midPoint.Y;

         return arc;
      }

      private Point ReadPoint(string path, out string newPath)
      {
         // Leading spaces and commas are dropped before the first number, and ReadNumber drops
         // them again before the second. The first number is X and the second Y.
         SkipWhiteSpace(path, true, out path);
         double margin = ReadNumber(path, out path);
         double currLine = ReadNumber(path, out newPath);

         return new Point(margin, currLine);
      }

      /// <summary>
      /// Reads one signed number from the start of the text, after skipping spaces and commas, and
      /// returns the rest of the text through newPath. Only a leading '+' or '-', or one right after
      /// an exponent's 'e' or 'E' (as in "1.5e-3"), is kept as a sign. A later '-' ends the number,
      /// so "10-5" reads as 10 and leaves "-5". A letter such as a path command also ends it.
      /// "Infinity" and "NaN" are recognised by their first letter and cut off whole.
      /// </summary>
      private double ReadNumber(string path, out string newPath)
      {
         string num = "";
         // Spaces and commas before the number are skipped, so separators between values never
         // reach the loop.
         SkipWhiteSpace(path, true, out path);
         for (int i = 0; i < path.Length; i++)
         {
            // A sign counts only as the first character or straight after an exponent letter.
            if((i == 0 || path[i - 1].Equals('e') || path[i - 1].Equals('E')) && (path[i].Equals('-') || path[i].Equals('+')))
            {
               num += path[i].ToString();
            }
            else if (!path[i].Equals('.') && (!path[i].Equals('E') && !path[i].Equals('e')) && !Int32.TryParse(path[i].ToString(), out int res))
            {
               if (path[i].Equals('I'))
               {
                  num += "Infinity";
                  newPath = path.Substring(num.Length);
                  return double.PositiveInfinity;
               }
               if (path[i].Equals('N'))
               {
                  num += "NaN";
                  newPath = path.Substring(num.Length);
                  return double.NaN;
               }
               // Any other character ends the number and stays in the text for the caller.
               break;
            }
            else
            {
               num += path[i].ToString();
            }
         }
         // Example: "1.5e-3,2" gives num "1.5e-3" and leaves ",2".
         newPath = path.Substring(num.Length);

         return Convert.ToDouble(num, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// True when the text starts with a digit, sign or '.', so another coordinate group of the
      /// last command follows.
      /// </summary>
      private static bool StartsWithNumber(string path)
      {
         // A command letter, a comma or an empty rest gives false.
         return !String.IsNullOrEmpty(path) && "0123456789-+.".IndexOf(path[0]) >= 0;
      }

      private void SkipWhiteSpace(string path, bool skipCommas, out string newPath)
      {
         // Counts how many leading characters are tab, line feed, carriage return or space, plus
         // commas when skipCommas is set, then cuts exactly that many off the front. Number
         // reading passes true, and ParsePath passes false around command letters.
         string whiteSpace = "";
         for (int i = 0; i < path.Length; i++)
         {
            bool passed = false;
            switch (path[i])
            {
               case (char)9:     //tab
               case (char)10:    //newline
               case (char)13:    //carriage return
               case (char)32:    //space
                  whiteSpace += path[i].ToString();
                  break;
               case (char)44:    //comma
                  // Without skipCommas, a comma stops the scan like any other character.
                  if (skipCommas)
                     whiteSpace += path[i].ToString();
                  else
                  {
                     passed = true;
                     break;
                  }
                  break;
               default:
                  passed = true;
                  break;
            }
            if (passed)
            {
               break;
            }
         }
         // Example: "  , 4" gives ", 4" with skipCommas false and "4" with it true.
         newPath = path.Substring(whiteSpace.Length);
      }

      private Transform GetTransform(XElement node)
      {
         // AncestorsAndSelf starts at the element and goes outward, and the method returns at the
         // first transform attribute it recognises, so only the nearest one counts; transforms on
         // outer groups are not combined with it.
         foreach (XElement prnt in node.AncestorsAndSelf())
         {
            foreach (XAttribute attr in prnt.Attributes())
            {
               if (attr.Name.LocalName.Equals("transform"))
               {
                  String transform = (String)attr;
                  Transform basicTraform = new Transform();
                  // The kind is picked from the first five characters, and each case then cuts off
                  // the name and its opening parenthesis by a fixed length, so the text must begin
                  // with the name followed directly by '('. A value shorter than five characters
                  // makes Substring throw. When no case matches, the search goes on to the next
                  // attribute and ancestor.
                  switch (transform.Substring(0, 5))
                  {
                     case "matri":
                        {
                           basicTraform.TransformType = Transform.TransformTypes.Matrix;
                           // Six numbers follow in the a, b, c, d, e, f order of an SVG matrix,
                           // and ReadNumber skips the spaces or commas between them.
                           transform = transform.Substring(7);
                           basicTraform.Matrix = new double[] { ReadNumber(transform, out transform), ReadNumber(transform, out transform), ReadNumber(transform, out transform), ReadNumber(transform, out transform), ReadNumber(transform, out transform), ReadNumber(transform, out transform) };



                           return basicTraform;
                        }
                     case "trans":
                        {
                           basicTraform.TransformType = Transform.TransformTypes.Translate;
                           // A single argument means no Y shift. Example: "translate(5)" gives
                           // (5,0) and "translate(5,3)" gives (5,3).
                           transform = transform.Substring(10);

                           basicTraform.Point = new Point(ReadNumber(transform, out transform), 0.0);
                           SkipWhiteSpace(transform, true, out transform);
                           // A ')' as the next character means there is no second argument.
                           if (!String.IsNullOrEmpty(transform) && !transform[0].Equals(')'))
                              basicTraform.Point = new Point(basicTraform.Point.X, ReadNumber(transform, out transform));

                           return basicTraform;
                        }
                     case "scale":
                        {
                           basicTraform.TransformType = Transform.TransformTypes.Scale;
                           transform = transform.Substring(6);
                           double a = ReadNumber(transform, out transform);
                           SkipWhiteSpace(transform, true, out transform);
                           // One argument scales both axes alike. Example: "scale(2)" gives (2,2)
                           // and "scale(2,3)" gives (2,3).
                           if (!String.IsNullOrEmpty(transform) && !transform[0].Equals(')'))
                              basicTraform.Point = new Point(a, ReadNumber(transform, out transform));
                           else
                              basicTraform.Point = new Point(a, a);
                           return basicTraform;
                        }
                     case "rotat":
                        {
                           basicTraform.TransformType = Transform.TransformTypes.Rotate;
                           transform = transform.Substring(7);
                           basicTraform.Angle = ReadNumber(transform, out transform);
                           SkipWhiteSpace(transform, true, out transform);
                           // The angle is kept as given. With a single argument, the centre is
                           // the origin.
                           if (!String.IsNullOrEmpty(transform) && !transform[0].Equals(')')) //more arguments
                           {
                              // With more arguments, the next two numbers are the centre of
                              // rotation.
                              basicTraform.Point = new Point(ReadNumber(transform, out transform), ReadNumber(transform, out transform));
                           }
                           else //one argument
                           {
                              basicTraform.Point = new Point(0.0, 0.0);
                           }

                           return basicTraform;
                        }
                     case "skewX":
                        {
                           basicTraform.TransformType = Transform.TransformTypes.SkewX;
                           transform = transform.Substring(6);
                           // skewX and skewY read only an angle; Point keeps its default.
                           basicTraform.Angle = ReadNumber(transform, out transform);
                           return basicTraform;
                        }
                     case "skewY":
                        {
                           basicTraform.TransformType = Transform.TransformTypes.SkewY;
                           transform = transform.Substring(6);
                           basicTraform.Angle = ReadNumber(transform, out transform);
                           return basicTraform;
                        }
                  }

               }
            }
         }
         // When there is no transform anywhere up the tree, the type is None.
         return new Transform() { TransformType = Transform.TransformTypes.None };
      }

      public void SelectSVGFile()
      {
         // The dialog lists only .svg files.
         OpenFileDialog ofd = new OpenFileDialog();
         ofd.DefaultExt = ".svg";
         ofd.Filter = "svg files (.svg)|*.svg";
         Nullable<bool> result = ofd.ShowDialog();
         try
         {
            // Cancelling leaves doc and docName as they were, so an earlier file stays loaded.
            if (result == false)
            {
               return;
            }
            //load your file here
            doc = XDocument.Load(ofd.FileName);
            // docName is set only after Load succeeds, so a failed load changes neither field.
            docName = ofd.FileName;
         }
         catch (Exception ex)
         {
            // A load error is shown in a message box with an OK button, and the method returns
            // with the document unchanged.
            new RYOMessageBox(ex.Message, (int)MsgVals.ShowOk).ShowDialog();
            return;
         }
      }

      public bool IsDocValid()
      {
         // True once any file has loaded; it says nothing about whether the document holds shapes
         // ParseFile can read.
         if (doc == null)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Converts every event in place from theirUnits to ourUnits and returns a new list holding
      /// the same Data objects in the same order. svgData itself ends up converted too, and running
      /// this twice on the same events scales them twice.
      /// </summary>
      public static List<Data> ScaleDown(List<Data> svgData, string theirUnits, string ourUnits)
      {
         List<Data> convertedData = new List<Data>();

         foreach (Data d in svgData)
         {
            //bezier scale fix, does not call scale down
            if(d.EventBezierPoints.Count > 0)
            {
               for (int i = 0; i < d.EventBezierPoints.Count; i++)
               {
                  // Point is a struct, so each point is copied out, changed and written back into
                  // the list.
                  Point temp = d.EventBezierPoints[i];
                  temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                  temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                  d.EventBezierPoints[i] = temp;
               }
            }
            // Lead-in, lead-out and connecting-radius curve points get the same treatment whatever
            // the event's type.
            if (d.LeadInArcBezierPoints.Count > 0)
            {
               for (int i = 0; i < d.LeadInArcBezierPoints.Count; i++)
               {
                  Point temp = d.LeadInArcBezierPoints[i];
                  temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                  temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                  d.LeadInArcBezierPoints[i] = temp;
               }
            }
            if (d.LeadOutArcBezierPoints.Count > 0)
            {
               for (int i = 0; i < d.LeadOutArcBezierPoints.Count; i++)
               {
                  Point temp = d.LeadOutArcBezierPoints[i];
                  temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                  temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                  d.LeadOutArcBezierPoints[i] = temp;
               }
            }
            if (d.ConnRadBezierPoints.Count > 0)
            {
               for (int i = 0; i < d.ConnRadBezierPoints.Count; i++)
               {
                  Point temp = d.ConnRadBezierPoints[i];
                  temp.X = ConvertToUnits(temp.X, theirUnits, ourUnits);
                  temp.Y = ConvertToUnits(temp.Y, theirUnits, ourUnits);
                  d.ConnRadBezierPoints[i] = temp;
               }
            }
            if(d.SubEvents.Count > 0)
            {
               List<Data> temp = d.SubEvents;
               // Sub-events are converted recursively. The returned list is not needed, because
               // their Data objects change in place.
               ScaleDown(temp, theirUnits, ourUnits);
            }
            // Start, end and their shadow copies are converted first, because the line angle and
            // length below are worked out from the converted start and end.
            Point p = new Point(ConvertToUnits(d.StartX, theirUnits, ourUnits), ConvertToUnits(d.StartY, theirUnits, ourUnits));
            Point p1 = new Point(ConvertToUnits(d.ShadowStartX, theirUnits, ourUnits), ConvertToUnits(d.ShadowStartY, theirUnits, ourUnits));
            Point p2 = new Point(ConvertToUnits(d.EndX, theirUnits, ourUnits), ConvertToUnits(d.EndY, theirUnits, ourUnits));
            Point p3 = new Point(ConvertToUnits(d.ShadowEndX, theirUnits, ourUnits), ConvertToUnits(d.ShadowEndY, theirUnits, ourUnits));
            d.StartX = p.X;
            d.StartY = p.Y;
            d.ShadowStartX = p1.X;
            d.ShadowStartY = p1.Y;
            d.EndX = p2.X;
            d.EndY = p2.Y;
            d.ShadowEndX = p3.X;
            d.ShadowEndY = p3.Y;
            // Lead-in and lead-out lengths, their points, the connecting-radius centre and the X
            // and Y offsets are plain distances or positions, so every type gets the same scaling.
            d.LeadInLengthOrRadius = ConvertToUnits(d.LeadInLengthOrRadius, theirUnits, ourUnits);
            d.LeadOutLengthOrRadius = ConvertToUnits(d.LeadOutLengthOrRadius, theirUnits, ourUnits);

            Point p4 = new Point(ConvertToUnits(d.LeadInStartX, theirUnits, ourUnits), ConvertToUnits(d.LeadInStartY, theirUnits, ourUnits));
            Point p5 = new Point(ConvertToUnits(d.LeadOutEndX, theirUnits, ourUnits), ConvertToUnits(d.LeadOutEndY, theirUnits, ourUnits));
            Point p6 = new Point(ConvertToUnits(d.LeadInCentX, theirUnits, ourUnits), ConvertToUnits(d.LeadInCentY, theirUnits, ourUnits));
            Point p7 = new Point(ConvertToUnits(d.LeadOutCentX, theirUnits, ourUnits), ConvertToUnits(d.LeadOutCentY, theirUnits, ourUnits));
            d.LeadInStartX = p4.X;
            d.LeadInStartY = p4.Y;
            d.LeadOutEndX = p5.X;
            d.LeadOutEndY = p5.Y;
            d.LeadInCentX = p6.X;
            d.LeadInCentY = p6.Y;
            d.LeadOutCentX = p7.X;
            d.LeadOutCentY = p7.Y;
            Point p8 = new Point(ConvertToUnits(d.ConnRadCenter.X, theirUnits, ourUnits), ConvertToUnits(d.ConnRadCenter.Y, theirUnits, ourUnits));
            d.ConnRadCenter = p8;

            d.XOffset = ConvertToUnits(d.XOffset, theirUnits, ourUnits);
            d.YOffset = ConvertToUnits(d.YOffset, theirUnits, ourUnits);
            switch (d.Type)
            {
               case Data.Shape.Rapid:
               case Data.Shape.Line:
                  // Angle and length are recomputed from the converted points, not scaled.
                  d.Angle = Geometry.Angle(1, p, p2);
                  d.Length = Geometry.LineLength(p, p2);
                  break;
               case Data.Shape.Arc:
                  // Arcs convert their centre, mid point and radius. ArcAngle is left as it is,
                  // since scaling both axes by the same factor keeps angles.
                  d.ArcCentX = ConvertToUnits(d.ArcCentX, theirUnits, ourUnits);
                  d.ArcCentY = ConvertToUnits(d.ArcCentY, theirUnits, ourUnits);
                  d.ArcMidX = ConvertToUnits(d.ArcMidX, theirUnits, ourUnits);
                  d.ArcMidY = ConvertToUnits(d.ArcMidY, theirUnits, ourUnits);
                  d.ArcRad = ConvertToUnits(d.ArcRad, theirUnits, ourUnits);
                  break;
               case Data.Shape.Circ:
                  // Circles convert their centre and diameter.
                  d.CircFrameCentX = ConvertToUnits(d.CircFrameCentX, theirUnits, ourUnits);
                  d.CircFrameCentY = ConvertToUnits(d.CircFrameCentY, theirUnits, ourUnits);
                  d.CircFrameDia = ConvertToUnits(d.CircFrameDia, theirUnits, ourUnits);
                  break;
               case Data.Shape.Rect:
                  d.RectFrameLength = ConvertToUnits(d.RectFrameLength, theirUnits, ourUnits);
                  d.RectFrameWidth = ConvertToUnits(d.RectFrameWidth, theirUnits, ourUnits);
                  d.RectFrameCentX = ConvertToUnits(d.RectFrameCentX, theirUnits, ourUnits);
                  d.RectFrameCentY = ConvertToUnits(d.RectFrameCentY, theirUnits, ourUnits);
                  // Each of the four corner arrays must hold at least four points.
                  for (int i = 0; i < 4; i++)
                  {
                     d.RecCorners[i] = new Point(ConvertToUnits(d.RecCorners[i].X, theirUnits, ourUnits), ConvertToUnits(d.RecCorners[i].Y, theirUnits, ourUnits));
                     d.ShadowRecCornersStart[i] = new Point(ConvertToUnits(d.ShadowRecCornersStart[i].X, theirUnits, ourUnits), ConvertToUnits(d.ShadowRecCornersStart[i].Y, theirUnits, ourUnits));
                     d.ShadowRecCornersCent[i] = new Point(ConvertToUnits(d.ShadowRecCornersCent[i].X, theirUnits, ourUnits), ConvertToUnits(d.ShadowRecCornersCent[i].Y, theirUnits, ourUnits));
                     d.ShadowRecCornersEnd[i] = new Point(ConvertToUnits(d.ShadowRecCornersEnd[i].X, theirUnits, ourUnits), ConvertToUnits(d.ShadowRecCornersEnd[i].Y, theirUnits, ourUnits));
                  }
                  // Corner-curve points and the corner radius are converted only when the rect has
                  // a positive corner radius.
                  if (d.RectFrameCornRad > 0)
                  {
                     for (int i = 0; i < d.RecCornersBezierPoints.Length; i++)
                     {
                        for(int j = 0; j < d.RecCornersBezierPoints[i].Count; j++)
                        {
                           Point temp = d.RecCornersBezierPoints[i][j];
                           temp.X = ConvertToUnits(d.RecCornersBezierPoints[i][j].X, theirUnits, ourUnits);
                           temp.Y = ConvertToUnits(d.RecCornersBezierPoints[i][j].Y, theirUnits, ourUnits);
                           d.RecCornersBezierPoints[i][j] = temp;
                        }
                     }
                     d.RectFrameCornRad = ConvertToUnits(d.RectFrameCornRad, theirUnits, ourUnits);
                  }
                  break;
               case Data.Shape.Bezier:
                  // Bezier events need nothing more, because their curve points were converted at
                  // the top.
                  break;
            }
            convertedData.Add(d);
         }
         return convertedData;
      }

      // converts a value from SVG units (pixels, inches, mm) to our local units (Inches, Millimeters)
      public static double ConvertToUnits(double val, string theirUnits, string ourUnits)
      {
         // theirUnits is the file's unit name from ParseFile. "in" converts only when ourUnits is
         // "Millimeters", and "mm" only when it is "Inches". "px" and "Other" divide by 96 and 72,
         // giving inches for "Inches" and millimetres for any other value. Any other unit name
         // returns the value unchanged. Example: 96 in "px" to "Millimeters" gives 25.4, and 72 in
         // "Other" to "Inches" gives 1.
         switch (theirUnits)
         {

            case "in":
            {
                  if (ourUnits == "Millimeters")
                     val = InToMM(val);
                  break;
            }
            case "mm":
               {
                  if (ourUnits == "Inches")
                        val = MMToIn(val);
                  break;
               }
            case "px":
               {
                  if (ourUnits == "Inches")
                        val = PixtoIn(val, true);
                  else
                        val = PixToMM(val, true);
                  break;
               }
            case "Other":
               {
                  if (ourUnits == "Inches")
                        val = PixtoIn(val, false);
                  else
                        val = PixToMM(val, false);
                  break;
               }
         }
         return val;
      }

      public static double PixtoIn(double pixels, bool overRidePPI)
      {
         // overRidePPI switches the divisor from 72 to 96. Example: 144 gives 2 with false and 1.5
         // with true.
         double d = SVG.convertToInDefault;
         if (overRidePPI)
         {
            d = SVG.convertToInSpecial;
         }
         return pixels / d;
      }


      public static double PixToMM(double pixels, bool overRidePPI)
      {
         // Pixels go to inches first, then to millimetres. Example: 48 with overRidePPI true gives
         // 0.5 in, then 12.7.
         double d = SVG.convertToInDefault;
         if (overRidePPI)
         {
            d = SVG.convertToInSpecial;
         }
         double val = pixels / d;
         val *= SVG.convertINtoMM;
         return val;
      }

      public static double InToMM(double inches)
      {
         // Example: 2 in gives 50.8 mm.
         return inches * SVG.convertINtoMM;
      }

      public static double MMToIn(double mm)
      {
         // Example: 12.7 mm gives 0.5 in.
         return mm / SVG.convertINtoMM;
      }

   }

}
