/*
 * Wraps calls on one shared CNCPipe instance, RestartSkinning, so that a numbered log line is
 * written before each call and a result line after it. The number comes from CallNumber, which
 * increments on every read, so log entries show the order of calls. Logging goes through
 * ConsoleManager.WriteLine, whose UsingConsole and WriteToDebugFile flags decide whether text is
 * printed, saved to file or dropped. The two skin event methods are the exception and write
 * straight to Console. Out values reach the caller as the pipe set them, and the methods that
 * return ReturnCode pass the pipe's code back unchanged.
 */
using MivoLor;
using System;
using System.Collections.Generic;
using static MivoLor.CNCPipe;
using static MivoLor.CNCPipe.Plc;

namespace Traverse
{
	internal static class APIUtils
	{
		/// <summary>
		/// Reading this property has a side effect: each get increments _callNumber before
		/// returning it, so the first read gives 1 and the next gives 2. Read it once and keep the
		/// value if the same number is needed twice.
		/// </summary>
		public static int CallNumber
		{
			get
			{
				_callNumber++;
				return _callNumber;
			}
		}

		/// <summary>
		/// The list is passed by ref straight to the pipe, so whatever the pipe assigns to it is
		/// what the caller sees afterwards.
		/// </summary>
		public static void SetWatchList(ref List<IOMBit> watchList)
		{
			// If the pipe call throws, the closing log line is never written, so a numbered start
			// line with no result line after it marks the call that failed.
			ConsoleManager.WriteLine(CallNumber + " Setting Watchlist");
			RestartSkinning.plc.SetWatchList(ref watchList);
			ConsoleManager.WriteLine("Watchlist Set");
		}

		public static void GetWatchList(ref List<IOMBit> watchList)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Watchlist");
			RestartSkinning.plc.GetWatchList(ref watchList);
			ConsoleManager.WriteLine("Watchlist Got");
		}
		
