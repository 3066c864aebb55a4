/*
 * Builds a flat vertex-and-color buffer for drawing from a list of toolpath moves. ProcessGraph
 * clears dataBufferList, adds vertices through AddVertex for each move (rapids as two endpoints,
 * lines as endpoints or a subdivided rotated path, arcs as sampled cubic Bezier segments), then
 * packs every entry into dataBuffer. The transform helpers rotate a point by its GenericRotary
 * angle about an axis parallel to X or Y. ProcessGraph reads usingRotaryGraphics,
 * rotaryParallelToX/Y and fwdRev, so these must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Traverse
{
	public partial class MainWindow
	{
		private void ProcessGraph(List<Data> data)
		{
			// Clearing first means each call rebuilds the graph from scratch instead of appending
			// to the previous one.
			dataBufferList.Clear();

			for (int i = 0; i < data.Count; i++)
			{
				Data.Shape shape = data[i].Type;

				switch (shape)
				{
					case Data.Shape.Rapid:
						AddVertex(data[i].ShadowStart.ToPoint3D(), data[i]);
						AddVertex(data[i].ShadowEnd.ToPoint3D(), data[i]);

						break;

					case Data.Shape.Line:
						MultiAxisPoint start = data[i].ShadowStart.Clone();
						MultiAxisPoint end = data[i].ShadowEnd.Clone();

						// Without rotary graphics the raw start is added here; in rotary mode the
						// start is added only after it is rotated below.
						if (!usingRotaryGraphics)
						{
							AddVertex(start.ToPoint3D(), data[i]);
						}

						if (usingRotaryGraphics)
						{
							double translationalCoverage = 0.03;
							double angularDeltaThreashold = 3.0;
							MultiAxisPoint realEnd = new MultiAxisPoint();
							MultiAxisPoint realStart = new MultiAxisPoint();
							double linearDelta = 0;
							double angularDelta = 0;

							double linearChangeInRotaryCoverage = 0;

							// The A axis wins when both are valid; if neither is, GenericRotary
							// keeps whatever the clone carried.
							if (fwdRev.GetAxesValid()[Constants.AAxis])
							{
								start.GenericRotary = start.A;
								end.GenericRotary = end.A;
							}
							else if (fwdRev.GetAxesValid()[Constants.BAxis])
							{
								start.GenericRotary = start.B;
								end.GenericRotary = end.B;
							}

							// realStart and realEnd keep the unrotated coordinates, because start
							// and end are overwritten with rotated points.
							realStart = start.Clone();
							realEnd = end.Clone();

							if (rotaryParallelToX)
							{
								linearDelta = Math.Abs(end.X - start.X);
							}
							else if (rotaryParallelToY)
							{
								linearDelta = Math.Abs(end.Y - start.Y);
							}

							angularDelta = Math.Abs(end.GenericRotary - start.GenericRotary);

							double numIterationsToBreakUpLine = linearDelta;

							// Example: linearDelta 10 and angularDelta 90 give 90 / 11 ≈ 8.18, so
							// the loop below runs for j = 1 to 7, with fractions 1/8.18 up to
							// 7/8.18 of the way along.
							linearChangeInRotaryCoverage = angularDelta / (numIterationsToBreakUpLine + 1.0);

							start = TransformSpecializedMachineGeometryPositionToRotated3DFrameOfReference(start);

							AddVertex(start.ToPoint3D(), data[i]);

							// Moves shorter than 0.03 with less than 3 degrees of rotation skip
							// subdivision and draw straight from rotated start to rotated end.
							if ((linearDelta >= translationalCoverage) || (angularDelta >= angularDeltaThreashold))
							{
								// If the per-step coverage is below 2, the cast makes the loop run
								// zero times and only the final end point is added.
								for (int j = 1; j < (int) linearChangeInRotaryCoverage; j++)
								{
									if (rotaryParallelToX)
									{
										end.X = realStart.X + ((j / linearChangeInRotaryCoverage) * (realEnd.X - realStart.X)); //Velocity doesn't matter for graphing
									}
									else if (rotaryParallelToY)
									{
										end.Y = realStart.Y + ((j / linearChangeInRotaryCoverage) * (realEnd.Y - realStart.Y));
									}

									end.GenericRotary = realStart.GenericRotary + ((j / linearChangeInRotaryCoverage) * (realEnd.GenericRotary - realStart.GenericRotary));

									// The rotated result sets only X, Y and Z, so the lines below
									// restore the non-interpolated axes from realEnd before the
									// next step.
									end = TransformSpecializedMachineGeometryPositionToRotated3DFrameOfReference(end);

									AddVertex(end.ToPoint3D(), data[i]);

									start.X = end.X;
									start.Y = end.Y;
									start.Z = end.Z;

									if (rotaryParallelToX)
									{
										end.Y = realEnd.Y;
										end.Z = realEnd.Z;
									}
									else if (rotaryParallelToY)
									{
										end.X = realEnd.X;
										end.Z = realEnd.Z;
									}
								}

								//set it back and transform it
								end.X = realEnd.X;
								// Restores the full unrotated end so the final transform places
								// the true endpoint.
								end.Y = realEnd.Y;
								end.Z = realEnd.Z;
								end.GenericRotary = realEnd.GenericRotary;
							}

							//Always run on the last one, because it may not make it through the loop
							end = TransformSpecializedMachineGeometryPositionToRotated3DFrameOfReference(end);
						}

						// In rotary mode this is the rotated end; otherwise it is the raw cloned
						// end.
						AddVertex(end.ToPoint3D(), data[i]);

						break;

					case Data.Shape.Arc:
						AddVertex(data[i].ShadowStart.ToPoint(), data[i]);

						// Points are taken three per cubic segment, the last of each three being
						// the segment end, and the previous end serves as the segment start; any
						// leftover points are ignored.
						int numMoves = data[i].EventBezierPoints.Count / 3;

						Point arcPrevEndPt = data[i].ShadowStart.ToPoint();
						for (int j = 0; j < numMoves; j++) //Each Bezier
						{
							List<Point> bpts = data[i].EventBezierPoints.GetRange(j * 3, 3);

							// Samples start at u = 0 and step by 0.02, about 51 points per
							// segment.
							for (double u = 0.0; u <= 1.0; u += 0.02) //calculate points on the curve
							{
								Point cvtx = ParseGCode.GetPointOfCubicBezierCurve(bpts, arcPrevEndPt, u);
								AddVertex(cvtx, data[i]);
							}

							arcPrevEndPt = bpts[2];
						}

						// A 360 degree arc gets its start point appended again so the drawn circle
						// closes.
						if (Math.Abs(data[i].ArcAngle - 360.0) < 0.0001) //Do we need to add the beginning point in for full circles
						{
							AddVertex(data[i].ShadowStart.ToPoint(), data[i]);
						}

						break;
				}
			}

			// Each vertex takes seven floats, X, Y, Z, R, G, B, A; vertex i starts at index 7i, so
			// 100 vertices need 700 entries.
			Array.Resize(ref dataBuffer, dataBufferList.Count * 7);
			for (int i = 0; i < dataBufferList.Count; i++)
			{
				dataBuffer[i * 7] = dataBufferList[i].Vertex.X;
				dataBuffer[(i * 7) + 1] = dataBufferList[i].Vertex.Y;
				dataBuffer[(i * 7) + 2] = dataBufferList[i].Vertex.Z;
				dataBuffer[(i * 7) + 3] = dataBufferList[i].Color.R;
				dataBuffer[(i * 7) + 4] = dataBufferList[i].Color.G;
				dataBuffer[(i * 7) + 5] = dataBufferList[i].Color.B;
				dataBuffer[(i * 7) + 6] = dataBufferList[i].Color.A;
			}
		}

		private MultiAxisPoint TransformSpecializedMachineGeometryPositionToRotated3DFrameOfReference(MultiAxisPoint point)
		{
			// The pivot and reference angle come from a newly constructed point, not from any
			// stored work offset.
			MultiAxisPoint WCSOffset = new MultiAxisPoint();
			if (rotaryParallelToX)
			{
				return Transform4DTo3DForMachineWithRotaryCenterParallelToX(point, WCSOffset);
			}
			else if (rotaryParallelToY)
			{
				return Transform4DTo3DForMachineWithRotaryCenterParallelToY(point, WCSOffset);
			}
			else
			{
				// With neither rotary orientation set, the point passes through unrotated.
				return point;
			}
		}

		private MultiAxisPoint Transform4DTo3DForMachineWithRotaryCenterParallelToX(MultiAxisPoint point, MultiAxisPoint wcs)
		{
			double newX = 0.0;
			double newY = 0.0;
			double newZ = 0.0;

			double workOffsetY = 0;
			double workOffsetZ = 0;

			double thetaRad = 0;
			double currentTheta = 0.0;

			workOffsetY = wcs.Y;
			workOffsetZ = wcs.Z;

			//Do rotation about offsetY and offsetZ
			currentTheta = wcs.GenericRotary;
			// GenericRotary is taken in degrees, relative to the reference angle, then converted
			// to radians.
			thetaRad = point.GenericRotary - currentTheta;
			thetaRad = (thetaRad * Math.PI) / 180.0;

			double origX = point.X;
			double origY = point.Y;
			double origZ = point.Z;

			newX = origX;
			// Rotation in the YZ plane about the offset, X unchanged; with theta 90 and zero
			// offsets, Y = 1, Z = 0 becomes Y = 0, Z = 1.
			newY = workOffsetY + ((origY - workOffsetY) * Math.Cos(thetaRad)) - ((origZ - workOffsetZ) * Math.Sin(thetaRad));
			newZ = workOffsetZ + ((origZ - workOffsetZ) * Math.Cos(thetaRad)) + ((origY - workOffsetY) * Math.Sin(thetaRad));

			return new MultiAxisPoint { X = newX, Y = newY, Z = newZ };
		}

		private MultiAxisPoint Transform4DTo3DForMachineWithRotaryCenterParallelToY(MultiAxisPoint point, MultiAxisPoint wcs)
		{
			double newX = 0.0;
			double newY = 0.0;
			double newZ = 0.0;

			double workOffsetX = 0;
			double workOffsetZ = 0;

			double thetaRad = 0;
			double currentTheta = 0.0;

			workOffsetX = wcs.X;
			workOffsetZ = wcs.Z;

			//Do rotation about offsetX and offsetZ
			currentTheta = wcs.GenericRotary;
			thetaRad = point.GenericRotary - currentTheta;
			thetaRad = (thetaRad * Math.PI) / 180.0;

			double origX = point.X;
			double origY = point.Y;
			double origZ = point.Z;

			newY = origY;
			// Rotation in the XZ plane by the negated angle; with theta 90 and zero offsets, X =
			// 1, Z = 0 becomes X = 0, Z = -1.
			newX = workOffsetX + ((origX - workOffsetX) * Math.Cos(-thetaRad)) - ((origZ - workOffsetZ) * Math.Sin(-thetaRad));
			newZ = workOffsetZ + ((origZ - workOffsetZ) * Math.Cos(-thetaRad)) + ((origX - workOffsetX) * Math.Sin(-thetaRad));

			return new MultiAxisPoint { X = newX, Y = newY, Z = newZ };
		}
	}
}
