/*
 * Builds the nest menu from the program's groups and turns a nest step into the cut copies of
 * those groups. The constructor lists every Group step as a NestGroup row. When the menu is opened
 * to modify a nest, it also fills in that nest's sheet, spacing and copy counts. NestDataSet
 * measures each chosen group's box and has Nester.Place lay the boxes out on the sheet. It then
 * shifts each group's steps onto its place with StepMap.Map and joins the copies with rapids.
 * placement.Part indexes parts and boxes, which are built in the order of GroupEventStartList, the
 * same order NumCopiesList is read in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NestingLibPort;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// The nest menu: every group of the program with the number of copies of it to nest (none
    /// while 0), the sheet they are placed on and the spacing between them.
    /// </summary>
    public class NestingMenuViewModel : MainViewModel
    {
        /// <summary>
        /// The sheet sizes stay 0 unless a modified nest fills them in.
        /// </summary>
        double _sheetLength, _sheetWidth, _nestSpacing = .2;

        /// <summary>
        /// i is the nest's index in data and is read only when sentByMod is set. With no data, only
        /// the settings are taken and Groups stays empty.
        /// </summary>
        public NestingMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            if (data == null)
            {
                return;
            }
            foreach (Data group in HelperFunctions.ExpandAllGroups(data).Where(d => d.Type == Data.Shape.Group))
            {
                // Each row is keyed by the group's EventNumber, which is how stored copy counts
                // are matched back below.
                Groups.Add(new NestGroup() { StartEvent = group.EventNumber, GroupName = group.GroupName });
            }
            if (sentByMod)
            {
                Data nest = data[i];
                // For example, event 7 shows as "007".
                InstructionNumber = nest.EventNumber.ToString().PadLeft(3, '0');
                SheetLength = nest.SheetLength;
                SheetWidth = nest.SheetWidth;
                NestSpacing = nest.NestSpacing;
                GroupNumber = nest.GroupNumber;
                UID = nest.UID;
                foreach (NestGroup group in Groups)
                {
                    // For example, with GroupEventStartList {12, 30} and NumCopiesList {2, 1}, the
                    // group at 30 gets 1 copy. A group at 45 is not in the list, so it gets 0.
                    int chosen = nest.GroupEventStartList.IndexOf(group.StartEvent);
                    group.NumCopies = chosen >= 0 && chosen < nest.NumCopiesList.Count ? nest.NumCopiesList[chosen] : 0;
                }
            }
        }

        public double SheetLength
        {
            get { return _sheetLength; }
            set
            {
                _sheetLength = value;
                OnPropertyChanged("SheetLength");
            }
        }

        public double SheetWidth
        {
            get { return _sheetWidth; }
            set
            {
                _sheetWidth = value;
                OnPropertyChanged("SheetWidth");
            }
        }

        public double NestSpacing
        {
            get { return _nestSpacing; }
            set
            {
                _nestSpacing = value;
                OnPropertyChanged("NestSpacing");
            }
        }

        public List<NestGroup> Groups { get; } = new List<NestGroup>();

        /// <summary>
        /// The nest's copies: each chosen group's steps (its group and group-end rows left out)
        /// placed on the sheet by NestingLibPort, copies spacing apart, each entered by a rapid
        /// from where the last one ended. The originals go on the skip list, as the nest cuts
        /// the parts where it places them. Null when no copy is chosen or they do not all fit.
        /// </summary>
        public static List<Data> NestDataSet(Data nest, List<Data> data, int currEvent)
        {
            List<Data> all = HelperFunctions.ExpandAllGroups(data);
            List<List<Data>> parts = new List<List<Data>>();
            List<Rect> boxes = new List<Rect>();
            foreach (int start in nest.GroupEventStartList)
            {
                // Leading rapids are dropped so each part starts with a cut. A missing group, or
                // one holding only rapids, makes the whole nest null.
                List<Data> part = GroupSteps(all, start).SkipWhile(d => d.Type == Data.Shape.Rapid).ToList();
                if (part.Count == 0)
                {
                    return null;
                }
                parts.Add(part);
                boxes.Add(Bounds(HelperFunctions.InlineSubEvents(part)));
            }
            // k reads NumCopiesList at the same position as GroupEventStartList, so NumCopiesList
            // needs at least as many entries.
            List<NestPart> sizes = boxes.Select((box, k) => new NestPart(box.Width, box.Height, nest.NumCopiesList[k])).ToList();
            List<Placement> placements = Nester.Place(sizes, nest.SheetLength, nest.SheetWidth, nest.NestSpacing);
            if (placements == null || placements.Count == 0)
            {
                return null;
            }

            Point currPoint = HelperFunctions.SetCurr(data, currEvent);
            List<Data> result = new List<Data>();
            foreach (Placement placement in placements)
            {
                // Moves the box's minimum corner onto the placement. For example, a box at (2, 3)
                // placed at (10, 0) gives a shift of (8, -3), and every point of the part moves by
                // that shift.
                Vector shift = new Vector(placement.X - boxes[placement.Part].X, placement.Y - boxes[placement.Part].Y);
                List<Data> copy = parts[placement.Part].Select(d => StepMap.Map(d, p => p + shift)).ToList();
                // copy[0] is never a rapid after the SkipWhile above, so every copy gets an entry
                // rapid from currPoint or from where the previous copy ended.
                HelperFunctions.InsertRapidBefore(result, copy[0], currPoint);
                result.AddRange(copy);
            }
            HelperFunctions.FixRapids(result, currPoint);
            foreach (Data d in result)
            {
                d.ParentType = Data.Shape.Nest;
                // UID 0 marks the steps as made by the nest. SkipOriginals and the skip marking
                // pass over UID 0, so the copies themselves never get skipped.
                d.UID = 0;
            }

            SkipOriginals(nest, data);
            return result;
        }

        // The steps inside the group that starts at step start.
        static List<Data> GroupSteps(List<Data> all, int start)
        {
            // Without a matching Group step, the result is empty. Otherwise it runs up to the
            // first GroupEnd after the group.
            int first = all.FindIndex(d => d.Type == Data.Shape.Group && d.EventNumber == start);
            return first < 0 ? new List<Data>() : all.Skip(first + 1).TakeWhile(d => d.Type != Data.Shape.GroupEnd).ToList();
        }

        // Puts the steps of the nest's groups on the skip list (held by the last step).
        public static void SkipOriginals(Data nest, List<Data> data)
        {
            List<Data> all = HelperFunctions.ExpandAllGroups(data);
            // The list is the last step's own list and is changed in place, so data must not be
            // empty.
            List<int> skipped = data[data.Count - 1].SkipEventList;
            // Steps with UID 0 and UIDs already listed are left out, so repeated calls add nothing
            // twice.
            foreach (Data original in nest.GroupEventStartList.SelectMany(start => GroupSteps(all, start)).Where(d => d.UID != 0 && !skipped.Contains(d.UID)))
            {
                skipped.Add(original.UID);
            }
        }

        // The box around what the steps cut, their leads included.
        static Rect Bounds(List<Data> steps)
        {
            // The starting values are the extremes, so the first point taken sets all four edges.
            double left = double.MaxValue, bottom = double.MaxValue, right = double.MinValue, top = double.MinValue;
            void Take(Point p)
            {
                left = Math.Min(left, p.X);
                bottom = Math.Min(bottom, p.Y);
                right = Math.Max(right, p.X);
                top = Math.Max(top, p.Y);
            }
            foreach (Data d in steps.Where(s => s.Type != Data.Shape.Rapid && s.Type != Data.Shape.Group && s.Type != Data.Shape.GroupEnd))
            {
                Take(new Point(d.ShadowStartX, d.ShadowStartY));
                Take(new Point(d.ShadowEndX, d.ShadowEndY));
                if (!d.LeadInType.Equals("None") && d.LeadInLengthOrRadius > 0)
                {
                    Take(new Point(d.LeadInStartX, d.LeadInStartY));
                    d.LeadInArcBezierPoints.ForEach(Take);
                }
                if (!d.LeadInType.Equals("None") && d.LeadOutLengthOrRadius > 0)
                {
                    Take(new Point(d.LeadOutEndX, d.LeadOutEndY));
                    d.LeadOutArcBezierPoints.ForEach(Take);
                }
                switch (d.Type)
                {
                    case Data.Shape.Arc:
                        Point center = new Point(d.ArcCentX, d.ArcCentY);
                        // An arc's end points miss its bulge. Each quarter angle that
                        // AngleWithin2Angles finds inside the sweep adds that extreme point of the
                        // circle. For example, centre (0, 0), radius 5, sweeping through 90° adds
                        // (0, 5).
                        for (int angle = 0; angle < 360; angle += 90)
                        {
                            if (Geometry.AngleWithin2Angles(Geometry.Angle(1, center, new Point(d.ShadowStartX, d.ShadowStartY)), Geometry.Angle(1, center, new Point(d.ShadowEndX, d.ShadowEndY)), angle, d.ArcDir) != 0)
                            {
                                Take(new Point(d.ArcCentX + d.ArcRad * Math.Cos(Geometry.Radians(angle)), d.ArcCentY + d.ArcRad * Math.Sin(Geometry.Radians(angle))));
                            }
                        }
                        break;
                    case Data.Shape.Circ:
                        // Opposite corners of the circle's square, centre ± half the diameter.
                        Take(new Point(d.CircFrameCentX - d.CircFrameDia / 2, d.CircFrameCentY - d.CircFrameDia / 2));
                        Take(new Point(d.CircFrameCentX + d.CircFrameDia / 2, d.CircFrameCentY + d.CircFrameDia / 2));
                        break;
                    case Data.Shape.Rect:
                        d.RecCorners.ToList().ForEach(Take);
                        break;
                    case Data.Shape.Bezier:
                        d.EventBezierPoints.ForEach(Take);
                        break;
                }
            }
            // left and bottom are the minimum corner, which NestDataSet reads back as box.X and
            // box.Y.
            return new Rect(left, bottom, right - left, top - bottom);
        }
    }

    /// <summary>
    /// One group in the nest menu: the step it starts at, its name and the copies to nest.
    /// </summary>
    public class NestGroup
    {
        public int StartEvent { get; set; }
        public string GroupName { get; set; }
        public int NumCopies { get; set; }
    }
}