		public static void GetScreenSize(out int width, out int height)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Screen Size");
			RestartSkinning.state.GetScreenSize(out width, out height);
			ConsoleManager.WriteLine($"Got Screen Size. Width: {width} Height: {height}");
		}

		public static void GetScreenPosition(out int x, out int y)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Screen Position");
			RestartSkinning.state.GetScreenPosition(out x, out y);
			ConsoleManager.WriteLine($"Got Screen Position. X: {x} Y: {y}");
		}

		public static void GetPlcSystemVariableBit(MpuToPcSysVarBit bit, out IOState state)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Plc System Variable Bit. Bit: {bit}");
			RestartSkinning.plc.GetPlcSystemVariableBit(bit, out state);
			ConsoleManager.WriteLine($"Got bit. State: {state}");
		}

		public static void GetPcSystemVariableBit(PcToMpuSysVarBit bit, out IOState state)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting PC System Variable Bit. Bit: {bit}");
			RestartSkinning.plc.GetPcSystemVariableBit(bit, out state);
			ConsoleManager.WriteLine($"Got bit. State: {state}");
		}

		public static void GetJogState(out bool jogging)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Jog State");
			RestartSkinning.state.GetJogState(out jogging);
			ConsoleManager.WriteLine("Got jog state");
		}

		public static void GetFullPathJobNameCurrent(out string jobName)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Full Path Job Name Current");
			RestartSkinning.state.GetFullPathJobNameCurrent(out jobName);
			ConsoleManager.WriteLine("Got full path job name current. Name: " + jobName);
		}

		public static void GetJobNameCurrent(out string jobName)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Job Name Current");
			RestartSkinning.state.GetJobNameCurrent(out jobName);
			ConsoleManager.WriteLine("Got full path job name current. Name: " + jobName);
		}

		public static void GetCurrentLineInfo(out int lineNum)
		{
			// stackLevel holds the call number only for this log line. It is then overwritten by
			// the pipe's second out value, and the stack level that gets logged is the third out
			// value, stck.
			var stackLevel = CallNumber;
			ConsoleManager.WriteLine(stackLevel + " Getting Current Line Info");
			RestartSkinning.state.GetCurrentLineInfo(out lineNum, out stackLevel, out var stck);
			ConsoleManager.WriteLine($"Got Current Line Info. Line Number: {lineNum} Stack Level: {stck}");
		}

		public static void GetCurrentStackLevelZeroLineInfo(out int lineNum)
		{
			// stackLevel carries the call number for the log and then receives the pipe's stack
			// level output, which this method neither logs nor returns.
			var stackLevel = CallNumber;
			ConsoleManager.WriteLine(stackLevel + " Getting Current Stack Level Zero Line Info");
			RestartSkinning.state.GetCurrentStackLevelZeroLineInfo(out lineNum, out stackLevel);
			ConsoleManager.WriteLine($"Got Current Stack Level Zero Line Info. Line Number: {lineNum}");
		}

		public static void AddMessage(string text, int backgroundColor, int fontColor)
		{
			ConsoleManager.WriteLine(CallNumber + $" Adding Message. Message: \"{text}\" Background Color: {backgroundColor} Font Color: {fontColor}");
			RestartSkinning.message_window.AddMessage(text, backgroundColor, fontColor);
			ConsoleManager.WriteLine("Message Added");
		}

		public static void RunCommand(string command, bool requireCycleStart)
		{
			ConsoleManager.WriteLine(CallNumber + $" Running Command. Command: \"{command}\" Requires Cycle Start: {requireCycleStart}");
			RestartSkinning.job.RunCommand(command, requireCycleStart);
			ConsoleManager.WriteLine("Command run");
		}

		public static void GetMachineParameterValue(int parameterNumber, out double parameterValue)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Machine Parameter. Parameter: {parameterNumber}");
			RestartSkinning.parameter.GetMachineParameterValue(parameterNumber, out parameterValue);
			ConsoleManager.WriteLine($"Got Machine Parameter. Value: {parameterValue}");
		}

		public static void GetDro(out float x, out float y, out float z)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting DRO");
			RestartSkinning.dro.GetDro(MivoLor.CNCPipe.Dro.DroCoordinates.DRO_LOCAL, out Tuple<string, string, string>[] values);
			// Only the first three entries are read, in order, as X, Y and Z. float.Parse reads
			// Item2 with the current culture, so "12.5" gives 12.5 where '.' is the decimal
			// separator. A non-numeric string throws FormatException, and fewer than three entries
			// throws IndexOutOfRangeException.
			x = float.Parse(values[0].Item2.ToString());
			y = float.Parse(values[1].Item2.ToString());
			z = float.Parse(values[2].Item2.ToString());
			ConsoleManager.WriteLine($"Got Dro. X: {x} Y: {y} Z: {z}");
		}

		public static void GetJobRepeatState(out bool repeatState)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Job Repeat State");
			RestartSkinning.job.GetJobRepeatState(out repeatState);
			ConsoleManager.WriteLine($"Got Job Repeat State. State: {repeatState}");
		}

		public static void SetJobRepeatState(bool repeatState)
		{
			ConsoleManager.WriteLine(CallNumber + $" Setting Job Repeat State. State: {repeatState}");
			RestartSkinning.job.SetJobRepeatState(repeatState);
			ConsoleManager.WriteLine("Set Job Repeat State");
		}

		public static void GetPartCount(out int partCount)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Part Count");
			RestartSkinning.job.GetPartCount(out partCount);
			ConsoleManager.WriteLine($"Got Part Count. Count: {partCount}");
		}

		public static void GetPartNumber(out int partNumber)
		{
			ConsoleManager.WriteLine(CallNumber + " Getting Part Number");
			RestartSkinning.job.GetPartNumber(out partNumber);
			ConsoleManager.WriteLine($"Got Part Number. Number: {partNumber}");
		}

		public static void SetPlasmaInterruptPoint(double interruptX, double interruptY)
		{
			ConsoleManager.WriteLine(CallNumber + $" Setting Plasma Interrupt Point. Point: {interruptX},{interruptY}");
			RestartSkinning.state.SetPlasmaInterruptPoint(interruptX, interruptY);
			ConsoleManager.WriteLine("Plasma Interrupt Point Set");
		}

		public static void GetUserSystemVariable(int variable, out double value)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting User System Variable. Variable: {variable}");
			RestartSkinning.job.GetUserSystemVariable(variable, out value);
			ConsoleManager.WriteLine($"Got User System Variable. Value: {value}");
		}

		public static void Load(string jobPath)
		{
			ConsoleManager.WriteLine(CallNumber + " Loading Job. Job: " + jobPath);
			RestartSkinning.job.Load(jobPath);
			ConsoleManager.WriteLine("Job Loaded (as far as we know)");
		}

		public static void GetRate(Axes axis, Axis.Rate rate, out double rateValue)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Rate. Axis: {axis} Rate: {rate}");
			RestartSkinning.axis.GetRate(axis, rate, out rateValue);
			ConsoleManager.WriteLine($"Got Rate. Rate Value: {rateValue}");
		}

		public static void RefreshGraph(bool refreshRTG)
		{
			ConsoleManager.WriteLine(CallNumber + " Refreshing Graph");
			RestartSkinning.job.RefreshGraph(refreshRTG);
			ConsoleManager.WriteLine("Graph Refreshed");
		}

		public static void GetWorkpieceReference(int ret, int axis, out double reference)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Workpiece Reference. Return: {ret} Axis: {axis}");
			RestartSkinning.wcs.GetWorkpieceReference(ret, axis, out reference);
			ConsoleManager.WriteLine($"Got Workpiece Reference. Reference: {reference}");
		}

		/// <summary>
		/// This method and SetSkinEventState log through Console.WriteLine directly. Their lines go
		/// to whatever writer Console currently has, whatever UsingConsole says, and they never
		/// reach the debug file.
		/// </summary>
		public static MivoLor.CNCPipe.ReturnCode GetSkinEventState(int skinEvent, out int state)
		{
			Console.WriteLine(CallNumber + $" Getting Skin Event State. Skin Event: {skinEvent}");
			ReturnCode result = RestartSkinning.plc.GetSkinEventState(skinEvent, out state);
			Console.WriteLine($"Got Skin Event State. State: {state}");
			return result;
		}

		public static MivoLor.CNCPipe.ReturnCode SetSkinEventState(int skinEvent, int state)
		{
			Console.WriteLine(CallNumber + $" Setting Skin Event State. Skin Event: {skinEvent} State: {state}");
			ReturnCode result = RestartSkinning.plc.SetSkinEventState(skinEvent, state);
			Console.WriteLine("Set Skin Event State");
			return result;
		}

		/// <summary>
		/// The pipe's ReturnCode is returned unchanged, and state is logged and handed back as the
		/// pipe set it, whatever that code is.
		/// </summary>
		public static MivoLor.CNCPipe.ReturnCode GetInputState(int number, out IOState state)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Input State. Input: {number}");
			ReturnCode result = RestartSkinning.plc.GetInputState(number, out state);
			ConsoleManager.WriteLine($"Got Input State. State: {state}");
			return result;
		}

		public static MivoLor.CNCPipe.ReturnCode GetOutputState(int number, out IOState state)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Output State. Input: {number}");
			ReturnCode result = RestartSkinning.plc.GetOutputState(number, out state);
			ConsoleManager.WriteLine($"Got Output State. State: {state}");
			return result;
		}

		public static MivoLor.CNCPipe.ReturnCode GetMemoryState(int number, out IOState state)
		{
			ConsoleManager.WriteLine(CallNumber + $" Getting Memory State. Input: {number}");
			ReturnCode result = RestartSkinning.plc.GetMemoryState(number, out state);
			ConsoleManager.WriteLine($"Got Memory State. State: {state}");
			return result;
		}

		/// <summary>
		/// The single CNCPipe, built when APIUtils is first used. Every wrapper reaches the pipe's
		/// plc, state, job, dro, axis, wcs, parameter and message_window members through it, so
		/// assigning a different instance redirects all of them.
		/// </summary>
		public static MivoLor.CNCPipe RestartSkinning = new MivoLor.CNCPipe();

		/// <summary>
		/// Backing counter for CallNumber; it starts at 0 and only that getter changes it.
		/// </summary>
		private static int _callNumber = 0;
	}
}
