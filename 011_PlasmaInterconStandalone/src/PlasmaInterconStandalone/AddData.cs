/*
 * Builds one new program event (header, rapid, line, arc, circular or rectangular frame, repeat,
 * rotate, mirror, nest or imported shape) from the values of a menu view model, and returns it to
 * the caller. Each builder takes the menu it is given, or asks MainWindow.mainWindow for the live
 * one when none is passed, runs entered values through Geometry.ConvertWithinRoundoff, and gets a
 * UID from UndoRedo.ValidateUID. Geometric builders start at the point HelperFunctions.SetCurr
 * gives for currEvent. Several builders also change entries already in the list, moving a
 * preceding rapid's shadow end or reshaping an event joined by a connecting radius. The repeat,
 * rotate, mirror, nest and import builders finish by calling SetSubProgramStartAndEnd.
 */
using System.Collections.Generic;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
	/// <summary>
	/// Stateless set of static builders; everything they read comes from the list, the current
	/// event index and the menu, and the only shared state they touch is the list itself.
	/// </summary>
	class AddData
	{
		/// <summary>
		/// Header builder; it reads data[0].MaxUID, so the list must hold at least one entry.
		/// </summary>
		public static Data AddHeaderData(List<Data> data)
		{
			Data result = new Data();
			HeaderMenuViewModel menu = MainWindow.mainWindow.GetHeaderMenu();

			result.Type = Data.Shape.Header;

			// The job name becomes both JobName and the file name, and the extension is added only
			// if the text is not already in the name. For example, "Part" becomes "Part.icp",
			// while "Part.icp" and "a.icp.bak" stay as they are.
			result.JobName = result.FileName = menu.JobName;
			if(!result.FileName.Contains(".icp"))
			{
				result.FileName += ".icp";
			}

			result.PostComment = "--- Header ---";
			result.ProgrammerName = menu.ProgrammerName;
			result.ProgramDescription = menu.ProgramDescription;

			result.DateCreated = menu.DateCreated;

			result.MaxGroupNumber = menu.MaxGroupNumber;

			// ValidateUID gets the whole list so the UID from the menu can be checked against the
			// UIDs already used.
			result.UID = UndoRedo.ValidateUID(data, menu.UID);
			result.MaxUID = data[0].MaxUID;

			// The header is always numbered as event 1.
			result.EventNumber = 1;

			return result;
		}

		/// <summary>
		/// Rapid traverse builder; passedMenu lets a caller rebuild an event from a stored menu
		/// instead of the one on screen.
		/// </summary>
		public static Data AddRapidData(List<Data> data, int currEvent, RapidMenuViewModel passedMenu = null)
		{
			Data result = new Data();
			RapidMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetRapidMenu();
			}
			else
			{
				menu = passedMenu;
			}

			// The rapid starts where the program currently stands at currEvent; plain and shadow
			// coordinates start out equal.
			Point currPoint = HelperFunctions.SetCurr(data, currEvent);
			result.ShadowStartX = result.StartX = currPoint.X;
			result.ShadowStartY = result.StartY = currPoint.Y;
			result.Type = Data.Shape.Rapid;

			result.PostComment = "--- Rapid Traverse ---";

			// With XInc the entry is an offset added to the start, and IncrementX keeps that
			// offset. For example, with start X 2 and a converted entry of 3, EndX is 5 and
			// IncrementX is 3. Without it, the entry is the absolute end and IncrementX gets the
			// fixed value 100000.
			if (menu.XInc)
			{
				result.ShadowEndX = result.EndX = result.ShadowStartX + Geometry.ConvertWithinRoundoff(menu.RapidEndX);
				result.IncrementX = Geometry.ConvertWithinRoundoff(menu.RapidEndX);
			}
			else
			{
				result.ShadowEndX = result.EndX = Geometry.ConvertWithinRoundoff(menu.RapidEndX);
				result.IncrementX = 100000;
			}

			if (menu.YInc)
			{
				result.ShadowEndY = result.EndY = result.ShadowStartY + Geometry.ConvertWithinRoundoff(menu.RapidEndY);
				result.IncrementY = Geometry.ConvertWithinRoundoff(menu.RapidEndY);
			}
			else
			{
				result.ShadowEndY = result.EndY = Geometry.ConvertWithinRoundoff(menu.RapidEndY);
				result.IncrementY = 100000;
			}

			// Angle and length are copied from the menu as entered; unlike the line builder,
			// nothing here derives them from the end points.
			result.Angle = Geometry.ConvertWithinRoundoff(menu.RapidAng);
			result.Length = Geometry.ConvertWithinRoundoff(menu.RapidLength);

			// In incremental rotation mode the new decimal angle is the previous rotational value
			// plus the entry. For example, 30 before and 15 entered gives 45, with IncrementA set
			// to 15. The degree, minute and second fields are then left at their defaults, so they
			// are only set in the absolute branch.
			if (menu.AInc)
			{
				result.RotDecDegrees = HelperFunctions.GetPreviousRotationalValue(data, currEvent) + menu.RotDecDegrees;
				result.IncrementA = menu.RotDecDegrees;
			}
			else
			{
				result.RotDegrees = menu.RotDegrees;
				result.RotMinutes = menu.RotMinutes;
				result.RotSeconds = menu.RotSeconds;
				result.RotDecDegrees = menu.RotDecDegrees;
				result.IncrementA = 100000;
			}

			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			return result;
		}

		// This assumes that a rapid event was the last in the preceding list.
		public static Data AddLineData(List<Data> data, int currEvent, LineMenuViewModel passedMenu = null)
		{
			// The last positioning event is fetched before anything else, because the lead-in and
			// connecting radius steps below write back into it.
			Data createdEvent = HelperFunctions.GetLastPositionEvent(data, currEvent);

			Data result = new Data();
			LineMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetLineMenu();
			}
			else
			{
				menu = passedMenu;
			}

			Point currPoint = HelperFunctions.SetCurr(data, currEvent);
			result.StartX = result.ShadowStartX = currPoint.X;
			result.StartY = result.ShadowStartY = currPoint.Y;
			result.Type = Data.Shape.Line;

			result.PostComment = "--- Line ---";

			if (menu.XInc)
			{
				result.EndX = result.ShadowEndX = result.ShadowStartX + Geometry.ConvertWithinRoundoff(menu.LineEndX);
				result.IncrementX = Geometry.ConvertWithinRoundoff(menu.LineEndX);
			}
			else
			{
				result.EndX = result.ShadowEndX = Geometry.ConvertWithinRoundoff(menu.LineEndX);
				result.IncrementX = 100000;
			}

			if (menu.YInc)
			{
				result.EndY = result.ShadowEndY = result.ShadowStartY + Geometry.ConvertWithinRoundoff(menu.LineEndY);
				result.IncrementY = Geometry.ConvertWithinRoundoff(menu.LineEndY);
			}
			else
			{
				result.EndY = result.ShadowEndY = Geometry.ConvertWithinRoundoff(menu.LineEndY);
				result.IncrementY = 100000;
			}

			// Length and angle are computed from the shadow end points here, rather than copied
			// from the menu as the rapid builder does.
			result.Length = Geometry.LineLength(result.ShadowStartX, result.ShadowStartY, result.ShadowEndX, result.ShadowEndY);
			result.Angle = Geometry.Angle(1, new Point(result.ShadowStartX, result.ShadowStartY), new Point(result.ShadowEndX, result.ShadowEndY));
			result.ConnRad = Geometry.ConvertWithinRoundoff(menu.LineConnectRadius);
			result.ConnRadTo = menu.ConnectToEvent;
			result.FeedrateOverridePercentage = menu.FeedrateOverridePercent;
			result.LeadInType = menu.LeadInType;
			result.LeadInDir = menu.LeadInDir;
			result.LeadInLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadInLengthOrRadius);
			result.LeadOutLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadOutLengthOrRadius);
			result.KerfOff = menu.KerfOff;

			if (menu.AInc)
			{
				result.RotDecDegrees = HelperFunctions.GetPreviousRotationalValue(data, currEvent) + menu.RotDecDegrees;
				result.IncrementA = menu.RotDecDegrees;
			}
			else
			{
				result.RotDegrees = menu.RotDegrees;
				result.RotMinutes = menu.RotMinutes;
				result.RotSeconds = menu.RotSeconds;
				result.RotDecDegrees = menu.RotDecDegrees;
				result.IncrementA = 100000;
			}

			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			#region Lead In/Lead Out

			// Lead-in and lead-out points must be computed first, since the preceding rapid is
			// moved to LeadInStartX/Y just below.
			result = LeadInOut.CalculateLeadInOutLine(result);

			// When a lead-in is in use, the preceding rapid's shadow end is moved to the lead-in
			// start so the traverse ends where cutting begins. Its plain EndX/EndY stay as
			// entered.
			if (currEvent > 0 && createdEvent.Type == Data.Shape.Rapid && result.LeadInLengthOrRadius > 0 && !result.LeadInType.Equals("None"))
			{
				createdEvent.ShadowEndX = result.LeadInStartX;
				createdEvent.ShadowEndY = result.LeadInStartY;
			}

			#endregion

			#region Connecting Radius

			// If the previous positioning event asked for a connecting radius, the fillet is
			// applied between it and this line. At the first event (currEvent 0) this is skipped.
			if (currEvent != 0 && createdEvent.ConnRad != 0)
			{
				ConnectRadius.ApplyConnectingRadiusFromLine(result, createdEvent);
			}

			// This event's own radius is applied only when it is non-zero, the target event number
			// resolves to a UID (not -1), and the two shapes touch: the target's start equals this
			// line's end, or the target's end equals this line's start.
			if (result.ConnRad != 0 && HelperFunctions.GetUIDFromEventNumber(data, result.ConnRadTo) != -1 &&
				(Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowStartX, data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowStartY), new Point(result.ShadowEndX, result.ShadowEndY)) ||
				Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowEndX, data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowEndY), new Point(result.ShadowStartX, result.ShadowStartY))))
			{
				int connEventIndex = HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo);

				if (data[connEventIndex].Type == Data.Shape.Line)
				{
					// The target is passed as the first argument and this line as the second. The
					// target's type chooses the line or arc variant, and any other shape type gets
					// no fillet but still has its lead-in/out recomputed.
					ConnectRadius.ApplyConnectingRadiusFromLine(data[connEventIndex], result);
				}
				else if (data[connEventIndex].Type == Data.Shape.Arc)
				{
					ConnectRadius.ApplyConnectingRadiusFromArc(data[connEventIndex], result);
				}

				// Trimming by the fillet changes the target's end points, so its lead-in/out is
				// recomputed and written back into the list. This line's lead-out is then redone
				// for the radius.
				data[connEventIndex] = LeadInOut.CalculateLeadInOut(data[connEventIndex]);

				result = LeadInOut.CalculateLeadOutConnRad(result);

				// A rapid directly before the target is realigned to the target's new start.
				if (connEventIndex > 0 && data[connEventIndex - 1].Type == Data.Shape.Rapid)
				{
					HelperFunctions.AdjustRapid(data, connEventIndex - 1, connEventIndex);
				}
			}

			#endregion

			return result;
		}

		// This assumes that a rapid event was the last in the preceding list.
		public static Data AddArcData(List<Data> data, int currEvent, ArcMenuViewModel passedMenu = null)
		{
			// Arc builder; it reads the last positioning event first for the same write-back
			// reasons as the line builder.
			Data createdEvent = HelperFunctions.GetLastPositionEvent(data, currEvent);

			Data result = new Data();
			ArcMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetArcMenu();
			}
			else
			{
				menu = passedMenu;
			}

			Point currPoint = HelperFunctions.SetCurr(data, currEvent);
			result.StartX = result.ShadowStartX = currPoint.X;
			result.StartY = result.ShadowStartY = currPoint.Y;
			result.Type = Data.Shape.Arc;

			// The comment and ArcType take the direction and the menu's cycle as they are, so the
			// comment text varies with ArcDir.
			result.PostComment = "--- Arc " + menu.ArcDir + " ---";
			result.ArcType = menu.MenuCycle;

			if (menu.EndXInc)
			{
				result.EndX = result.ShadowEndX = result.ShadowStartX + Geometry.ConvertWithinRoundoff(menu.ArcEndX);
				result.IncrementX = Geometry.ConvertWithinRoundoff(menu.ArcEndX);
			}
			else
			{
				result.EndX = result.ShadowEndX = Geometry.ConvertWithinRoundoff(menu.ArcEndX);
				result.IncrementX = 100000;
			}

			if (menu.EndYInc)
			{
				result.EndY = result.ShadowEndY = result.ShadowStartY + Geometry.ConvertWithinRoundoff(menu.ArcEndY);
				result.IncrementY = Geometry.ConvertWithinRoundoff(menu.ArcEndY);
			}
			else
			{
				result.EndY = result.ShadowEndY = Geometry.ConvertWithinRoundoff(menu.ArcEndY);
				result.IncrementY = 100000;
			}

			// Centre and mid point offsets are measured from the arc's start point, not from its
			// end. Each axis has its own increment flag and its own stored increment, with the
			// same 100000 value in the absolute case.
			if (menu.CentXInc)
			{
				result.ArcCentX = result.ShadowStartX + Geometry.ConvertWithinRoundoff(menu.ArcCentX);
				result.IncrementCentX = Geometry.ConvertWithinRoundoff(menu.ArcCentX);
			}
			else
			{
				result.ArcCentX = Geometry.ConvertWithinRoundoff(menu.ArcCentX);
				result.IncrementCentX = 100000;
			}

			if (menu.CentYInc)
			{
				result.ArcCentY = result.ShadowStartY + Geometry.ConvertWithinRoundoff(menu.ArcCentY);
				result.IncrementCentY = Geometry.ConvertWithinRoundoff(menu.ArcCentY);
			}
			else
			{
				result.ArcCentY = Geometry.ConvertWithinRoundoff(menu.ArcCentY);
				result.IncrementCentY = 100000;
			}

			if (menu.MidXInc)
			{
				result.ArcMidX = result.ShadowStartX + Geometry.ConvertWithinRoundoff(menu.ArcMidX);
				result.IncrementMidX = Geometry.ConvertWithinRoundoff(menu.ArcMidX);
			}
			else
			{
				result.ArcMidX = Geometry.ConvertWithinRoundoff(menu.ArcMidX);
				result.IncrementMidX = 100000;
			}

			if (menu.MidYInc)
			{
				result.ArcMidY = result.ShadowStartY + Geometry.ConvertWithinRoundoff(menu.ArcMidY);
				result.IncrementMidY = Geometry.ConvertWithinRoundoff(menu.ArcMidY);
			}
			else
			{
				result.ArcMidY = Geometry.ConvertWithinRoundoff(menu.ArcMidY);
				result.IncrementMidY = 100000;
			}

			result.ArcAngle = Geometry.ConvertWithinRoundoff(menu.ArcAngle);
			result.ArcRad = Geometry.ConvertWithinRoundoff(menu.ArcRad);
			result.ArcDir = menu.ArcDir;
			result.ConnRad = Geometry.ConvertWithinRoundoff(menu.ArcConnRad);
			result.ConnRadTo = menu.ConnectToEvent;
			result.ArcAngleLess = menu.ArcAngleLess;
			result.FeedrateOverridePercentage = menu.FeedrateOverridePercent;
			result.LeadInType = menu.LeadInType;
			result.LeadInDir = menu.LeadInDir;
			result.LeadInLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadInLengthOrRadius);
			result.LeadOutLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadOutLengthOrRadius);
			result.KerfOff = menu.KerfOff;

			result.GroupNumber = menu.GroupNumber;

			// The Bezier points come ready from the menu; the arc builder does not compute them
			// here.
			result.EventBezierPoints = menu.ArcBezierPoints;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			#region Lead In/Lead Out

			// The arc lead-in/out is computed before the preceding rapid is pointed at
			// LeadInStartX/Y.
			result = LeadInOut.CalculateLeadInOutArc(result);

			if (currEvent > 0 && createdEvent.Type == Data.Shape.Rapid && result.LeadInLengthOrRadius > 0 && !result.LeadInType.Equals("None"))
			{
				createdEvent.ShadowEndX = result.LeadInStartX;
				createdEvent.ShadowEndY = result.LeadInStartY;
			}

			#endregion

			#region Connecting Radius

			// Unlike the line builder, this check does not test currEvent, so the previous event's
			// radius is applied whenever its ConnRad is non-zero.
			if (createdEvent.ConnRad != 0)
			{
				ConnectRadius.ApplyConnectingRadiusFromArc(result, createdEvent);
			}

			// Same joining rule as for lines: the radius must be non-zero, the target must exist,
			// and the two ends must meet. The target's lead-in/out and the rapid before it are
			// then updated in the list.
			if (result.ConnRad != 0 && HelperFunctions.GetUIDFromEventNumber(data, result.ConnRadTo) != -1 &&
				(Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowStartX, data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowStartY), new Point(result.ShadowEndX, result.ShadowEndY)) ||
				Geometry.PointsEqual(new Point(data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowEndX, data[HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo)].ShadowEndY), new Point(result.ShadowStartX, result.ShadowStartY))))
			{
				int connEventIndex = HelperFunctions.GetIndexFromEventNumber(data, result.ConnRadTo);

				if (data[connEventIndex].Type == Data.Shape.Line)
				{
					ConnectRadius.ApplyConnectingRadiusFromLine(data[connEventIndex], result);
				}
				else if (data[connEventIndex].Type == Data.Shape.Arc)
				{
					ConnectRadius.ApplyConnectingRadiusFromArc(data[connEventIndex], result);
				}

				data[connEventIndex] = LeadInOut.CalculateLeadInOut(data[connEventIndex]);

				result = LeadInOut.CalculateLeadOutConnRad(result);

				if (connEventIndex > 0 && data[connEventIndex - 1].Type == Data.Shape.Rapid)
				{
					HelperFunctions.AdjustRapid(data, connEventIndex - 1, connEventIndex);
				}
			}

			#endregion

			return result;
		}

		// Assumes that an event preceded it.
		public static Data AddCircData(List<Data> data, int currEvent, CircFrameViewModel passedMenu = null)
		{
			// Circular frame builder; the previous positioning event is needed only to move a
			// preceding rapid.
			Data createdEvent = HelperFunctions.GetLastPositionEvent(data, currEvent);

			Data result = new Data();
			CircFrameViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetCircMenu();
			}
			else
			{
				menu = passedMenu;
			}

			result.Type = Data.Shape.Circ;
			result.PostComment = "--- " + menu.FrameTypeScreen + " Frame ---";
			result.FrameType = menu.FrameType;

			// Only the frame centre is relative to the current point; the start point below is
			// always taken as absolute.
			Point currPoint = HelperFunctions.SetCurr(data, currEvent);

			if (menu.XInc)
			{
				result.CircFrameCentX = currPoint.X + Geometry.ConvertWithinRoundoff(menu.CircFrameCentPosX);
				result.IncrementCentX = Geometry.ConvertWithinRoundoff(menu.CircFrameCentPosX);
			}
			else
			{
				result.CircFrameCentX = Geometry.ConvertWithinRoundoff(menu.CircFrameCentPosX);
				result.IncrementCentX = 100000;
			}

			if (menu.YInc)
			{
				result.CircFrameCentY = currPoint.Y + Geometry.ConvertWithinRoundoff(menu.CircFrameCentPosY);
				result.IncrementCentY = Geometry.ConvertWithinRoundoff(menu.CircFrameCentPosY);
			}
			else
			{
				result.CircFrameCentY = Geometry.ConvertWithinRoundoff(menu.CircFrameCentPosY);
				result.IncrementCentY = 100000;
			}

			result.ShadowStartX = result.StartX = Geometry.ConvertWithinRoundoff(menu.CircFrameStartX);
			result.ShadowStartY = result.StartY = Geometry.ConvertWithinRoundoff(menu.CircFrameStartY);

			// The frame is closed, so its end point is set equal to its start.
			result.ShadowEndX = result.EndX = result.StartX;
			result.ShadowEndY = result.EndY = result.StartY;

			result.CircFrameDia = Geometry.ConvertWithinRoundoff(menu.CircFrameDia);

			result.CutDir = menu.CutDir;
			result.FeedrateOverridePercentage = menu.FeedrateOverridePercent;
			result.LeadInType = menu.LeadInType;
			result.LeadInDir = menu.LeadInDir;
			result.LeadInLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadInLengthOrRadius);
			result.LeadOutLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadOutLengthOrRadius);
			result.KerfOff = menu.KerfOff;
			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			// A marking frame becomes a single point at the centre. Its diameter is the kerf width
			// from the main context, it has no lead-in, and it uses centre kerf. This overrides
			// the start, lead-in and kerf values set above.
			if (result.FrameType == MainViewModel.FrameTypes.Marking)
			{
				result.ShadowEndX = result.EndX = result.ShadowStartX = result.StartX = result.CircFrameCentX;
				result.ShadowEndY = result.EndY = result.ShadowStartY = result.StartY = result.CircFrameCentY;
				result.LeadInType = "None";
				result.CircFrameDia = MainWindow.mainWindow.Context.KerfWidth;
				result.KerfOff = "Center";
			}

			// Bezier points for a full 360-degree sweep, with radius half the diameter, are
			// computed after the marking override, so a marking frame is drawn at kerf size.
			result.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(result.CircFrameCentX, result.CircFrameCentY), new Point(result.StartX, result.StartY), new Point(result.EndX, result.EndY), result.CircFrameDia / 2, 360, false);

			#region Lead In/Lead Out

			result = LeadInOut.CalculateLeadInOutCirc(result);

			// With a lead-in, a preceding rapid ends at the lead-in start. Without one it ends at
			// the frame start. This is skipped when currEvent is 0.
			if (currEvent > 0)
			{
				if (createdEvent.Type == Data.Shape.Rapid && result.LeadInLengthOrRadius > 0 && !result.LeadInType.Equals("None"))
				{
					createdEvent.ShadowEndX = result.LeadInStartX;
					createdEvent.ShadowEndY = result.LeadInStartY;
				}
				else if (createdEvent.Type == Data.Shape.Rapid)
				{
					createdEvent.ShadowEndX = result.StartX;
					createdEvent.ShadowEndY = result.StartY;
				}
			}

			#endregion

			return result;
		}

		// Prerequisite: Event should have been preceded by an event, rapid or otherwise.
		public static Data AddRectData(List<Data> data, int currEvent, RecFrameViewModel passedMenu = null)
		{
			// Rectangular frame builder; it follows the same pattern as the circular one, with a
			// position that may be relative to the current point.
			Data createdEvent = HelperFunctions.GetLastPositionEvent(data, currEvent);

			Data result = new Data();
			RecFrameViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetRecMenu();
			}
			else
			{
				menu = passedMenu;
			}

			Point currPoint = HelperFunctions.SetCurr(data, currEvent);

			result.Type = Data.Shape.Rect;
			result.PostComment = "--- " + menu.FrameTypeScreen + " Frame ---";
			result.FrameType = menu.FrameType;
			// The position type is stored with the frame; this builder uses RectFramePosX/Y only
			// as the stored centre and never reads the type itself.
			result.RectFramePosType = menu.RecFramePosType;

			if (menu.XInc)
			{
				result.RectFrameCentX = currPoint.X + Geometry.ConvertWithinRoundoff(menu.RecFramePosX);
				result.IncrementCentX = Geometry.ConvertWithinRoundoff(menu.RecFramePosX);
			}
			else
			{
				result.RectFrameCentX = Geometry.ConvertWithinRoundoff(menu.RecFramePosX);
				result.IncrementCentX = 100000;
			}

			if (menu.YInc)
			{
				result.RectFrameCentY = currPoint.Y + Geometry.ConvertWithinRoundoff(menu.RecFramePosY);
				result.IncrementCentY = Geometry.ConvertWithinRoundoff(menu.RecFramePosY);
			}
			else
			{
				result.RectFrameCentY = Geometry.ConvertWithinRoundoff(menu.RecFramePosY);
				result.IncrementCentY = 100000;
			}

			// Start comes from the menu as an absolute point, and the end equals the start.
			result.StartX = result.ShadowStartX = Geometry.ConvertWithinRoundoff(menu.RecFrameStartX);
			result.ShadowEndX = result.EndX = result.StartX;
			result.StartY = result.ShadowStartY = Geometry.ConvertWithinRoundoff(menu.RecFrameStartY);
			result.ShadowEndY = result.EndY = result.StartY;

			result.RectFrameLength = Geometry.ConvertWithinRoundoff(menu.RecFrameLength);
			result.RectFrameWidth = Geometry.ConvertWithinRoundoff(menu.RecFrameWidth);
			result.RectFrameCornRad = Geometry.ConvertWithinRoundoff(menu.RecFrameCornRad);
			result.RecCorners = menu.RecCorners;

			result.CutDir = menu.CutDir;
			result.FeedrateOverridePercentage = menu.FeedrateOverridePercent;
			result.LeadInType = menu.LeadInType;
			result.LeadInDir = menu.LeadInDir;
			result.LeadInLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadInLengthOrRadius);
			result.LeadOutLengthOrRadius = Geometry.ConvertWithinRoundoff(menu.LeadOutLengthOrRadius);
			result.KerfOff = menu.KerfOff;
			result.GroupNumber = menu.GroupNumber;

			// Corner Bezier points and the shadow corner start, end and centre sets are copied
			// from the menu, not computed here.
			result.RecCornersBezierPoints = menu.RecCornersBezierPoints;

			result.ShadowRecCornersStart = menu.ShadowRecCornersStart;
			result.ShadowRecCornersEnd = menu.ShadowRecCornersEnd;
			result.ShadowRecCornersCent = menu.ShadowRecCornersCent;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			// For marking, the path runs from corner 0 to corner 3, so RecCorners must hold at
			// least four points. The lead-in is also cleared and centre kerf is used.
			if (result.FrameType == MainViewModel.FrameTypes.Marking)
			{
				result.ShadowStartX = result.StartX = result.RecCorners[0].X;
				result.ShadowStartY = result.StartY = result.RecCorners[0].Y;
				result.ShadowEndX = result.EndX = result.RecCorners[3].X;
				result.ShadowEndY = result.EndY = result.RecCorners[3].Y;
				result.LeadInType = "None";
				result.KerfOff = "Center";
			}

			result = LeadInOut.CalculateLeadInOutRect(result);

			// After the lead-in/out is known, the preceding rapid's shadow end is moved to the
			// lead-in start, or to the frame start when there is no lead-in.
			if (currEvent > 0)
			{
				if (createdEvent.Type == Data.Shape.Rapid && result.LeadInLengthOrRadius > 0 && !result.LeadInType.Equals("None"))
				{
					createdEvent.ShadowEndX = result.LeadInStartX;
					createdEvent.ShadowEndY = result.LeadInStartY;
				}
				else if (createdEvent.Type == Data.Shape.Rapid)
				{
					createdEvent.ShadowEndX = result.StartX;
					createdEvent.ShadowEndY = result.StartY;
				}
			}

			return result;
		}

		/// <summary>
		/// Repeat builder; the copied range and its increments come from the menu, and the copies
		/// are produced by RepeatMenuViewModel.RepeatDataSet.
		/// </summary>
		public static Data AddRepeatData(List<Data> data, int currEvent, RepeatMenuViewModel passedMenu = null)
		{
			Data result = new Data();
			RepeatMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetRepeatMenu();
			}
			else
			{
				menu = passedMenu;
			}

			result.Type = Data.Shape.Repeat;
			result.GroupNumber = menu.GroupNumber;

			result.PostComment = "--- Repeat ---";

			result.UID = UndoRedo.ValidateUID(data, menu.UID);
			result.GroupStartEvent = menu.GroupStartEvent;
			result.StartEvent = menu.StartEvent;
			result.EndEvent = menu.EndEvent;
			// Start and end event numbers are turned into UIDs against the list with all groups
			// expanded. That way the numbers count events inside groups, and the range still holds
			// if numbering changes.
			result.StartUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), menu.StartEvent);
			result.EndUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), menu.EndEvent);
			result.SkipList = menu.SkipList;

			result.IncrementX = menu.IncrementX;
			result.IncrementY = menu.IncrementY;
			result.IncrementA = menu.RotIncrement;
			result.NumCopies = menu.NumCopies;
			// RemoveOriginal is stored before RepeatDataSet runs, since that call receives the
			// finished result and may read it.
			result.RemoveOriginal = menu.RemoveOG;

			result.SubEvents = RepeatMenuViewModel.RepeatDataSet(result, data, currEvent);

			SetSubProgramStartAndEnd(result);

			return result;
		}

		/// <summary>
		/// Rotate builder; it records a centre, an angle range and a step, then has
		/// RotateMenuViewModel.RotateDataSet make the rotated copies.
		/// </summary>
		public static Data AddRotateData(List<Data> data, int currEvent, RotateMenuViewModel passedMenu = null)
		{
			Data result = new Data();
			RotateMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetRotateMenu();
			}
			else
			{
				menu = passedMenu;
			}

			result.Type = Data.Shape.Rotate;
			result.PostComment = "--- Rotate ---";
			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);
			result.GroupStartEvent = menu.GroupStartEvent;
			result.StartEvent = menu.StartEvent;
			result.EndEvent = menu.EndEvent;
			result.StartUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), menu.StartEvent);
			result.EndUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), menu.EndEvent);
			result.SkipList = menu.SkipList;

			result.NumCopies = menu.NumCopies;

			double x, y;
			Point currROTPCoordinates = HelperFunctions.SetCurr(data, currEvent);

			// The centre is relative to the current point when XInc or YInc is set. Unlike the
			// shape builders, CenterX and CenterY are used without ConvertWithinRoundoff.
			if (menu.XInc)
			{
				x = currROTPCoordinates.X + menu.CenterX;
				result.IncrementCentX = menu.CenterX;
			}
			else
			{
				x = menu.CenterX;
				result.IncrementCentX = 100000;
			}

			if (menu.YInc)
			{
				y = currROTPCoordinates.Y + menu.CenterY;
				result.IncrementCentY = menu.CenterY;
			}
			else
			{
				y = menu.CenterY;
				result.IncrementCentY = 100000;
			}

			result.RotateCenter = new Point(x, y);

			result.StartAng = menu.StartAngle;
			result.AngInc = menu.AngleIncrement;
			result.EndAng = menu.EndAngle;
			result.RemoveOriginal = menu.RemoveOG;

			// Every field the copy routine may need is set before the call, and start and end are
			// derived from its result afterwards.
			result.SubEvents = RotateMenuViewModel.RotateDataSet(result, data, currEvent);

			SetSubProgramStartAndEnd(result);

			return result;
		}

		/// <summary>
		/// Mirror builder; it stores offsets, an angle, the mirror line and the cut-direction
		/// choice for MirrorMenuViewModel.MirrorDataSet.
		/// </summary>
		public static Data AddMirrorData(List<Data> data, int currEvent, MirrorMenuViewModel passedMenu = null)
		{
			Data result = new Data();
			MirrorMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetMirrorMenu();
			}
			else
			{
				menu = passedMenu;
			}

			result.Type = Data.Shape.Mirror;
			result.PostComment = "--- Mirror ---";
			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);
			result.GroupStartEvent = menu.GroupStartEvent;
			result.StartEvent = menu.StartEvent;
			result.EndEvent = menu.EndEvent;
			result.StartUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), menu.StartEvent);
			result.EndUID = HelperFunctions.GetUIDFromEventNumber(HelperFunctions.ExpandAllGroups(data), menu.EndEvent);

			result.XOffset = menu.XOffset;
			result.YOffset = menu.YOffset;
			result.MirrorAngle = menu.Angle;
			result.MirrorLine = menu.MirrorLine;
			result.SameCutDir = menu.SameCutDir;
			result.RemoveOriginal = menu.RemoveOG;

			result.SubEvents = MirrorMenuViewModel.MirrorDataSet(result, data, currEvent);

			SetSubProgramStartAndEnd(result);

			return result;
		}

		// A nest holds copies of the chosen groups placed on the sheet. It is null when no copy is
		// chosen or the copies do not all fit.
		public static Data AddNestData(List<Data> data, int currEvent, NestingMenuViewModel passedMenu = null)
		{
			// Nest builder; it can return null, so callers must check the result before inserting
			// it.
			Data result = new Data();
			NestingMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetNestMenu();
			}
			else
			{
				menu = passedMenu;
			}

			result.Type = Data.Shape.Nest;
			result.PostComment = "--- Nest ---";
			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			// Only groups with at least one copy are kept. Start events and copy counts are added
			// together, so the two lists stay parallel by index.
			for (int i = 0; i < menu.Groups.Count; i++)
			{
				if (menu.Groups[i].NumCopies > 0)
				{
					result.GroupEventStartList.Add(menu.Groups[i].StartEvent);
					result.NumCopiesList.Add(menu.Groups[i].NumCopies);
				}
			}

			result.SheetLength = menu.SheetLength;
			result.SheetWidth = menu.SheetWidth;
			result.NestSpacing = menu.NestSpacing;

			result.SubEvents = NestingMenuViewModel.NestDataSet(result, data, currEvent);

			// No start or end point is set when the nest fails; the whole event is dropped.
			if (result.SubEvents == null)
			{
				return null;
			}

			SetSubProgramStartAndEnd(result);

			return result;
		}

		// The Unmodifiable is slightly different in that it adds an Unmodifiable Shape.
		public static Data AddUnmodifiableData(List<Data> data, int currEvent, UnmodifiableMenuViewModel passedMenu = null)
		{
			// Import builder; it wraps shapes the menu already holds as sub-events, instead of
			// computing geometry.
			Data result = new Data();
			UnmodifiableMenuViewModel menu;

			if (passedMenu == null)
			{
				menu = MainWindow.mainWindow.GetUnmodifiableMenu();
			}
			else
			{
				menu = passedMenu;
			}

			result.Type = Data.Shape.Unmodifiable;
			result.PostComment = "--- DXF/SVG Import ---";

			// The menu's sub-events become this event's sub-events, and each one is given the
			// menu's kerf side and feedrate override.
			result.SubEvents = menu.SubEvents;
			for (int i = 0; i < result.SubEvents.Count; i++)
			{
				result.SubEvents[i].KerfOff = menu.KerfOff;
				result.SubEvents[i].FeedrateOverridePercentage = menu.FeedrateOverridePercent;
			}

			result.CutDir = menu.CutDir;

			result.KerfOff = menu.KerfOff;

			result.GroupName = menu.GroupName;

			result.FeedrateOverridePercentage = menu.FeedrateOverridePercent;

			result.GroupNumber = menu.GroupNumber;

			result.UID = UndoRedo.ValidateUID(data, menu.UID);

			// Sub-events are renumbered before the lead-in values are set and computed below.
			HelperFunctions.UpdateSubEventEventNumber(result);

			result.LeadInType = menu.LeadInType;
			// Lead lengths are taken as entered, without ConvertWithinRoundoff.
			result.LeadInLengthOrRadius = menu.LeadInLengthOrRadius;
			result.LeadInDir = menu.LeadInDir;
			result.LeadOutLengthOrRadius = menu.LeadOutLengthOrRadius;

			// The lead-in/out must exist before SetSubProgramStartAndEnd, which may read
			// LeadInStartX/Y of the first cutting sub-event.
			result = LeadInOut.CalculateLeadInOutUnmodifiable(result);

			SetSubProgramStartAndEnd(result);

			return result;
		}

		/// <summary>
		/// Sets a compound event's start to the start of its first non-rapid sub-event, and its end
		/// to the point HelperFunctions.GetEndPointFromSubEvent returns. With no sub-events,
		/// nothing is changed.
		/// </summary>
		public static void SetSubProgramStartAndEnd(Data currData)
		{
			if (currData.SubEvents.Count > 0)
			{
				int j = 0;
				// Leading rapids are skipped. For example, Rapid, Rapid, Line gives j = 2. If
				// every sub-event is a rapid, j falls back to 0, so sub-event 0 is used.
				while (currData.SubEvents[j].Type == Data.Shape.Rapid)
				{
					j++;

					if (j == currData.SubEvents.Count)
					{
						j = 0;
						break;
					}
				}

				// A sub-event with an active lead-in starts the compound event at its lead-in
				// start. Otherwise its shadow start is used. Plain and shadow start are kept
				// equal.
				if (!currData.SubEvents[j].LeadInType.Equals("None") && currData.SubEvents[j].LeadInLengthOrRadius > 0)
				{
					currData.ShadowStartX = currData.StartX = currData.SubEvents[j].LeadInStartX;
					currData.ShadowStartY = currData.StartY = currData.SubEvents[j].LeadInStartY;
				}
				else
				{
					currData.ShadowStartX = currData.StartX = currData.SubEvents[j].ShadowStartX;
					currData.ShadowStartY = currData.StartY = currData.SubEvents[j].ShadowStartY;
				}

				Point currEnd = HelperFunctions.GetEndPointFromSubEvent(currData);

				currData.ShadowEndX = currData.EndX = currEnd.X;
				currData.ShadowEndY = currData.EndY = currEnd.Y;
			}
		}
	}
}
