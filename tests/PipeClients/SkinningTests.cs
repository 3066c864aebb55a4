/*
 * Tests that drive a Skinning client against the control reached through Server, checking that a
 * value set through one of its sub-objects (parameter, job, plc, message_window, tool, wcs, axis,
 * dro, state) comes back through a getter or from the control itself. The constructor builds a
 * fresh Skinning for every test, since xUnit makes a new class instance per test. The "control"
 * collection stops these tests from running in parallel, because they share one server. The last
 * two tests stop that server partway through to check how requests fail and whether a restarted
 * server accepts a new client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CncSkinning;
using MivoLor;
using Xunit;
using static CncSkinning.Skinning;

namespace Tests.PipeClients
{
    [Collection("control")]
    public class SkinningTests : ControlTest
    {
        /// <summary>
        /// The connection under test; it is never shared between tests, so each test starts with a
        /// newly constructed client.
        /// </summary>
        readonly Skinning skin;

        public SkinningTests()
        {
            skin = new Skinning();
        }

        [Fact]
        public void Connect_ReachesTheRequestPipe()
        {
            Assert.True(skin.IsConstructed());
        }

        [Fact]
        public void MachineParameter_SetThenGet()
        {
            // Parameter 178 is written with 2.5 and read back by the same number; only the out
            // value of the getter is checked, not its return code.
            Assert.Equal(ReturnCode.SUCCESS, skin.parameter.SetMachineParameter(178, 2.5));
            skin.parameter.GetMachineParameterValue(178, out double value);

            Assert.Equal(2.5, value);
        }

        [Fact]
        public void VolatileSystemVariable_ReadsWhatTheControlHolds()
        {
            // A separate CNCPipe client writes variable 120 straight to the control, so the value
            // read through skin must come from the control and not from anything skin wrote.
            new CNCPipe().job.SetSystemVariable(120, 0.5);

            Assert.Equal(ReturnCode.SUCCESS, skin.job.GetUserVolatileSystemVariable(120, out float value));
            Assert.Equal(0.5f, value);
            // Variable 150 is rejected with ERROR_OUT_OF_RANGE while 120 is accepted, so the
            // accepted range ends somewhere between the two.
            Assert.Equal(ReturnCode.ERROR_OUT_OF_RANGE, skin.job.GetUserVolatileSystemVariable(150, out value));
        }

        [Fact]
        public void Plc_ForcedOutputAndInvertedInput_ShowInStatesAndWatchList()
        {
            // Entry 0 watches input 3 and entry 1 watches output 5; SetWatchList takes the list by
            // ref and fills each entry's state, and output 5 reads logical 0 before anything
            // forces it.
            var bits = new List<Plc.IOMBit> { new Plc.IOMBit { type = Plc.BitType.Input, number = 3 }, new Plc.IOMBit { type = Plc.BitType.Output, number = 5 } };
            Assert.True(skin.plc.SetWatchList(ref bits));
            Assert.Equal(Plc.IOState.IO_LOGICAL_0, bits[1].state);

            // After input 3 is inverted and output 5 is forced on, both getters must return true,
            // and reading the watch list into the same list must show logical 1 for both entries.
            skin.plc.SetInputIversionState(3, Plc.InversionState.Inverted);
            skin.plc.SetIoForceState(5, Plc.BitType.Output, Plc.ForceState.ForcedOn);

            Assert.True(skin.plc.GetInputState(3));
            Assert.True(skin.plc.GetOutputState(5));
            Assert.True(skin.plc.GetWatchList(ref bits));
            Assert.All(bits, bit => Assert.Equal(Plc.IOState.IO_LOGICAL_1, bit.state));
        }

        [Fact]
        public void MessageWindow_AddedMessagesComeBack()
        {
            // The window must hold exactly this one message afterwards, so a new client starts
            // with an empty message list.
            skin.message_window.AddMessage("Spindle at speed");

            Assert.Equal(ReturnCode.SUCCESS, skin.message_window.GetMessages(out string[] messages));
            Assert.Equal(new[] { "Spindle at speed" }, messages);
        }

        [Fact]
        public void Job_LoadAndRunCommand_AreTakenUpByTheControl()
        {
            Assert.Equal(ReturnCode.SUCCESS, skin.job.Load("part.cnc", Server.WorkingDirectory));
            skin.state.GetJobNameCurrent(out string loaded);
            Assert.Equal("part.cnc", loaded);

            // After RunCommand the control reports run_command.txt as the current job instead of
            // part.cnc, so the single line runs under that name and not as part of the loaded job.
            Assert.Equal(ReturnCode.SUCCESS, skin.job.RunCommand("G0 X1", Server.WorkingDirectory));
            skin.state.GetJobNameCurrent(out string running);
            Assert.Equal("run_command.txt", running);
        }

        [Fact]
        public void ToolInfo_SetThenReadInTheLibrary()
        {
            // Every field is set so that the whole record, compared by Assert.Equal, must survive
            // the round trip; Single also requires the library to hold only this tool.
            var tool = new Tool.Info { number = 4, bin = 2, h_number = 4, height_offset = 1.5, d_number = 4, diameter_offset = 0.25, coolant = Tool.Coolant.FLOOD, spindle_direction = Tool.SpindleDirection.CW, spindle_speed = 1200, description = "endmill" };
            Assert.Equal(ReturnCode.SUCCESS, skin.tool.SetToolInfo(4, tool));

            Assert.Equal(ReturnCode.SUCCESS, skin.tool.GetToolLibrary(out List<Tool.Info> library));
            Assert.Equal(tool, library.Single());
        }

        [Fact]
        public void Wcs_SelectNextAndSetReference()
        {
            // One SelectNextWcs from the client's starting WCS must land on WCS_2. The reference
            // is stored and read back by the same pair of indices, 1 and 2.
            skin.wcs.SelectNextWcs();
            skin.wcs.SetWorkpieceReference(1, 2, 3.5);

            skin.wcs.GetActiveWcs(out Wcs.WCS active);
            skin.wcs.GetWorkpieceReference(1, 2, out double reference);
            Assert.Equal(Wcs.WCS.WCS_2, active);
            Assert.Equal(3.5, reference);
        }

        [Fact]
        public void AxisRate_SetThenGet_PerRate()
        {
            // Only the SLOW_JOG rate of axis 2 is set. MAX still reading 0 shows that each kind of
            // rate is stored on its own and that an untouched rate stays at 0.
            skin.axis.SetRate(Axes.AXIS_2, Axis.Rate.SLOW_JOG, 40);

            skin.axis.GetRate(Axes.AXIS_2, Axis.Rate.SLOW_JOG, out double slow);
            skin.axis.GetRate(Axes.AXIS_2, Axis.Rate.MAX, out double max);
            Assert.Equal(40, slow);
            Assert.Equal(0, max);
        }

        [Fact]
        public void Dro_ShowsMachinePositions()
        {
            // Index 1 is the second axis, listed as Y. The DRO returns each axis as a name and a
            // text value with four decimals, so 2 reads "2.0000".
            Server.Position[1] = 2;

            Assert.Equal(ReturnCode.SUCCESS, skin.dro.GetDro(Dro.DroCoordinates.DRO_MACHINE, out Tuple<string, string, string>[] machine));
            Assert.Equal(new[] { "X", "Y", "Z" }, machine.Select(axis => axis.Item1));
            Assert.Equal("2.0000", machine[1].Item2);
        }

        [Fact]
        public void State_UnitsOfMeasure_FollowTheSetting()
        {
            // GetUnitsOfMeasureDefault must report the units chosen by SetMetricUnits.
            skin.state.SetMetricUnits();

            skin.state.GetUnitsOfMeasureDefault(out State.UnitsOfMeasure units);
            Assert.Equal(State.UnitsOfMeasure.METRIC_UNITS, units);
        }

        [Fact]
        public void PipeGoneAway_Requests_ReportTheFailure()
        {
            // A success before Stop shows that the failures below come from the stop, not from a
            // client that never connected.
            Assert.Equal(ReturnCode.SUCCESS, skin.parameter.GetMachineParameterValue(1, out double _));
            Server.Stop();

            // Each getter returns a non-success code once the server is gone; reversed must still
            // be false, so an out value is left at its default when a request fails.
            Assert.NotEqual(ReturnCode.SUCCESS, skin.axis.GetAxisReversal(Axes.AXIS_1, out bool reversed));
            Assert.False(reversed);
            Assert.NotEqual(ReturnCode.SUCCESS, skin.axis.GetDeadstartVelocity(Axes.AXIS_1, out double _));
            Assert.NotEqual(ReturnCode.SUCCESS, skin.tool.GetWearAdjustment(1, Tool.ToolWearAdjustmentType.TOOL_WEAR_ADJUSTMENT_X, out double _));
            // A PLC data-word write reports its own code, ERROR_PLC_SEND_SKINNING_DATA, rather
            // than just some non-success code.
            Assert.Equal(ReturnCode.ERROR_PLC_SEND_SKINNING_DATA, skin.plc.SetSkinningDataWord(1, 5));
        }

        [Fact]
        public void PipeGoingAway_FailsRequests_AndANewClientConnects()
        {
            // A first answer makes sure the control took the client up before it goes away.
            Assert.Equal(ReturnCode.SUCCESS, skin.parameter.GetMachineParameterValue(1, out double _));
            Server.Stop();
            Assert.NotEqual(ReturnCode.SUCCESS, skin.parameter.GetMachineParameterValue(1, out double _));

            // Once the server is restarted, a brand-new Skinning must construct; the old client is
            // not reused.
            Server.Start();
            Assert.True(new Skinning().IsConstructed());
        }
    }
}
