/*
 * Each test runs one CNCPipe client against the ControlServer that ControlTest starts, and checks
 * that a value set through one area of the client comes back through the matching get. The areas
 * covered are parameters, system variables, PLC bits, the message window, jobs, the tool library,
 * WCS, axis rates, DRO and state. The pipe is made in the constructor body, which runs after the
 * base constructor has started the server, so the server's pipes exist before the client connects.
 * The last three tests stop the server partway through: calls must then report a failure and raise
 * PipeDisconnected, and after Start a new client must connect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MivoLor;
using Xunit;
using static MivoLor.CNCPipe;

namespace Tests.PipeClients
{
    [Collection("control")]
    public class CncPipeTests : ControlTest
    {
        readonly CNCPipe pipe;

        public CncPipeTests()
        {
            pipe = new CNCPipe();
        }

        [Fact]
        public void Connect_ReachesRequestAndListenerPipes()
        {
            Assert.True(pipe.IsConstructed());
        }

        [Fact]
        public void MachineParameter_SetThenGet()
        {
            // Parameter 179 is never set, so it shows that an untouched parameter on a fresh
            // server reads back as zero.
            Assert.Equal(ReturnCode.SUCCESS, pipe.parameter.SetMachineParameter(178, 2.5));
            pipe.parameter.GetMachineParameterValue(178, out double value);
            pipe.parameter.GetMachineParameterValue(179, out double never);

            Assert.Equal(2.5, value);
            Assert.Equal(0, never);
        }

        [Fact]
        public void SystemVariables_NumberAndString_SetThenGet()
        {
            // The number is read back through GetUserSystemVariable and the text through the
            // string overload of GetSystemVariable. A round trip therefore also checks that 29001
            // counts as a user variable and 301 as a string variable.
            pipe.job.SetSystemVariable(29001, 1.25);
            pipe.job.SetSystemVariable(301, "probe");

            Assert.Equal(ReturnCode.SUCCESS, pipe.job.GetUserSystemVariable(29001, out double number));
            Assert.Equal(ReturnCode.SUCCESS, pipe.job.GetSystemVariable(301, out string text));
            Assert.Equal(1.25, number);
            Assert.Equal("probe", text);
        }

        [Fact]
        public void SystemVariables_OutsideTheClientsRanges_AreRefused()
        {
            // The assertions expect each call to be refused when its number falls outside the
            // range that call serves. 350 lies in the 300 to 400 string block, so a number set is
            // refused; 299 lies just below that block, so a string set is refused. 32000 is
            // refused for a number get, and 160 for a user get.
            Assert.Equal(ReturnCode.ERROR_OUT_OF_RANGE, pipe.job.SetSystemVariable(350, 1.0));
            Assert.Equal(ReturnCode.ERROR_OUT_OF_RANGE, pipe.job.GetSystemVariable(32000, out double _));
            Assert.Equal(ReturnCode.ERROR_OUT_OF_RANGE, pipe.job.SetSystemVariable(299, "text"));
            Assert.Equal(ReturnCode.ERROR_OUT_OF_RANGE, pipe.job.GetUserSystemVariable(160, out double _));
        }

        [Fact]
        public void Plc_ForcedOutputAndInvertedInput_ShowInStatesAndWatchList()
        {
            // SetWatchList fills in the state of each listed bit. Output 5, not yet forced, must
            // read logical 0.
            var bits = new List<Plc.IOMBit> { new Plc.IOMBit { type = Plc.BitType.Input, number = 3 }, new Plc.IOMBit { type = Plc.BitType.Output, number = 5 } };
            Assert.True(pipe.plc.SetWatchList(ref bits));
            Assert.Equal(Plc.IOState.IO_LOGICAL_0, bits[1].state);

            // Input 3 is left off by the server, so once inverted it reads on. Forcing output 5 on
            // must not change output 4, its neighbour.
            pipe.plc.SetInputInversionState(3, Plc.InversionState.Inverted);
            pipe.plc.SetIoForceState(5, Plc.BitType.Output, Plc.ForceState.ForcedOn);

            Assert.True(pipe.plc.GetInputState(3));
            Assert.True(pipe.plc.GetOutputState(5));
            Assert.False(pipe.plc.GetOutputState(4));
            // GetWatchList refreshes the states held in the list, so both bits now read logical 1.
            Assert.True(pipe.plc.GetWatchList(ref bits));
            Assert.All(bits, bit => Assert.Equal(Plc.IOState.IO_LOGICAL_1, bit.state));
        }

        [Fact]
        public void MessageWindow_AddedMessagesComeBack()
        {
            pipe.message_window.AddMessage("Spindle at speed");
            pipe.message_window.AddMessage("Cycle done");

            // The messages come back in the order they were added.
            Assert.Equal(ReturnCode.SUCCESS, pipe.message_window.GetMessages(out string[] messages));
            Assert.Equal(new[] { "Spindle at speed", "Cycle done" }, messages);
        }

        [Fact]
        public void Job_LoadAndRunCommand_InTheControlsWorkingDirectory()
        {
            // A bare file name is resolved against the server's working directory, as the full
            // current job path shows.
            Assert.Equal(ReturnCode.SUCCESS, pipe.job.Load("part.cnc"));
            pipe.state.GetFullPathJobNameCurrent(out string loaded);
            Assert.Equal(Path.Combine(Server.WorkingDirectory, "part.cnc"), loaded);

            // RunCommand writes the command into run_command.txt in that directory and makes it
            // the current job. Trim drops any line end written after the command.
            Assert.Equal(ReturnCode.SUCCESS, pipe.job.RunCommand("G0 X1"));
            pipe.state.GetJobNameCurrent(out string running);
            Assert.Equal("run_command.txt", running);
            Assert.Equal("G0 X1", File.ReadAllText(Path.Combine(Server.WorkingDirectory, "run_command.txt")).Trim());
        }

        [Fact]
        public void ToolLibrary_SetThenGet_WithAChangedOffset()
        {
            var tool = new Tool.Info { number = 4, bin = 2, h_number = 4, height_offset = 1.5, d_number = 4, diameter_offset = 0.25, coolant = Tool.Coolant.FLOOD, spindle_direction = Tool.SpindleDirection.CW, spindle_speed = 1200, description = "endmill" };
            // After the height offset changes, the library's only entry must equal the tool with
            // just that field updated, so the change touches no other field.
            Assert.Equal(ReturnCode.SUCCESS, pipe.tool.SetToolLibrary(new List<Tool.Info> { tool }));
            pipe.tool.SetToolHeightOffsetAmount(4, 1.75);

            Assert.Equal(ReturnCode.SUCCESS, pipe.tool.GetToolLibrary(out List<Tool.Info> library));
            tool.height_offset = 1.75;
            Assert.Equal(tool, library.Single());
            Assert.Equal("endmill", pipe.tool.GetToolInfo(4).description);
        }

        [Fact]
        public void Wcs_SelectNextAndSetLocation()
        {
            // On a fresh server, SelectNextWcs makes WCS_2 active. SetWorkpieceLocation writes
            // axis 3 of the active WCS, which is why it reads back through WCS 2, axis 3.
            pipe.wcs.SelectNextWcs();
            pipe.wcs.SetWorkpieceLocation(3, -1.5);

            pipe.wcs.GetActiveWcs(out Wcs.WCS active);
            pipe.wcs.GetWorkpieceOrigin(2, 3, out double origin);
            Assert.Equal(Wcs.WCS.WCS_2, active);
            Assert.Equal(-1.5, origin);
        }

        [Fact]
        public void AxisRate_SetThenGet_PerRate()
        {
            // Rates are kept per axis and per rate kind: setting the slow jog rate leaves MAX at
            // 0.
            pipe.axis.SetRate(Axes.AXIS_2, Axis.Rate.SLOW_JOG, 40);

            pipe.axis.GetRate(Axes.AXIS_2, Axis.Rate.SLOW_JOG, out double slow);
            pipe.axis.GetRate(Axes.AXIS_2, Axis.Rate.MAX, out double max);
            Assert.Equal(40, slow);
            Assert.Equal(0, max);
        }

        [Fact]
        public void Dro_ShowsMachineAndLocalPositions()
        {
            // With machine X at 5 and the active WCS's X origin set to 2, local X is 5 - 2 = 3.
            // The machine DRO entry is the label, the value to four decimals with a decimal point
            // (ControlTest uses the invariant culture), and "0".
            Server.Position[0] = 5;
            pipe.wcs.SetWorkpieceLocation(1, 2);

            Assert.Equal(ReturnCode.SUCCESS, pipe.dro.GetDro(Dro.DroCoordinates.DRO_MACHINE, out Tuple<string, string, string>[] machine));
            pipe.dro.GetDro(Dro.DroCoordinates.DRO_LOCAL, out double[] local);
            Assert.Equal(Tuple.Create("X", "5.0000", "0"), machine[0]);
            Assert.Equal(new[] { 3.0, 0, 0 }, local);
        }

        [Fact]
        public void State_UnitsOfMeasure_FollowTheSetting()
        {
            // Inches are the default on a fresh server.
            pipe.state.GetUnitsOfMeasureDefault(out State.UnitsOfMeasure before);
            pipe.state.SetMetricUnits();
            pipe.state.GetUnitsOfMeasureDefault(out State.UnitsOfMeasure after);

            Assert.Equal(State.UnitsOfMeasure.INCH_UNITS, before);
            Assert.Equal(State.UnitsOfMeasure.METRIC_UNITS, after);
        }

        [Fact]
        public void State_MachineHomeAtPowerUp_SetThenGet()
        {
            pipe.state.SetMachineHomeAtPowerUp(State.HomingType.HOMESWITCH);
            pipe.state.GetMachineHomeAtPowerUp(out State.HomingType homingType);

            Assert.Equal(State.HomingType.HOMESWITCH, homingType);
        }

        [Fact]
        public void PushedMessage_ReachesMessageReceived()
        {
            // The handler runs on the listening thread, so the list is locked both there and where
            // this test reads it.
            var received = new List<InboundComm.CommPacket>();
            pipe.MessageReceived += (sender, e) => { lock (received) received.Add(e.Data); };
            pipe.StartListening();

            // The push is repeated every 50 ms until a packet arrives, for up to 5 seconds. A push
            // sent before the listener is ready therefore doesn't fail the test.
            Assert.True(SpinWait.SpinUntil(() => { Server.Push(3, "Feed hold"); Thread.Sleep(50); lock (received) return received.Count > 0; }, 5000));
            Assert.Equal(InboundComm.CommunicationTypes.MESSAGE_WINDOW_MESSAGE, received[0].CommunicationType);
            Assert.Equal("Feed hold", received[0].Message);
        }

        [Fact]
        public void PipeGoneAway_AxisReversal_ReportsTheFailure()
        {
            // With the server gone, the call must return something other than SUCCESS and leave
            // its out value false.
            Server.Stop();

            Assert.NotEqual(ReturnCode.SUCCESS, pipe.axis.GetAxisReversal(Axes.AXIS_1, out bool reversed));
            Assert.False(reversed);
        }

        [Fact]
        public void PipeGoneAway_UsbWatchList_ReportsTheFailure()
        {
            // Sixteen USB input bits are listed. With the server stopped, both the get and the set
            // must return false.
            var bits = Enumerable.Range(1, 16).Select(n => new Plc.IOMBit { type = Plc.BitType.UsbInput, number = n }).ToList();
            Server.Stop();

            Assert.False(pipe.plc.GetUsbWatchList(ref bits));
            Assert.False(pipe.plc.SetUsbWatchList(ref bits));
        }

        [Fact]
        public void PipeGoingAway_IsReported_AndANewClientConnects()
        {
            bool disconnected = false;
            pipe.PipeDisconnected += (sender, e) => disconnected = true;

            // The failed call is what raises PipeDisconnected. After Start, a new client must
            // connect again.
            Server.Stop();
            Assert.NotEqual(ReturnCode.SUCCESS, pipe.parameter.GetMachineParameterValue(1, out double _));
            Assert.True(disconnected);

            Server.Start();
            Assert.True(new CNCPipe().IsConstructed());
        }
    }
}
