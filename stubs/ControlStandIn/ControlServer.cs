// Stand-in for the control software's named-pipe server, the host program that 001's MivoLor.CNCPipe (binary
// packets, request pipe and OUT_ listener pipe) and 004's CncSkinning.Skinning (one text line a request) talk to.
// Written from the two clients' code alone. It keeps what clients set in memory and gives it back on the matching
// get; it answers every licence query with the lowest, unlicensed level. Run it with `mono ControlStandIn.exe`,
// or Start/Stop a ControlServer in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ControlStandIn
{
    public class ControlServer
    {
        public const string PipeName = "CNC12_SKINNING_1";
        const int InvalidArgument = 1, InvalidRequest = 5, OutOfRange = 14, LicenceFailure = 20, Success = 30;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Dictionary<int, string> CodeNames = new Dictionary<int, string> { { InvalidArgument, "ERROR_INVALID_ARGUMENT" }, { InvalidRequest, "ERROR_INVALID_REQUEST" }, { OutOfRange, "ERROR_OUT_OF_RANGE" }, { LicenceFailure, "ERROR_LICENSE_GENERAL_FAILURE" } };

        // 001's request classes and, per class, its request names in the order of the client's enums: the position is
        // the code on the wire.
        static readonly string[] Classes = "Axis Csr Dro Job MessageWindow Parameter Plc Screen State Sys Tool Wcs Outbound".Split(' ');
        static readonly string[][] Requests = new[]
        {
            "GetAccelTime SetAccelTime GetDeadstartVelocity SetDeadstartVelocity GetDeltaVMax SetDeltaVMax GetRate GetLabel GetLashComp GetScrewPitch SetLabel SetLashComp SetRate SetScrewPitch GetLimit SetLimit GetHomeLimit SetHomeLimit GetAxisReversal SetAxisReversal GetCountsPerTurn SetCountsPerTurn GetTravelLimit SetTravelLimit GetScalesInput SetScalesInput GetScalesEnable SetScalesEnable GetScalesCounts SetScalesCounts GetScalesVelocity SetScalesVelocity GetScalesDeadband SetScalesDeadband GetPower",
            "GetAngle1 GetAngle2 SetAngle1 SetAngle2 DisableCSR ReenableCSR",
            "GetDro GetDro2 SetDroCoordinates",
            "CancelExecution ContinueExecution GetJobRepeatState SetJobRepeatState RefreshGraph GetPartCount GetPartNumber GetUserSystemVariable GetUserStringSystemVariable SetSystemVariable SetStringSystemVariable LoadJob GetCurrentlyRunningJob",
            "GetMessages AddMessage",
            "GetParameter SetParameter",
            "GetWatchList SetWatchList GetUsbWatchList SetUsbWatchList SetIoForceState SetInputInversionState SetInputForceState GetInputState GetOutputState GetMemoryState GetWordValue GetDoubleWordValue GetFloatWordValue GetDoubleFloatWordValue SetSkinEventState GetPcSystemVariableBit GetPlcSystemVariableBit GetSkinEventState GetVcpLedStates",
            "GetViewportInfo",
            "GetScreenSize GetMonitorSize GetScreenPosition GetAcornBoardRevision GetFullPathJobNameCurrent GetCurrentLineInfo GetActiveGCodes GetFeedHoldState GetGCodeDisplay GetJobNameCurrent IsJobRunning GetCurrentStackLevelZeroLineInfo GetMdiState GetMoveMode GetPositioningMode GetUnitsOfMeasureDefault SetImperialUnits SetMetricUnits SetDroImperialUnits SetDroMetricUnits GetUnitsOfMeasureDro GetFeedrate GetSpindleSpeed GetCurrentMachinePosition GetFeedrateOverride GetCurrentLocalPosition GetHighRangeSpindleSpeed SetHighRangeSpindleSpeed GetMachineHomeAtPowerUp GetJogState SetMachineHomeAtPowerUp SetPlasmaInterruptPoint GetUsbInputInversions SetUsbInputInversions ToggleUsbInputInversionBit GetUsbOnlineBits IsPCPoweringOff IsAPIRestricted GetConsoleType SetConsoleType Save GetEncoderPosition",
            "GetUnlockVersion GetSystemIdentifier GetMachineType ExitSoftware GetPLCExp1616NumberOfDevices GetEcat1616NumberOfDevices GetEther1616DeviceInfo IsENCEXP12Connected GetSerialNumber ImportLicense GetHighestLicenseVersion GetPluginUnlocked CreateReport GetCNC12BuildRevision",
            "GetToolNumber GetCurrentHeightOffsetNumber GetToolLibrary GetToolDescription1 GetToolDescription2 GetHeightOffsetAmount1 GetHeightOffsetAmount2 GetDiameterOffsetAmount1 GetDiameterOffsetAmount2 GetToolSpindleSpeed1 GetToolSpindleSpeed2 GetCoolant1 GetCoolant2 GetToolSpindleDirection1 GetToolSpindleDirection2 GetToolBin1 GetToolBin2 SetToolLibrary SetBinNumber SetCoolant SetToolHeightOffsetAmount SetToolDiameterOffsetAmount SetSpindleDirection SetSpindleSpeed SetToolDescription SetToolDNumber SetToolHNumber GetToolHNumber1 GetToolHNumber2 GetToolDNumber1 GetToolDNumber2 SetWearAdjustment GetWearAdjustment Save",
            "GetActiveWCS GetWorkpieceOrigin1 GetWorkpieceOrigin2 GetWorkpieceReference SelectNextWCS SelectPrevWCS SetWorkpieceReference SetWorkpieceOrigin1 SetWorkpieceOrigin2 SetWorkpieceOrigin3 SetWorkpieceLocation1 SetWorkpieceLocation2",
            "ChangeDroType ChangeJobInfoType RespondToJob",
        }.Select(s => s.Split(' ')).ToArray();

        // Fields after the request code, by 001 packet type: i int, l long, d double, b bool, B byte, c char, s 256-byte
        // string. null: a type this server does not take.
        static readonly string[] Layouts = { null, null, null, "ii", "d", "c", "id", "id", "i", "B", "", "", "i", "ii", "id", "iid", "s", "i", "il", "is", "dd", "iii", "iis", "b", "d", "i", "dbi" };

        // 004's command prefixes, and its commands named otherwise than 001's ('#': 001's variant by argument count).
        static readonly Dictionary<string, string> TextClasses = new Dictionary<string, string> { { "AXS", "Axis" }, { "CSR", "Csr" }, { "DRO", "Dro" }, { "JOB", "Job" }, { "MSGW", "MessageWindow" }, { "PRMS", "Parameter" }, { "PLC", "Plc" }, { "SVP", "Screen" }, { "STATE", "State" }, { "SYS", "Sys" }, { "GSI", "Sys" }, { "EXT", "Sys" }, { "TOOL", "Tool" }, { "WCS", "Wcs" } };
        static readonly Dictionary<string, string> TextNames = new Dictionary<string, string>
        {
            { "State.GetMachineParameterValue", "Parameter.GetParameter" }, { "Parameter.ParameterSet", "Parameter.SetParameter" },
            { "Job.GetUserVolatileSysVar", "Job.GetUserSystemVariable" }, { "State.CheckIfJobIsRunning", "State.IsJobRunning" },
            { "Dro.SetCoordinates", "Dro.SetDroCoordinates" }, { "Wcs.GetActive", "Wcs.GetActiveWCS" },
            { "Wcs.GetReference", "Wcs.GetWorkpieceReference" }, { "Wcs.SetReference", "Wcs.SetWorkpieceReference" },
            { "Wcs.SelectNext", "Wcs.SelectNextWCS" }, { "Wcs.SelectPrev", "Wcs.SelectPrevWCS" },
            { "Wcs.GetOrigin", "Wcs.GetWorkpieceOrigin#" }, { "Wcs.SetOrigin", "Wcs.SetWorkpieceOrigin#" },
            { "Plc.GetData", "Plc.GetWordValue" },
        };

        // A tool record, in the order of the tool library reply.
        static readonly string[] ToolFields = "Number Bin H HeightOffsetAmount D DiameterOffsetAmount Coolant SpindleDirection SpindleSpeed Description".Split(' ');
        static readonly string[][] ToolNames = { "OFF MIST FLOOD".Split(' '), "OFF CW CCW".Split(' ') };

        static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
        {
            { "State.CurrentLineInfo", "0_0_0" }, { "State.CurrentStackLevelZeroLineInfo", "0_0" }, { "Screen.ViewportInfo", "0_0" },
            { "Sys.ENCEXP12Connected", "false" }, { "State.UnitsOfMeasureDefault", "INCH_UNITS" }, { "State.UnitsOfMeasureDro", "INCH_UNITS" },
            { "State.UsbInputInversions", new string('0', 32) }, { "Job.StringSystemVariable", "" },
        };

        readonly Dictionary<string, string> store = new Dictionary<string, string>();
        readonly SortedDictionary<int, string[]> tools = new SortedDictionary<int, string[]>();
        readonly List<string> messages = new List<string>();
        readonly List<Stream> open = new List<Stream>(), listeners = new List<Stream>();
        string job = "";
        volatile bool running;

        /// <summary>Machine position of axes 1-8: shown on the DRO and sent with pushed events.</summary>
        public readonly double[] Position = new double[8];
        /// <summary>The control's working directory (string system variable 400), where clients queue job files.</summary>
        public string WorkingDirectory = Directory.GetCurrentDirectory();

        public static void Main()
        {
            var server = new ControlServer();
            server.Start();
            Console.WriteLine("Control stand-in serving pipes " + PipeName + " and OUT_" + PipeName + "; Enter stops it.");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            server.Stop();
        }

        public void Start()
        {
            lock (open)
                running = true;
            Listen(PipeName, Serve);
            Listen("OUT_" + PipeName, pipe => { lock (listeners) listeners.Add(pipe); });
        }

        /// <summary>Closes every pipe; connected clients see the pipe go away.</summary>
        public void Stop()
        {
            lock (open)
            {
                running = false;
                foreach (var pipe in open)
                    pipe.Dispose();
                open.Clear();
            }
            lock (listeners)
                listeners.Clear();
        }

        /// <summary>Sends a listener event (001's CommunicationTypes value, e.g. 0 DRO update, 3 message) to every
        /// connected 001 client, with the current positions.</summary>
        public void Push(int type, string message = "")
        {
            var text = Encoding.UTF8.GetBytes(message);
            var packet = new MemoryStream();
            var w = new BinaryWriter(packet);
            w.Write(type);
            w.Write((byte)0);
            foreach (var p in Position)
                w.Write(p);
            w.Write(0L);
            w.Write(0);
            w.Write(DateTime.UtcNow.Ticks);
            w.Write((ushort)text.Length);
            w.Write(text);
            lock (listeners)
                foreach (var pipe in listeners.ToArray())
                    try
                    {
                        pipe.Write(packet.ToArray(), 0, (int)packet.Length);
                        pipe.Flush();
                    }
                    catch (Exception)
                    {
                        listeners.Remove(pipe);
                    }
        }

        // Each pipe name takes any number of clients, one after another or at once.
        void Listen(string name, Action<Stream> connected)
        {
            var pipe = NewPipe(name);
            new Thread(() =>
            {
                while (pipe != null)
                {
                    try
                    {
                        pipe.WaitForConnection();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    connected(pipe);
                    pipe = NewPipe(name);
                }
            }) { IsBackground = true }.Start();
        }

        NamedPipeServerStream NewPipe(string name)
        {
            lock (open)
            {
                if (!running)
                    return null;
                var pipe = new NamedPipeServerStream(name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                open.Add(pipe);
                return pipe;
            }
        }

        // 001 starts each packet with its packet type as a small int; 004 sends text.
        void Serve(Stream pipe)
        {
            new Thread(() =>
            {
                var watch = new List<string>();
                try
                {
                    int first = pipe.ReadByte();
                    if (first >= 0 && first < 32)
                        ServeBinary(pipe, (byte)first, watch);
                    else if (first >= 0)
                        ServeText(pipe, (byte)first, watch);
                }
                catch (Exception)
                {
                }
                pipe.Dispose();
                lock (open)
                    open.Remove(pipe);
            }) { IsBackground = true }.Start();
        }

        void ServeBinary(Stream pipe, byte first, List<string> watch)
        {
            var header = new byte[8];
            header[0] = first;
            for (int from = 1; Fill(pipe, header, from); from = 0)
            {
                int type = BitConverter.ToInt32(header, 0);
                var body = new byte[BitConverter.ToInt32(header, 4)];
                if (!Fill(pipe, body, 0))
                    return;
                // A request that arrives after Stop gets no answer: the pipe closes, as the control's does.
                if (!running)
                    return;
                string text;
                int code = Binary(type, body, watch, out text);
                // The large reply (ReturnToolLibraryPacket) answers LargePacket requests; all others get 260 bytes.
                var reply = new byte[type == 11 ? 64512 : 260];
                BitConverter.GetBytes(code).CopyTo(reply, 0);
                var bytes = Encoding.UTF8.GetBytes(text);
                Array.Copy(bytes, 0, reply, 4, Math.Min(bytes.Length, reply.Length - 5));
                pipe.Write(reply, 0, reply.Length);
                pipe.Flush();
            }
        }

        static bool Fill(Stream pipe, byte[] buffer, int from)
        {
            for (int n; from < buffer.Length; from += n)
                if ((n = pipe.Read(buffer, from, buffer.Length - from)) <= 0)
                    return false;
            return true;
        }

        int Binary(int type, byte[] body, List<string> watch, out string text)
        {
            text = "";
            var r = new BinaryReader(new MemoryStream(body));
            int cls = r.ReadInt32();
            bool axis = type >= 3 && type <= 9;
            string axisNumber = axis ? r.ReadInt32().ToString(Inv) : null;
            int request = r.ReadInt32();
            if (type < 0 || type >= Layouts.Length || Layouts[type] == null || cls < 0 || cls >= Classes.Length || request < 0 || request >= Requests[cls].Length)
                return InvalidRequest;
            var args = Layouts[type].Select(f => Read(r, f)).ToList();
            if (axis)
            {
                // As 001 builds them: axis, rate, direction, then the value.
                if (type == 6)
                    args.Insert(1, "0");
                else if (type == 7)
                    args.Insert(0, "0");
                else if (type != 3)
                    args.InsertRange(0, new[] { "0", "0" });
                args.Insert(0, axisNumber);
            }
            if (type == 25)
                args = Enumerable.Range(0, int.Parse(args[0])).Select(i => { int n = r.ReadInt32(); return (char)r.ReadByte() + n.ToString(Inv); }).ToList();
            if (type == 17)
            {
                for (int i = int.Parse(args[0]); i > 0; i--)
                {
                    var tool = "iiididiiis".Select(f => Read(r, f)).ToArray();
                    lock (store)
                        for (int k = 1; k < tool.Length; k++)
                            Tool(int.Parse(tool[0]), true)[k] = Named(k, tool[k]);
                }
                return Success;
            }
            return Answer(Classes[cls], Requests[cls][request], args, watch, out text);
        }

        static string Read(BinaryReader r, char field)
        {
            switch (field)
            {
                case 'i': return r.ReadInt32().ToString(Inv);
                case 'l': return r.ReadInt64().ToString(Inv);
                case 'd': return r.ReadDouble().ToString("R", Inv);
                case 'b': return r.ReadByte() != 0 ? "true" : "false";
                case 'B': return r.ReadByte().ToString(Inv);
                case 'c': return ((char)r.ReadByte()).ToString();
                default:
                    var bytes = r.ReadBytes(256);
                    int end = Array.IndexOf(bytes, (byte)0);
                    return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
            }
        }

        void ServeText(Stream pipe, byte first, List<string> watch)
        {
            var line = new List<byte> { first };
            for (int c; (c = pipe.ReadByte()) >= 0;)
            {
                if (c != '\n')
                {
                    line.Add((byte)c);
                    continue;
                }
                if (!running)
                    return;
                string answer;
                try
                {
                    answer = Text(Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r'), watch);
                }
                catch (Exception)
                {
                    answer = CodeNames[InvalidArgument];
                }
                var reply = Encoding.UTF8.GetBytes(answer + "\n");
                line.Clear();
                pipe.Write(reply, 0, reply.Length);
                pipe.Flush();
            }
        }

        // A line is PREFIX_Name_args, then "_1"/"_0" (save) unless sent raw; the reply is "SUCCESS_value" or the error's name.
        string Text(string command, List<string> watch)
        {
            var parts = command.Split('_').ToList();
            if (parts.Count > 2 && (parts[parts.Count - 1] == "0" || parts[parts.Count - 1] == "1"))
                parts.RemoveAt(parts.Count - 1);
            string cls, alias, text = "";
            if (parts.Count < 2 || !TextClasses.TryGetValue(parts[0], out cls))
                return CodeNames[InvalidRequest];
            string name = parts[1];
            var args = parts.Skip(2).ToList();
            if (command.StartsWith("MSGW_AddMessage "))
            {
                args = string.Join("_", parts).Split(new[] { ' ' }, 4).Skip(1).ToList();
                name = "AddMessage";
            }
            else if (name == "SetWatchList")
                args = Regex.Matches(args[0], "[IOM][0-9]+").Cast<Match>().Select(m => m.Value).ToList();
            else if (cls == "Axis" && args.Count > 1)
            {
                name = (name == "SET" ? "Set" : "Get") + args[1];
                args.RemoveAt(1);
            }
            else if (name == "GET" && args.Count > 0)
            {
                name = args[0].StartsWith("Get") ? args[0] : "Get" + args[0];
                args.RemoveAt(0);
            }
            else if (Regex.IsMatch(name, "^(Get|Set)HighRangeSpindleSpeedM(ax|in)$"))
            {
                args.Insert(0, name.EndsWith("Max") ? "0" : "1");
                name = name.Substring(0, name.Length - 3);
            }
            else if (name.StartsWith("SetHomingType"))
            {
                args.Add(Array.IndexOf(new[] { "Jog", "HomeSwitch", "RefMarkHS" }, name.Substring(13)).ToString(Inv));
                name = "SetMachineHomeAtPowerUp";
            }
            else if (cls == "Dro" && Array.IndexOf(new[] { "Local", "Machine", "DistanceToGo" }, name) >= 0)
            {
                args.Insert(0, Array.IndexOf(new[] { "Local", "Machine", "DistanceToGo" }, name).ToString(Inv));
                name = "GetDro";
            }
            else if (name == "GetIoState" && args.Count > 1)
                name = "Get" + new[] { "Input", "Output", "Memory" }[int.Parse(args[1])] + "State";
            name = Regex.Replace(name, "^(System|Screen|Wcs)(?=Get|Set|Select)", "");
            if (TextNames.TryGetValue(cls + "." + name, out alias))
            {
                cls = alias.Split('.')[0];
                name = alias.Split('.')[1].Replace("#", (args.Count + (name.StartsWith("Set") ? 1 : 0)).ToString(Inv));
            }
            bool known = cls == "Axis" || Requests[Array.IndexOf(Classes, cls)].Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase) || Key(n) == Key(name) && n.StartsWith(name.Substring(0, Math.Min(3, name.Length))));
            int code = known ? Answer(cls, name, args, watch, out text) : InvalidRequest;
            if (name.EndsWith("WatchList") || name == "GetVcpLedStates")
                return text;
            if (name == "GetMessages" && text != "")
                text = "`" + text;
            return code == Success ? "SUCCESS_" + text : CodeNames[code];
        }

        // "GetToolHNumber2" and "SetToolHNumber" both name "HNumber"'s store: "H".
        static string Key(string name)
        {
            return Regex.Replace(name, "^(Get|Set|Is)(User)?(Tool)?|(Number)?[0-9]?$", "");
        }

        string Get(string key, string otherwise)
        {
            string value;
            return store.TryGetValue(key, out value) ? value : otherwise;
        }

        int Answer(string cls, string name, List<string> a, List<string> watch, out string text)
        {
            text = "";
            try
            {
                lock (store)
                    return Handle(cls, name, a, watch, ref text);
            }
            catch (Exception)
            {
                return InvalidArgument;
            }
        }

        int Handle(string cls, string name, List<string> a, List<string> watch, ref string text)
        {
            string key = cls + "." + Key(name), active = Get("Wcs.Active", "1");
            if (cls == "Wcs" && (name == "GetWorkpieceOrigin1" || name == "SetWorkpieceOrigin2" || name == "SetWorkpieceLocation1"))
                a.Insert(0, active);
            switch (cls + "." + name)
            {
                // Licences: the lowest, unlicensed level, always.
                case "Sys.GetUnlockVersion": return Success;
                case "Sys.GetHighestLicenseVersion": text = "0"; return Success;
                case "Sys.GetPluginUnlocked": text = "false"; return Success;
                case "Sys.ImportLicense": return LicenceFailure;
                case "Job.LoadJob": job = a[0]; return Success;
                case "State.GetJobNameCurrent": text = Path.GetFileName(Job()); return Success;
                case "State.GetFullPathJobNameCurrent": text = Job(); return Success;
                case "MessageWindow.AddMessage": messages.Add(a[2]); return Success;
                case "MessageWindow.GetMessages": text = string.Join("`", messages); return Success;
                case "Dro.GetDro":
                case "Dro.GetDro2":
                    text = string.Join("_", Enumerable.Range(0, 3).Select(i => Dro(int.Parse(a[0]), i, name == "GetDro")));
                    return Success;
                case "State.SetImperialUnits":
                case "State.SetMetricUnits":
                case "State.SetDroImperialUnits":
                case "State.SetDroMetricUnits":
                    store["State.UnitsOfMeasure" + (name.Contains("Dro") ? "Dro." : "Default.")] = name.Contains("Metric") ? "METRIC_UNITS" : "INCH_UNITS";
                    return Success;
                case "State.ToggleUsbInputInversionBit":
                    var bits = Get("State.UsbInputInversions.", Defaults["State.UsbInputInversions"]).ToCharArray();
                    int bit = int.Parse(a[0]) - 1;
                    if (bit < 0 || bit >= bits.Length)
                        return OutOfRange;
                    bits[bit] = bits[bit] == '0' ? '1' : '0';
                    store["State.UsbInputInversions."] = new string(bits);
                    return Success;
                // 001 and 004 send the bit to force or invert 0-based, and ask its state 1-based.
                case "Plc.SetIoForceState": store["Plc.Force." + "IOM"[int.Parse(a[1])] + (int.Parse(a[0]) + 1)] = a[2]; return Success;
                case "Plc.SetInputForceState": store["Plc.Force.I" + (int.Parse(a[0]) + 1)] = a[1]; return Success;
                case "Plc.SetInputInversionState": store["Plc.Invert.I" + (int.Parse(a[0]) + 1)] = a[1]; return Success;
                case "Plc.GetInputState":
                case "Plc.GetOutputState":
                case "Plc.GetMemoryState":
                    text = Bit(name[3] + a[0]) == '1' ? "SET" : "RESET";
                    return Success;
                case "Plc.SetWatchList":
                    watch.Clear();
                    watch.AddRange(a);
                    goto case "Plc.GetWatchList";
                case "Plc.GetWatchList": text = string.Concat(watch.Select(Bit)); return Success;
                case "Wcs.SelectNextWCS":
                case "Wcs.SelectPrevWCS":
                    store["Wcs.Active"] = ((int.Parse(active) + (name == "SelectNextWCS" ? 0 : 16)) % 18 + 1).ToString(Inv);
                    return Success;
                case "Wcs.GetActiveWCS": text = active; return Success;
                case "Wcs.SetWorkpieceLocation1":
                case "Wcs.SetWorkpieceLocation2": store[Origin(a[0], a[1])] = a[2]; return Success;
                // Setting an origin takes the machine position as the new part zero.
                case "Wcs.SetWorkpieceOrigin1":
                    for (int i = 1; i <= 8; i++)
                        store[Origin(active, i.ToString(Inv))] = Position[i - 1].ToString("R", Inv);
                    return Success;
                case "Wcs.SetWorkpieceOrigin2":
                case "Wcs.SetWorkpieceOrigin3": store[Origin(a[0], a[1])] = Position[int.Parse(a[1]) - 1].ToString("R", Inv); return Success;
                case "Tool.GetToolLibrary":
                    text = string.Concat(tools.Values.Select(t => "\\a:" + string.Join("_", t.Take(6).Concat(new[] { MCode(t[6], "MIST FLOOD OFF", 7), MCode(t[7], "CW CCW OFF", 3) }).Concat(t.Skip(8)))));
                    return Success;
            }
            bool set = name.StartsWith("Set");
            int field = Array.IndexOf(ToolFields, Key(name));
            if (cls == "Tool" && field > 0)
            {
                // Requests without a tool number are about the current tool, 0 here.
                var tool = Tool(a.Count > (set ? 1 : 0) ? int.Parse(a[0]) : 0, set);
                if (set)
                    tool[field] = Named(field, a[a.Count - 1]);
                else
                    text = tool[field];
                return Success;
            }
            if (set && a.Count > 0)
                store[key + "." + string.Join(".", a.Take(a.Count - 1))] = a[a.Count - 1];
            else if (name.StartsWith("Get") || name.StartsWith("Is"))
            {
                string otherwise;
                if (key.Equals("Axis.Label", StringComparison.OrdinalIgnoreCase))
                    otherwise = "XYZABCUV".Substring(int.Parse(a[0]), 1);
                else if (key == "Job.StringSystemVariable" && a[0] == "400")
                    otherwise = WorkingDirectory;
                else if (!Defaults.TryGetValue(key, out otherwise))
                    otherwise = "0";
                text = Get(key + "." + string.Join(".", a), otherwise);
            }
            return Success;
        }

        // The loaded job; 004 queues one by writing its path to loadjob.txt in the working directory.
        string Job()
        {
            string queued = Path.Combine(WorkingDirectory, "loadjob.txt");
            if (File.Exists(queued))
            {
                job = File.ReadAllLines(queued).FirstOrDefault() ?? "";
                File.Delete(queued);
            }
            return job == "" ? "" : Path.GetFullPath(Path.Combine(WorkingDirectory, job.Replace('\\', Path.DirectorySeparatorChar)));
        }

        char Bit(string io)
        {
            string force = Get("Plc.Force." + io, "0");
            if (force != "0")
                return force == "1" ? '1' : '0';
            return Get("Plc.Invert." + io, "0") == "1" ? '1' : '0';
        }

        static string Origin(string wcs, string axis)
        {
            return "Wcs.WorkpieceOrigin." + wcs + "." + axis;
        }

        // One DRO entry: label, value and load for 001's GetDro, the value alone for GetDro2.
        string Dro(int coordinates, int axis, bool labelled)
        {
            double value = coordinates == 2 ? 0 : Position[axis] - (coordinates == 0 ? double.Parse(Get(Origin(Get("Wcs.Active", "1"), (axis + 1).ToString(Inv)), "0"), Inv) : 0);
            if (!labelled)
                return value.ToString("R", Inv);
            return Get("Axis.Label." + axis + ".0.0", "XYZ".Substring(axis, 1)) + "_" + value.ToString("0.0000", Inv) + "_0";
        }

        string[] Tool(int number, bool create)
        {
            string[] tool;
            if (!tools.TryGetValue(number, out tool))
            {
                tool = new[] { number.ToString(Inv), "0", "0", "0", "0", "0", "OFF", "OFF", "0", "" };
                if (create)
                    tools[number] = tool;
            }
            return tool;
        }

        // 001 sends coolant and spindle direction as enum values; they are kept by name.
        static string Named(int field, string value)
        {
            int n;
            return (field == 6 || field == 7) && int.TryParse(value, out n) && n >= 0 && n < 3 ? ToolNames[field - 6][n] : value;
        }

        static string MCode(string value, string names, int first)
        {
            int i = Array.IndexOf(names.Split(' '), value);
            return i < 0 ? "0" : (first + i).ToString(Inv);
        }
    }
}
