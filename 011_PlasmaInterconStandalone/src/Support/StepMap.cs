using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    // Moves every point of a step (and of its sub-steps) through one mapping, for the repeat,
    // rotate and mirror copies.
    internal static class StepMap
    {
        static List<Point> All(List<Point> points, Func<Point, Point> f) => points.Select(f).ToList();

        public static void StartAndEnd(Data d, Func<Point, Point> f)
        {
            Point p;
            p = f(new Point(d.StartX, d.StartY)); d.StartX = p.X; d.StartY = p.Y;
            p = f(new Point(d.EndX, d.EndY)); d.EndX = p.X; d.EndY = p.Y;
            p = f(new Point(d.ShadowStartX, d.ShadowStartY)); d.ShadowStartX = p.X; d.ShadowStartY = p.Y;
            p = f(new Point(d.ShadowEndX, d.ShadowEndY)); d.ShadowEndX = p.X; d.ShadowEndY = p.Y;
        }

        public static void Shape(Data d, Func<Point, Point> f)
        {
            Point p;
            p = f(new Point(d.ArcCentX, d.ArcCentY)); d.ArcCentX = p.X; d.ArcCentY = p.Y;
            p = f(new Point(d.ArcMidX, d.ArcMidY)); d.ArcMidX = p.X; d.ArcMidY = p.Y;
            p = f(new Point(d.CircFrameCentX, d.CircFrameCentY)); d.CircFrameCentX = p.X; d.CircFrameCentY = p.Y;
            p = f(new Point(d.RectFrameCentX, d.RectFrameCentY)); d.RectFrameCentX = p.X; d.RectFrameCentY = p.Y;
            d.EventBezierPoints = All(d.EventBezierPoints, f);
            d.RecCorners = d.RecCorners.Select(f).ToArray();
            d.ShadowRecCornersStart = d.ShadowRecCornersStart.Select(f).ToArray();
            d.ShadowRecCornersEnd = d.ShadowRecCornersEnd.Select(f).ToArray();
            d.ShadowRecCornersCent = d.ShadowRecCornersCent.Select(f).ToArray();
            d.RecCornersBezierPoints = d.RecCornersBezierPoints.Select(l => All(l, f)).ToArray();
            d.RotateCenter = f(d.RotateCenter);
        }

        public static void LeadIn(Data d, Func<Point, Point> f)
        {
            Point p;
            p = f(new Point(d.LeadInStartX, d.LeadInStartY)); d.LeadInStartX = p.X; d.LeadInStartY = p.Y;
            p = f(new Point(d.LeadInCentX, d.LeadInCentY)); d.LeadInCentX = p.X; d.LeadInCentY = p.Y;
            d.LeadInArcBezierPoints = All(d.LeadInArcBezierPoints, f);
        }

        public static void LeadOut(Data d, Func<Point, Point> f)
        {
            Point p;
            p = f(new Point(d.LeadOutEndX, d.LeadOutEndY)); d.LeadOutEndX = p.X; d.LeadOutEndY = p.Y;
            p = f(new Point(d.LeadOutCentX, d.LeadOutCentY)); d.LeadOutCentX = p.X; d.LeadOutCentY = p.Y;
            d.LeadOutArcBezierPoints = All(d.LeadOutArcBezierPoints, f);
        }

        public static void ConnRad(Data d, Func<Point, Point> f)
        {
            d.ConnRadCenter = f(d.ConnRadCenter);
            d.ConnRadBezierPoints = All(d.ConnRadBezierPoints, f);
        }

        // A copy of d with every point mapped.
        public static Data Map(Data d, Func<Point, Point> f)
        {
            var c = d.Clone();
            StartAndEnd(c, f);
            Shape(c, f);
            LeadIn(c, f);
            LeadOut(c, f);
            ConnRad(c, f);
            c.SubEvents = c.SubEvents.Select(s => Map(s, f)).ToList();
            return c;
        }

        // Copies of the steps from StartEvent to EndEvent of op: copy k (1..copies, unless op's
        // SkipList holds k) made by make(step, k), each copy entered by a rapid from where the
        // last one ended. The skip list is then made again with op in place of its stored self.
        public static List<Data> Copies(Data op, List<Data> data, int currEvent, int copies, Func<Data, int, Data> make)
        {
            var source = HelperFunctions.GetPointsFromDataSet(op, data);
            var start = HelperFunctions.SetCurr(data, currEvent);
            var result = new List<Data>();
            for (int k = 1; k <= copies; k++)
            {
                if (op.SkipList.Contains(k) || source.Count == 0) continue;
                var copy = source.Select(s => make(s, k)).ToList();
                if (copy[0].Type != Data.Shape.Rapid) HelperFunctions.InsertRapidBefore(result, copy[0], start);
                result.AddRange(copy);
            }
            HelperFunctions.FixRapids(result, start);
            foreach (var d in result)
            {
                d.ParentType = op.Type;
                d.UID = 0;
            }
            SkipOriginals(data, op);
            return result;
        }

        // The skip list (held by the last step) is made anew from the ranges of every step that
        // removes its originals, op in place of its stored self, and from the groups of every nest,
        // so unticking Remove Original or cutting the step posts the originals again. SkipEvent
        // follows it for the graph and DXF.
        public static void SkipOriginals(List<Data> data, Data op = null)
        {
            if (data.Count == 0) return;
            data[data.Count - 1].SkipEventList.Clear();
            var ops = HelperFunctions.ExpandAllGroups(data).Where(d => op == null || d.UID != op.UID).ToList();
            if (op != null) ops.Add(op);
            foreach (var d in ops.Where(d => d.RemoveOriginal)) HelperFunctions.SetSkipEventTrueForRange(d, data);
            foreach (var d in ops.Where(d => d.Type == Data.Shape.Nest)) NestingMenuViewModel.SkipOriginals(d, data);
            Mark(data, new HashSet<int>(data[data.Count - 1].SkipEventList));
        }

        static void Mark(List<Data> steps, HashSet<int> skipped)
        {
            foreach (var d in steps)
            {
                d.SkipEvent = d.UID != 0 && skipped.Contains(d.UID);
                Mark(d.SubEvents, skipped);
            }
        }
    }
}
