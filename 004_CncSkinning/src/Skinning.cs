/*
 * Connects to another process over a named pipe and wraps its line-based text protocol in typed
 * calls, grouped into nested helper objects for axes, coordinate rotation, DRO, jobs, parameters,
 * PLC, screen, state, system, tools, work coordinate systems and the message window. Most helper
 * methods build a command string and pass it to the parent's SendAndReceive or SendAndReceiveRaw,
 * which write one line and read one reply line under a shared mutex. FromString then decodes the
 * reply, turning "SUCCESS_value" into SUCCESS plus its first underscore-separated field. The
 * helpers exist only after the constructor has connected, so IsConstructed should be checked
 * before any of them is used. Job also collects G-code lines in memory and hands files over by
 * writing their path into loadjob.txt in the current directory. Plc keeps a process-wide binary
 * packet of data words that it writes straight onto the pipe.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net;
using MivoLor;

namespace CncSkinning
{
    // The main class for the various CNC skinning programs and plugins.
    // This contains methods for the communication between the CNC12 client
    // and the skinning program.
    public class Skinning
    {
        // The ReturnCode to indicates whether a command was successful.
        public enum ReturnCode
        {
            /// <summary>
            /// The members take consecutive values from 0, so ERROR_CLIENT_LOCKED is 0 and SUCCESS
            /// is 19. A default ReturnCode is therefore ERROR_CLIENT_LOCKED, and results must be
            /// compared with SUCCESS explicitly rather than tested against zero. Only some members
            /// come from FromString. Others, such as ERROR_INVALID_PLC_BIT_TYPE or
            /// ERROR_INVALID_SKINNING_DATA_WORD_INDEX, are returned locally before anything is
            /// sent.
            /// </summary>
            ERROR_CLIENT_LOCKED = 0,
            ERROR_INVALID_ARGUMENT,
            ERROR_INVALID_AXIS,
            ERROR_INVALID_PLC_BIT_NUMBER,
            ERROR_INVALID_PLC_BIT_TYPE,
            ERROR_INVALID_REQUEST,
            ERROR_INVALID_SKINNING_DATA_WORD_INDEX,
            ERROR_JOB_IN_PROGRESS,
            ERROR_PIPE_IS_BROKEN,
            ERROR_PLC_SEND_SKINNING_DATA,
            ERROR_SAVE_CONFIGURATION,
            ERROR_SEND_COMMAND,
            ERROR_SEND_PID_SETUPS,
            ERROR_SEND_SETUPS,
            ERROR_OUT_OF_RANGE,
            ERROR_UNKNOWN,
            ERROR_VALIDATION,
            STATUS_UNKNOWN,
            ERR_DEPRECATED,
            SUCCESS
        };

        /// <summary>
        /// Axis methods send the enum's integer value, so AXIS_1 appears as 0 and AXIS_8 as 7 in
        /// commands such as "AXS_GET_0_LABEL".
        /// </summary>
        public enum Axes
        {
            AXIS_1,
            AXIS_2,
            AXIS_3,
            AXIS_4,
            AXIS_5,
            AXIS_6,
            AXIS_7,
            AXIS_8
        };

        /// <summary>
        /// These helpers are assigned only after a pipe has connected in CommonConstructor, and
        /// they stay null when every connection attempt fails. Csr, Parameter and State are
        /// structs, so these fields hold value copies. Each copy still keeps the same parent
        /// reference and sends through this object's pipe.
        /// </summary>
        public Axis axis;
        public Csr csr;
        public Dro dro;
        public Job job;
        public Parameter parameter;
        public Plc plc;
        public Screen screen;
        public State state;
        public Sys system;
        public Tool tool;
        public Wcs wcs;
        public MessageWindow message_window;

        /// <summary>
        /// When true, commands sent through SendAndReceive without an explicit save flag carry "_0"
        /// instead of "_1", which tells the other process not to save after each one.
        /// </summary>
        private bool m_burst;
        /// <summary>
        /// The single pipe shared by the text reader and writer and by Plc.SendSkinningData, which
        /// writes raw bytes to it directly.
        /// </summary>
        private NamedPipeClientStream m_system_pipe;
        private StreamReader m_reader;
        private StreamWriter m_writer;
        /// <summary>
        /// Serialises every request and reply exchange on the pipe. It is an unnamed Mutex, so it
        /// only coordinates threads inside this process. Because Mutex ownership is per thread, it
        /// must be released on the thread that acquired it.
        /// </summary>
        private Mutex m_mutex;

        // Initializes the class used by all Skinning classes to
        // communicate with the CNC12 client. An optional timeout may be
        // supplied, each unit of timeout is one second shared among the pipes tried.
        bool m_constructed = false;
        /// <summary>
        /// Each constructor marks the object constructed and then lets CommonConstructor clear that
        /// mark on every failed connection attempt and set it again on success, so IsConstructed
        /// ends up true only when a pipe connected. With the default timeout of 1, each pipe
        /// attempt waits 1000 / 5 = 200 ms, so the four pipes tried by default take up to 800 ms in
        /// total. A timeout of 3 makes that 600 ms per pipe.
        /// </summary>
        public Skinning(int timeout = 1)
		{
            m_constructed = true;
            CommonConstructor(false, timeout);
        }
        /// <summary>
        /// Parameterless form, the same as a timeout of 1 without starting at the first pipe name.
        /// </summary>
        public Skinning()
        {
            m_constructed = true;
            CommonConstructor(false, 1);
        }
        /// <summary>
        /// Passing true as useVcpPipe makes CommonConstructor start with the first pipe name in its
        /// list instead of the second. The remaining names are still tried in order if that pipe
        /// cannot be reached.
        /// </summary>
        public Skinning(bool useVcpPipe = false, int timeout = 1)
        {
            m_constructed = true;
            CommonConstructor(useVcpPipe, timeout);
        }

        /// <summary>
        /// Reports whether CommonConstructor connected. When false, the helper fields and the
        /// reader, writer and mutex are null, and any call that reaches SendAndReceive fails with a
        /// NullReferenceException.
        /// </summary>
        public bool IsConstructed()
        {
            return m_constructed;
        }
        /// <summary>
        /// Turning burst mode on only sets the field, so later commands skip saving. Turning it off
        /// first sends STATE_SAVE and then clears the field, so the save flag on that STATE_SAVE
        /// command is derived from the value burst mode had before the assignment.
        /// </summary>
        public bool BurstMode
        {
            get { return m_burst; }
            set
            {
                // STATE_SAVE goes through the normal SendAndReceive path, so it is serialised with
                // other commands and its reply is discarded.
                if (value == false)
                {
                    SendAndReceive("STATE_SAVE", out string response);
                }
                m_burst = value;
            }
        }

        /// <summary>
        /// Tries the pipe names in list order and keeps the first one that connects within its
        /// timeout, starting from index 0 when forceVcpPipe is true and from index 1 otherwise. If
        /// none connects, it returns early, leaving m_constructed false and every stream, the mutex
        /// and the helper objects unassigned. On success it wraps the pipe in a reader and writer,
        /// creates the mutex and builds one helper object per area, each holding this instance as
        /// its parent.
        /// </summary>
        void CommonConstructor(bool forceVcpPipe, int timeout)
        {
            // The VCP skinning pipe is only tried first when requested, allowing
            // non-skinning or default skinning code to work with the VCP.
            string[] pipes = new string[] { "CNC12_VIRTUAL_CONTROL_PANEL", "CNC12_SKINNING_1", "CNC12_SKINNING_2", "CNC12_SKINNING_3", "CNC12_SKINNING_4" };
            bool connected = false;
            // Example: forceVcpPipe false starts at index 1, so the attempts go to the second,
            // third, fourth and fifth names and the first is never tried.
            int pipeId = (forceVcpPipe == true ? 0 : 1);
            
            while (connected == false)
            {
                if (pipeId >= pipes.Length)
                    break;
                // A new client stream is created for each attempt. After the loop, m_system_pipe
                // holds the stream that connected, or the last one tried when none did.
                m_system_pipe = new NamedPipeClientStream(pipes[pipeId]);
                try
                {
                    // Each pipe gets an equal share of one second per unit of timeout.
                    int timeoutValue = 1000 / pipes.Length;
                    // Integer division gives 1000 / 5 = 200 ms for five names, multiplied by the
                    // caller's timeout. Connect throws when the server does not accept in time,
                    // and the catch below turns that into a move to the next name.
                    m_system_pipe.Connect(timeoutValue * timeout);
                    connected = true;
                    break;
                }
                catch (Exception)
                {
                    // Any exception, timeout or otherwise, counts as a failed attempt and advances
                    // to the next name. The loop ends when pipeId passes the last index.
                    m_constructed = false;
                    connected = false;
                    pipeId++;
                }
            }

            // Leaving here means the helper fields remain null, which IsConstructed reports as
            // false.
            if (connected == false)
                return;

            // Reader and writer share the one duplex pipe. The writer does not flush
            // automatically, so SendAndReceive flushes after each line to push the command out
            // before waiting for the reply.
            m_reader = new StreamReader(m_system_pipe);
            m_writer = new StreamWriter(m_system_pipe);
            m_mutex = new Mutex();

            // Create these after the connection so that this object is not constructed
            // unless it is actually connected.
            axis = new Axis(this);
            csr = new Csr(this);
            dro = new Dro(this);
            job = new Job(this);
            parameter = new Parameter(this);
            plc = new Plc(this);
            screen = new Screen(this);
            state = new State(this);
            system = new Sys(this);
            tool = new Tool(this);
            wcs = new Wcs(this);
            message_window = new MessageWindow(this);
            // Set last, so the object counts as constructed only once every helper exists, and
            // burst mode starts off.
            m_constructed = true;
            m_burst = false;
        }

        /// <summary>
        /// Maps a raw reply line to a ReturnCode without extracting any value. Known error words
        /// must match the whole line exactly. A null line, as StreamReader.ReadLine returns at end
        /// of stream, yields ERROR_UNKNOWN. Any line containing SUCCESS yields SUCCESS, and any
        /// other text yields STATUS_UNKNOWN.
        /// </summary>
        static ReturnCode FromString(string response)
        {
            if (response == null)
                return ReturnCode.ERROR_UNKNOWN;
            // PIPEISBROKEN is the line SendAndReceive and SendAndReceiveRaw substitute when
            // writing or reading throws, so pipe failures surface here as ERROR_PIPE_IS_BROKEN.
            if (response == "PIPEISBROKEN")
                return ReturnCode.ERROR_PIPE_IS_BROKEN;
            if (response == "ERROR_INVALID_ARGUMENT")
                return ReturnCode.ERROR_INVALID_ARGUMENT;
            if (response == "ERROR_INVALID_AXIS")
                return ReturnCode.ERROR_INVALID_AXIS;
            if (response == "ERROR_JOB_IN_PROGRESS")
                return ReturnCode.ERROR_JOB_IN_PROGRESS;
            if (response == "ERROR_SEND_COMMAND")
                return ReturnCode.ERROR_SEND_COMMAND;
            if (response == "ERROR_SEND_PID_SETUPS")
                return ReturnCode.ERROR_SEND_PID_SETUPS;
            if (response == "ERROR_SEND_SETUPS")
                return ReturnCode.ERROR_SEND_SETUPS;
            if (response == "ERROR_OUT_OF_RANGE")
                return ReturnCode.ERROR_OUT_OF_RANGE;
            if (response == "ERROR_VALIDATION")
                return ReturnCode.ERROR_VALIDATION;
            // This is a substring test, so a reply with text after SUCCESS, such as
            // "SUCCESS_12.5", still counts as success.
            if (response.IndexOf("SUCCESS") != -1)
                return ReturnCode.SUCCESS;
            return ReturnCode.STATUS_UNKNOWN;
        }
        /// <summary>
        /// Same mapping as the single-argument overload, plus the text after the first underscore
        /// of a successful reply. This overload recognises ERROR_INVALID_REQUEST, while
        /// PIPEISBROKEN and ERROR_VALIDATION are not in its list and come back as STATUS_UNKNOWN.
        /// value is always assigned and stays "" for every non-success result.
        /// </summary>
        static ReturnCode FromString(string response, out string value)
        {
            value = "";
            if (response == null)
                return ReturnCode.ERROR_UNKNOWN;
            if (response == "ERROR_INVALID_ARGUMENT")
                return ReturnCode.ERROR_INVALID_ARGUMENT;
            if (response == "ERROR_INVALID_AXIS")
                return ReturnCode.ERROR_INVALID_AXIS;
            if (response == "ERROR_JOB_IN_PROGRESS")
                return ReturnCode.ERROR_JOB_IN_PROGRESS;
            if (response == "ERROR_SEND_COMMAND")
                return ReturnCode.ERROR_SEND_COMMAND;
            if (response == "ERROR_SEND_PID_SETUPS")
                return ReturnCode.ERROR_SEND_PID_SETUPS;
            if (response == "ERROR_SEND_SETUPS")
                return ReturnCode.ERROR_SEND_SETUPS;
            if (response == "ERROR_OUT_OF_RANGE")
                return ReturnCode.ERROR_OUT_OF_RANGE;
            if (response == "ERROR_INVALID_REQUEST")
                return ReturnCode.ERROR_INVALID_REQUEST;
            if (response.IndexOf("SUCCESS") != -1)
            {
                // parse out the return value
                string[] splits = response.Split(new char[] { '_' });
                if (splits.Length > 1)
                    value = splits[1];
                return ReturnCode.SUCCESS;
            }
            return ReturnCode.STATUS_UNKNOWN;
        }

        // This function handles the sending of the data and receiving of the response
        // from the other process. A "_1" or "_0" is appended telling the other process
        // whether to save; unless given, saving is skipped while in burst mode.
        void SendAndReceive(string command, out string response, bool? save = null)
        {
            // A save flag left unset follows burst mode, so a command is sent with "_1" outside
            // burst mode and with "_0" inside it. Callers may pass true or false to override this,
            // as GetVcpLedStates does with false.
            if (!save.HasValue)
            {
                save = !m_burst;
            }
            // Example: "AXS_GET_0_LABEL" leaves as "AXS_GET_0_LABEL_1" when burst mode is off. The
            // suffix is appended after any value, so the last underscore field of every command
            // sent here is the save flag.
            command = command + "_" + (save.Value ? "1" : "0");

            // lock the actual communication since we are using state based communication
            // so this stream needs to be owned by one thread or another until it is done
            m_mutex.WaitOne();
            // Writing the line and reading its reply happen under one lock, so two threads cannot
            // interleave their commands and each read the other's reply. The protocol carries no
            // request ids, so replies are matched to commands only by this ordering.
            try
            {
                m_writer.WriteLine(command);
                m_writer.Flush();
                response = m_reader.ReadLine();
            }
            catch (Exception)
            {
                // Any exception from writing, flushing or reading is reported as the PIPEISBROKEN
                // line rather than thrown, and FromString then maps it.
                response = "PIPEISBROKEN";
            }
            // Released after the try/catch, so the lock is freed both after a normal exchange and
            // after a caught exception.
            m_mutex.ReleaseMutex();
        }

        // This function is occasionally used to send a non-skinning command to the 
        // client.  It doesn't append a "1" to the command
        void SendAndReceiveRaw(string command, out string response)
        {
            // lock the actual communication since we are using state based communication
            // so this stream needs to be owned by one thread or another until it is done
            m_mutex.WaitOne();
            // Same locked exchange as SendAndReceive, but the command goes out exactly as given,
            // with no save flag; for example, "JOB_GetPartCount" is written unchanged. The Job
            // repeat, part and user-variable queries and the Plc watch-list commands use this
            // path.
            try
            {
                m_writer.WriteLine(command);
                m_writer.Flush();
                response = m_reader.ReadLine();
            }
            catch (Exception)
            {
                response = "PIPEISBROKEN";
            }
            m_mutex.ReleaseMutex();
        }

        public class Axis
        {
            private Skinning m_parent;
            public Axis(Skinning parent)
            {
                m_parent = parent;
            }

            public enum Direction
            {
                PLUS = 0,
                MINUS = 1
            };

            public enum Rate
            {
                MAX = 0,
                SLOW_JOG,
                FAST_JOG,
                FAST_JOG_MINUS,
                FAST_JOG_PLUS
            };

            // Returns the axis acceleration time for a given axis.
            public ReturnCode GetAccelTime(in Axes axis, out double accel_time)
            {
                // Example: AXIS_2 gives "AXS_GET_1_ACCEL-TIME", and a reply of "SUCCESS_0.25" sets
                // accel_time to 0.25. The in modifier only passes the enum by read-only reference
                // and does not change the command.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_ACCEL-TIME";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    // -999.9 marks a failed read. Callers must check the returned code, since the
                    // sentinel is itself an ordinary double.
                    accel_time = -999.9;
                    return result;
                }
                accel_time = Convert.ToDouble(value);
                return result;
            }

            // Sets the axis acceleration time for a given axis.
            public ReturnCode SetAccelTime(Axes axis, double time)
            {
                // The double is formatted with plain ToString, so 0.25 for AXIS_1 goes out as
                // "AXS_SET_0_ACCEL-TIME_0.25_1" when burst mode is off.
                string command = "AXS_SET_" + ((int)axis).ToString() + "_ACCEL-TIME" + "_" + time.ToString(); ;
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns the axis deadstart velocity for a given axis.
            public ReturnCode GetDeadstartVelocity(Axes axis, out double deadstart_velocity)
            {
                // Same pattern as GetAccelTime with the DEADSTART field. The out value is set on
                // both branches, so it is -999.9 whenever the code is not SUCCESS.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_DEADSTART";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    deadstart_velocity = -999.9;
                }
                else
                {
                    deadstart_velocity = Convert.ToDouble(value);
                }
                return result;
            }

            // Sets the axis deadstart velocity for a given axis.
            public ReturnCode SetDeadstartVelocity(Axes axis, double velocity)
            {
                // Example: AXIS_3 and 1.5 give "AXS_SET_2_DEADSTART_1.5" before the save flag is
                // appended.
                string command = "AXS_SET_" + ((int)axis).ToString() + "_DEADSTART" + "_" + velocity.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns the delta v max for a given axis.
            public ReturnCode GetDeltaVMax(Axes axis, out double delta_v_max)
            {
                // Reads the DELTA-VMAX field. A failed read leaves -999.9 and returns the reply's
                // code unchanged.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_DELTA-VMAX";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    delta_v_max = -999.9;
                }
                else
                {
                    delta_v_max = Convert.ToDouble(value);
                }
                return result;
            }

            // Sets the delta v max for a given axis.
            public ReturnCode SetDeltaVMax(Axes axis, double delta_v_max)
            {
                // Writes DELTA-VMAX with plain ToString, so 2.5 for AXIS_1 becomes
                // "AXS_SET_0_DELTA-VMAX_2.5".
                string command = "AXS_SET_" + ((int)axis).ToString() + "_DELTA-VMAX" + "_" + delta_v_max.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns the rate of feedrate of a given axis. This will return the slow, fast, 
            // or max values.
            public ReturnCode GetRate(Axes axis, Rate jog_rate, out double rate)
            {
                // Each Rate member selects a different field name. A value outside the enum,
                // possible through a cast, returns ERROR_UNKNOWN with rate -999.9 and sends
                // nothing. Example: AXIS_1 with FAST_JOG_MINUS asks for "AXS_GET_0_N-FAST-JOG".
                string command;
                switch (jog_rate)
                {
                    case Rate.MAX:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_MAX-RATE";
                        break;
                    case Rate.SLOW_JOG:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_SLOW-JOG-RATE";
                        break;
                    case Rate.FAST_JOG:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_FAST-JOG-RATE";
                        break;
                    case Rate.FAST_JOG_MINUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_N-FAST-JOG";
                        break;
                    case Rate.FAST_JOG_PLUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_P-FAST-JOG";
                        break;
                    default:
                        rate = -999.9;
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    rate = -999.9;
                    return result;
                }
                rate = Convert.ToDouble(value);
                return result;
            }


            // Returns the label of a given axis.
            public ReturnCode GetLabel(Axes axis, out char label)
            {
                // Example: a reply of "SUCCESS_X" gives 'X'. Convert.ToChar on a string needs
                // exactly one character, so a success reply with a longer or empty value throws
                // instead of returning a code. '?' is used only for non-success codes.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_LABEL";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    label = '?';
                    return result;
                }
                label = Convert.ToChar(value);
                return result;
            }

            // Returns the value of the lash comp of a given axis.
            public ReturnCode GetLashComp(Axes axis, out double lash_comp)
            {
                // Reads LASH-COMP as a double, with -999.9 on any non-success code.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_LASH-COMP";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    lash_comp = -999.9;
                    return result;
                }
                lash_comp = Convert.ToDouble(value);
                return result;
            }

            // Returns the value of the screw pitch of a given axis.
            public ReturnCode GetScrewPitch(Axes axis, out double screw_pitch)
            {
                // Reads SCREW-PITCH as a double, with -999.9 on any non-success code.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_SCREW-PITCH";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    screw_pitch = -999.9;
                    return result;
                }
                screw_pitch = Convert.ToDouble(value);
                return result;
            }

            // Sets the label of a given axis according to a given label. For example 'X'.
            public ReturnCode SetLabel(Axes axis, char label)
            {
                // The label is upper-cased before sending, so SetLabel(AXIS_1, 'x') sends
                // "AXS_SET_0_LABEL_X" and a later GetLabel returns 'X'.
                string command = "AXS_SET_" + ((int)axis).ToString() + "_LABEL" + "_" + char.ToUpper(label).ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Sets the value of the lash comp of a given axis.  This value represents
            // the geometric distance, not the number of CPT.
            public ReturnCode SetLashComp(Axes axis, double value)
            {
                // The distance is written as plain ToString text, for example
                // "AXS_SET_0_LASH-COMP_0.002".
                string command = "AXS_SET_" + ((int)axis).ToString() + "_LASH-COMP" + "_" + value.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Sets the value of the rate of a given axis at one of the selectable rates.
            public ReturnCode SetRate(Axes axis, Rate rate_type, double rate)
            {
                // Unlike the other axis setters, rates go out with four decimals, so 12.5 becomes
                // "AXS_SET_0_MAX-RATE_12.5000". A Rate outside the enum returns ERROR_UNKNOWN
                // without sending.
                string command;
                switch (rate_type)
                {
                    case Rate.MAX:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_MAX-RATE" + "_" + rate.ToString("F4");
                        break;
                    case Rate.SLOW_JOG:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_SLOW-JOG-RATE" + "_" + rate.ToString("F4");
                        break;
                    case Rate.FAST_JOG:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_FAST-JOG-RATE" + "_" + rate.ToString("F4");
                        break;
                    case Rate.FAST_JOG_MINUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_N-FAST-JOG" + "_" + rate.ToString("F4");
                        break;
                    case Rate.FAST_JOG_PLUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_P-FAST-JOG" + "_" + rate.ToString("F4");
                        break;
                    default:
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }


            // Sets the value of the screw pitch of a given axis.
            public ReturnCode SetScrewPitch(Axes axis, double value)
            {
                // Writes SCREW-PITCH with plain ToString, mirroring GetScrewPitch.
                string command = "AXS_SET_" + ((int)axis).ToString() + "_SCREW-PITCH" + "_" + value.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns the travel limit (either in the plus or minus direction) 
            // for a given axis.
            public ReturnCode GetLimit(Axes axis, Direction direction, out double axis_limit)
            {
                // PLUS asks for the P-LIMIT-SWITCH field and MINUS for N-LIMIT-SWITCH. The failure
                // sentinel here is -999 rather than -999.9.
                string command;
                switch (direction)
                {
                    case Direction.PLUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_P-LIMIT-SWITCH";
                        break;
                    case Direction.MINUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_N-LIMIT-SWITCH";
                        break;
                    default:
                        axis_limit = -999;
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    axis_limit = -999;
                    return result;
                }
                axis_limit = Convert.ToDouble(value);
                return result;
            }

            // Sets the travel limit (either in the plus or minus direction) for a given axis.
            public ReturnCode SetLimit(Axes axis, Direction direction, double value)
            {
                // Direction picks the P or N field, and any other value returns ERROR_UNKNOWN
                // before anything is sent.
                string command;
                switch (direction)
                {
                    case Direction.PLUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_P-LIMIT-SWITCH" + "_" + value.ToString();
                        break;
                    case Direction.MINUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_N-LIMIT-SWITCH" + "_" + value.ToString();
                        break;
                    default:
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns the home limit (either in the plus or minus direction) for a given axis.
            public ReturnCode GetHomeLimit(Axes axis, Direction direction, out double home_limit)
            {
                // Uses P-HOME-LIM or N-HOME-LIM. An invalid direction yields -999.99 without
                // sending, while a failed reply yields -999.9.
                string command;
                switch (direction)
                {
                    case Direction.PLUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_P-HOME-LIM";
                        break;
                    case Direction.MINUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_N-HOME-LIM";
                        break;
                    default:
                        home_limit = -999.99;
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    home_limit = -999.9;
                    return result;
                }
                home_limit = Convert.ToDouble(value);
                return result;
            }


            // Sets the home limit (either in the plus or minus direction) for a given axis.
            public ReturnCode SetHomeLimit(Axes axis, Direction direction, double value)
            {
                // Writes P-HOME-LIM or N-HOME-LIM with plain ToString; an invalid direction sends
                // nothing.
                string command;
                switch (direction)
                {
                    case Direction.PLUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_P-HOME-LIM" + "_" + value.ToString();
                        break;
                    case Direction.MINUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_N-HOME-LIM" + "_" + value.ToString();
                        break;
                    default:
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }


            // Returns the value of the axis reversal feature for a given axis.
            public ReturnCode GetAxisReversal(Axes axis, out bool is_axis_reversed)
            {
                // The flag is true only when the reply is a success and its value converts to the
                // number 1. The && short-circuits, so on failure the empty value is never
                // converted. Example: "SUCCESS_1" gives true and "SUCCESS_0" gives false.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_REVERSAL";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                is_axis_reversed = (result == ReturnCode.SUCCESS && Convert.ToDouble(value) == 1) ? true : false;
                return result;
            }

            // Sets the value of the axis reversal feature for a given axis.
            public ReturnCode SetAxisReversal(Axes axis, bool is_axis_reversed)
            {
                // true is sent as "1" and false as "0", the same encoding GetAxisReversal reads
                // back.
                string axis_reversed = is_axis_reversed == true ? "1" : "0";
                string command = "AXS_SET_" + ((int)axis).ToString() + "_REVERSAL" + "_" + axis_reversed;
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns the number of counts per turn for a given axis.
            public ReturnCode GetCountsPerTurn(Axes axis, out double counts_per_turn)
            {
                // Counts per turn are read as a double even though the field is a count, so a
                // reply of "SUCCESS_8000" gives 8000.0.
                string command = "AXS_GET_" + ((int)axis).ToString() + "_CPT";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    counts_per_turn = -999.9;
                    return result;
                }
                counts_per_turn = Convert.ToDouble(value);
                return result;
            }

            // Sets the number of counts per turn for a given axis.
            public ReturnCode SetCountsPerTurn(Axes axis, double value)
            {
                // Writes CPT with plain ToString, so a whole count such as 8000 goes out as
                // "8000".
                string command = "AXS_SET_" + ((int)axis).ToString() + "_CPT" + "_" + value.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // Returns both the plus or minus travel limit for a given axis. This is used to determine physical travel.
            public ReturnCode GetTravelLimit(Axes axis, Direction direction, out double travel_limit)
            {
                // Same P/N selection with the TRAVEL-LIMITS field. Invalid directions give -999.99
                // and failed replies give -999.9.
                string command;
                switch (direction)
                {
                    case Direction.PLUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_P-TRAVEL-LIMITS";
                        break;
                    case Direction.MINUS:
                        command = "AXS_GET_" + ((int)axis).ToString() + "_N-TRAVEL-LIMITS";
                        break;
                    default:
                        travel_limit = -999.99;
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    travel_limit = -999.9;
                    return result;
                }
                travel_limit = Convert.ToDouble(value);
                return result;
            }

            // Sets both the plus or minus travel limit for a given axis. This is used to determine physical travel.
            public ReturnCode SetTravelLimit(Axes axis, Direction direction, double value)
            {
                // Writes P-TRAVEL-LIMITS or N-TRAVEL-LIMITS with plain ToString; an invalid
                // direction sends nothing.
                string command;
                switch (direction)
                {
                    case Direction.PLUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_P-TRAVEL-LIMITS" + "_" + value.ToString();
                        break;
                    case Direction.MINUS:
                        command = "AXS_SET_" + ((int)axis).ToString() + "_N-TRAVEL-LIMITS" + "_" + value.ToString();
                        break;
                    default:
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
        }
        /// <summary>
        /// Reads and adds lines in the message window. Both commands go through SendAndReceive, so
        /// the save flag is appended to them.
        /// </summary>
        public class MessageWindow
        {
            private Skinning m_parent;
            public MessageWindow(Skinning parent)
            {
                m_parent = parent;
            }
            // Returns an array of the messages in the message window.
            public ReturnCode GetMessages(out string[] messages)
            {
                // The reply is split on backticks and the first piece is dropped as the status
                // part, so "SUCCESS`first`second" yields ["first", "second"]. A non-success code
                // yields an empty array. The value extracted by FromString is not used here.
                string command = "MSGW_GetMessages";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    messages = new string[0];
                    return result;
                }
                string[] strings = response.Split(new char[] { '`' });
                messages = strings.Skip(1).ToArray();
                return result;
            }

            // Adds a message to the message window, given a color for the message,
            // and the text of the message.  The colors are passed as the RGB value
            // of the color.  The message can have returns embedded, up to 75 characters
            // per line.
            public ReturnCode AddMessage(string message, int backgroundColor = 0x800000, int textColor = 0x0000FFFF)
            {
                // Fields are separated by spaces and the colours go out in decimal, so the
                // defaults appear as "MSGW_AddMessage 8388608 65535 Hello". The save flag is
                // appended after the message text with an underscore, so it ends up at the end of
                // that text on the wire.
                string command = "MSGW_AddMessage " + backgroundColor.ToString() + " " + textColor.ToString() + " " + message;
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
        }
        /// <summary>
        /// Queries viewport dimensions; ViewportString turns the enum into the token used in the
        /// command.
        /// </summary>
        public class Screen
        {
            private Skinning m_parent;
            public Screen(Skinning parent)
            {
                m_parent = parent;
            }

            public enum Viewport
            {
                VIEWPORT_ACTIVE_G_CODES = 0,
                VIEWPORT_DRO,
                VIEWPORT_FKEY,
                VIEWPORT_MESSAGE
            };

            public ReturnCode GetViewportInfo(Viewport viewport, out int width, out int height)
            {
                // Example: VIEWPORT_DRO sends "SVP_ScreenGetViewportInfo_DRO". A reply of
                // "SUCCESS_640_480" is cut after the first underscore to "640_480", giving width
                // 640 and height 480. Convert.ToInt16 limits each value to 32767, and both are 0
                // when the code is not SUCCESS.
                string command = "SVP_ScreenGetViewportInfo_" + ViewportString(viewport);
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    width = 0;
                    height = 0;
                }
                else
                {
                    response = response.Split(new char[] { '_' }, 2)[1];
                    width = Convert.ToInt16(response.Split(new char[] { '_' })[0]);
                    height = Convert.ToInt16(response.Split(new char[] { '_' })[1]);
                }
                return result;
            }
            /// <summary>
            /// An enum value outside the four members produces "UNKNOWN", which is still sent as
            /// part of the command.
            /// </summary>
            private string ViewportString(Viewport viewport)
            {
                switch (viewport)
                {
                    case Viewport.VIEWPORT_ACTIVE_G_CODES:
                        return "ACTIVEGCODES";
                    case Viewport.VIEWPORT_DRO:
                        return "DRO";
                    case Viewport.VIEWPORT_MESSAGE:
                        return "MESSAGE";
                    case Viewport.VIEWPORT_FKEY:
                        return "FKEY";
                    default:
                        return "UNKNOWN";
                }
            }


        }
        //
        // Skinning.Sys is a class that is part of the Skinning.cs. This class has the 
        // enums and functions related to operating system based information and methods.
        //
        public class Sys
        {
            private Skinning m_parent;
            public Sys(Skinning parent)
            {
                m_parent = parent;
            }

            public enum UnlockVersions
            {
                UNKNOWN = 0,
                FREE_MILL,
                PRO_MILL,
                ULTIMATE_MILL,
                FREE_LATHE,
                PRO_LATHE,
                ULTIMATE_LATHE,
                FREE_ROUTER,
                PRO_ROUTER,
                ULTIMATE_ROUTER,
                FREE_PLASMA,
                PRO_PLASMA,
                ULTIMATE_PLASMA
            };

            /// <summary>
            /// The reply carries the family in the first value field and the tier in the second.
            /// "SUCCESS_MILL_PRO" gives PRO_MILL, "SUCCESS_LATHE_ULTIMATE" gives ULTIMATE_LATHE,
            /// and "SUCCESS_ROUTER" with no tier gives FREE_ROUTER. The family is compared without
            /// checking the code, but a non-success reply leaves value empty, so it lands in
            /// UNKNOWN while the FromString code is returned.
            /// </summary>
            public ReturnCode GetUnlockVersion(out UnlockVersions unlocks)
            {
                string command = "SYS_GET_GetUnlockVersion";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (value == "PLASMA")
                {
                    int unlock = ParseUnlockVersion(response);
                    switch (unlock)
                    {
                        case 1:
                            unlocks = UnlockVersions.PRO_PLASMA;
                            break;
                        case 2:
                            unlocks = UnlockVersions.ULTIMATE_PLASMA;
                            break;
                        default:
                            unlocks = UnlockVersions.FREE_PLASMA;
                            break;
                    }
                }
                else if (value == "MILL")
                {
                    int unlock = ParseUnlockVersion(response);
                    switch (unlock)
                    {
                        case 1:
                            unlocks = UnlockVersions.PRO_MILL;
                            break;
                        case 2:
                            unlocks = UnlockVersions.ULTIMATE_MILL;
                            break;
                        default:
                            unlocks = UnlockVersions.FREE_MILL;
                            break;
                    }
                }
                else if (value == "ROUTER")
                {
                    int unlock = ParseUnlockVersion(response);
                    switch (unlock)
                    {
                        case 1:
                            unlocks = UnlockVersions.PRO_ROUTER;
                            break;
                        case 2:
                            unlocks = UnlockVersions.ULTIMATE_ROUTER;
                            break;
                        default:
                            unlocks = UnlockVersions.FREE_ROUTER;
                            break;
                    }
                }
                else if (value == "LATHE")
                {
                    int unlock = ParseUnlockVersion(response);
                    switch (unlock)
                    {
                        case 1:
                            unlocks = UnlockVersions.PRO_LATHE;
                            break;
                        case 2:
                            unlocks = UnlockVersions.ULTIMATE_LATHE;
                            break;
                        default:
                            unlocks = UnlockVersions.FREE_LATHE;
                            break;
                    }
                }
                else
                {
                    unlocks = UnlockVersions.UNKNOWN;
                }
                return result;
            }
            /// <summary>
            /// Reads the third underscore field of the full reply. "PRO" gives 1, "ULTIMATE" gives
            /// 2, and anything else or a missing field gives 0, which the caller maps to the free
            /// tier.
            /// </summary>
            private int ParseUnlockVersion(string response)
            {
                string[] split = response.Split(new char[] { '_' });
                string temp = "";
                if (split.Length > 2)
                {
                    temp = split[2];
                }
                if (temp == "PRO")
                    return 1;
                else if (temp == "ULTIMATE")
                    return 2;
                return 0;
            }

            // Returns the system identifier for this system.
            public ReturnCode GetSystemIdentifier(out long identifier)
            {
                // The identifier is parsed as a 64-bit integer, and 0 is returned on any
                // non-success code.
                string command = "GSI_SystemGetSystemIdentifier";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    identifier = 0;
                    return result;
                }
                identifier = Convert.ToInt64(value);
                return result;
            }

            // Closes the CNC12 software.  When CNC12 exits, the ExitSoftware
            // method, if it exists in your skinning code, is called.
            public ReturnCode ExitSoftware()
            {
                // Sent like any other command and answered with a code; the value from FromString
                // is discarded.
                string command = "EXT_ExitSoftware";
                m_parent.SendAndReceive(command, out string response);
                return FromString(response, out string value);
            }

            /// <summary>
            /// One device entry, an address and a device number. The list parser below only adds
            /// entries where both parsed, so neither is null in a returned list.
            /// </summary>
            public struct Ether1616Device
            {
                public IPAddress IP { get; set; }
                public int? DeviceNumber { get; set; }
            }

            /// <summary>
            /// Only the first underscore field of the reply is parsed, so the device list must not
            /// contain underscores. A non-success reply leaves value empty, which parses to an
            /// empty list while the returned code still reports the failure.
            /// </summary>
            public ReturnCode GetEther1616DeviceInfo(out List<Ether1616Device> devices)
            {
                string command = "SYS_GET_Ether1616DeviceInfo";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                devices = GetEth1616DevicesFromString(value);
                return result;
            }

            private List<Ether1616Device> GetEth1616DevicesFromString(string value)
            {
                string[] components = value.Split(new char[] { '-' });
                List<Ether1616Device> devices = new List<Ether1616Device>();
                foreach (string component in components)
                {
                    if (component != string.Empty)
                    {
                        string[] subcomponents = component.Split(new char[] { ',' });
                        if (subcomponents.Length > 1)
                        {
                            IPAddress address = ParseEther1616DeviceAddress(subcomponents[0]);
                            int? deviceNumber = ParseEther1616DeviceNumber(subcomponents[1]);
                            if (address != null && deviceNumber != null)
                            {
                                devices.Add(new Ether1616Device() { IP = address, DeviceNumber = deviceNumber });
                            }
                        }
                    }
                }
                return devices;
            }

            /// <summary>
            /// The IPAddress(long) constructor takes the low-order byte as the first octet, so
            /// 16777343 (0x0100007F) becomes 127.0.0.1. Values outside 0 to 0xFFFFFFFF make that
            /// constructor throw, and this method does not catch it.
            /// </summary>
            private IPAddress ParseEther1616DeviceAddress(string value)
            {
                long ip;
                if (Int64.TryParse(value, out ip))
                {
                    return new IPAddress(ip);
                }
                return null;
            }

            /// <summary>
            /// Returns null rather than 0 on bad text, so a device number of 0 can be told apart
            /// from a parse failure.
            /// </summary>
            private int? ParseEther1616DeviceNumber(string value)
            {
                int deviceNumber;
                if (Int32.TryParse(value, out deviceNumber))
                {
                    return deviceNumber;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets and sets a rotation angle, either without a work coordinate system number or for a
        /// given one. Angles are written with four decimals.
        /// </summary>
        public struct Csr
        {
            private Skinning m_parent;
            public Csr(Skinning parent)
            {
                m_parent = parent;
            }
            public ReturnCode GetAngle(out double angle)
            {
                // The no-argument form sends "CSR_GetAngle_0"; a failed read gives -999.9.
                string command = "CSR_GetAngle_" + "0";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    angle = -999.9;
                    return result;
                }
                angle = Convert.ToDouble(value);
                return result;
            }

            public ReturnCode GetAngle(int wcs, out double csr_angle)
            {
                // Example: wcs 2 sends "CSR_GetAngle_2", and a reply of "SUCCESS_15.5" gives 15.5,
                // while a failed one gives -999.9.
                string command = "CSR_GetAngle_" + wcs.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    csr_angle = -999.9;
                    return result;
                }
                csr_angle = Convert.ToDouble(value);
                return result;
            }

            public ReturnCode SetAngle(double angle)
            {
                // Unlike GetAngle(), this form sends no system number at all, so 30 becomes
                // "CSR_SetAngle_30.0000".
                string command = "CSR_SetAngle_" + angle.ToString("F4");
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            public ReturnCode SetAngle(int wcs, double angle)
            {
                // Example: wcs 2 and an angle of 30 send "CSR_SetAngle_2_30.0000" before the save
                // flag.
                string command = "CSR_SetAngle_" + wcs.ToString() + "_" + angle.ToString("F4");
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
        }
        /// <summary>
        /// Reads DRO coordinates as three-field tuples and selects which coordinate kind is shown.
        /// </summary>
        public class Dro
        {
            private Skinning m_parent;
            public Dro(Skinning parent)
            {
                m_parent = parent;
            }
            public enum DroCoordinates
            {
                DRO_LOCAL = 0,
                DRO_MACHINE,
                DRO_DISTANCE_TO_GO
            };
            public ReturnCode GetDro(DroCoordinates dro_coordinates, out Tuple<string, string, string>[] dro_strings)
            {
                // Each coordinate kind has its own command. An enum value outside the three
                // returns ERROR_UNKNOWN with an empty array and sends nothing.
                string command;
                switch (dro_coordinates)
                {
                    case DroCoordinates.DRO_LOCAL:
                        command = "DRO_Local";
                        break;
                    case DroCoordinates.DRO_MACHINE:
                        command = "DRO_Machine";
                        break;
                    case DroCoordinates.DRO_DISTANCE_TO_GO:
                        command = "DRO_DistanceToGo";
                        break;
                    default:
                        dro_strings = new Tuple<string, string, string>[0];
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);

                // Convert degrees symbol from "DxD" to "degree" property "°"
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    // A failure returns an empty array rather than null.
                    dro_strings = new List<Tuple<string, string, string>>().ToArray();
                    return result;
                }
                // The reply is split on '_' and read as a "SUCCESS" piece followed by groups of
                // three fields, each group becoming one tuple. Example: a split of seven pieces
                // gives groups starting at indexes 1 and 4.
                string[] temp = response.Split(new char[] { '_' });
                // This loop visits the middle field of each group, at indexes 2, 5, 8 and so on.
                // If that field contains the letter D, its last character is replaced with the
                // degree sign, so "45.0000D" becomes "45.0000°".
                for (int i = 2; i <= temp.Count() - 2; i += 3)
                {
                    if (temp[i].Contains("D"))
                        temp[i] = temp[i].Remove(temp[i].Length - 1, 1) + "°";
                }
                List<Tuple<string, string, string>> dro_string = new List<Tuple<string, string, string>>();
                for (int i = 1; i < temp.Count() - 1; i += 3)            // Start at 1 to skip the "SUCCESS_" portion of the response
                {
                    // Items are taken in reply order, so Item1 to Item3 are the first to third
                    // fields of each group.
                    dro_string.Add(new Tuple<string, string, string>(temp[i], temp[i + 1], temp[i + 2]));
                }
                dro_strings = dro_string.ToArray();
                return result;
            }

            public ReturnCode SetDroCoordinates(DroCoordinates dro_coordinates)
            {
                // Example: DRO_DISTANCE_TO_GO sends "DRO_SetCoordinates_DTG". An out-of-range
                // value still sends the command with "UNKNOWN".
                string coordinates;
                switch (dro_coordinates)
                {
                    case DroCoordinates.DRO_LOCAL:
                        coordinates = "LOCAL";
                        break;
                    case DroCoordinates.DRO_MACHINE:
                        coordinates = "MACHINE";
                        break;
                    case DroCoordinates.DRO_DISTANCE_TO_GO:
                        coordinates = "DTG";
                        break;
                    default:
                        coordinates = "UNKNOWN";
                        break;
                }
                string command = "DRO_SetCoordinates_" + coordinates;
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
}
        /// <summary>
        /// Two ways of running work: build G-code lines in m_lines and write them to a file with
        /// RunNow, or hand over a file or command through small text files in the working
        /// directory. LoadJob writes the job's path into loadjob.txt relative to the process's
        /// current directory, which is why Load, RunCommand and RunNow first switch to the caller's
        /// directory. The repeat, part and user-variable queries go over the pipe without a save
        /// flag.
        /// </summary>
        public class Job
        {
            /// <summary>
            /// ProbeBoss writes each member's position as a number, from 0 for X_PLUS to 3 for
            /// Y_MINUS, so the member order is part of the output.
            /// </summary>
            public enum ProbeBossOrientation
            {
                X_PLUS,
                Y_PLUS,
                X_MINUS,
                Y_MINUS
            };

            /// <summary>
            /// G-code lines accumulated by the Add, Probe and Set methods. RunNow writes them all
            /// out and does not clear the list, so a later RunNow writes earlier lines again
            /// together with new ones.
            /// </summary>
            List<string> m_lines;
            private Skinning m_parent;
            /// <summary>
            /// Target file for RunNow, also set by Load. It is null until New or Load is called.
            /// </summary>
            string m_path;
            public Job(Skinning parent)
            {
                m_parent = parent;
                m_lines = new List<string>();
            }

            /// <summary>
            /// Builds one radius-form arc line in the order direction, feedrate, plane, positioning
            /// mode, end point, radius. With the defaults, an end point of X1.5 and Y2 and a radius
            /// of 0.5, it gives "G03 F3.00 G17 G90 X1.5 Y2 R0.50". Feedrate and radius use two
            /// decimals, while end-point values use plain ToString.
            /// </summary>
            internal void AddArc(Tuple<char, double>[] final_point, double radius, double feedrate = 3.0, State.CircularInterpolationDirection direction = State.CircularInterpolationDirection.COUNTERCLOCKWISE, State.CircularInterpolationPlane plane = State.CircularInterpolationPlane.XY, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder arc = new StringBuilder();
                if (direction == State.CircularInterpolationDirection.COUNTERCLOCKWISE)
                    arc.Append("G03 ");
                else
                    arc.Append("G02 ");
                // leave space after feedrate
                arc.Append("F" + feedrate.ToString("F2") + " ");

                // ZX maps to G18, YZ to G19 and XY to G17. A plane outside the enum adds no plane
                // word.
                switch (plane)
                {
                    case State.CircularInterpolationPlane.ZX:
                        arc.Append("G18 ");
                        break;
                    case State.CircularInterpolationPlane.YZ:
                        arc.Append("G19 ");
                        break;
                    case State.CircularInterpolationPlane.XY:
                        arc.Append("G17 ");
                        break;
                }
                // PositioningMode.UNKNOWN matches neither case, so no G90 or G91 word is written.
                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        arc.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        arc.Append("G91 ");
                        break;
                }

                // Axis letters are written in array order, so the caller decides which axes appear
                // and in what order.
                for (int i = 0; i < final_point.Count(); i++)
                {
                    // put a space at the end of each axis letter and digit pair
                    arc.Append(final_point[i].Item1.ToString() + final_point[i].Item2.ToString() + " ");
                }
                arc.Append("R" + radius.ToString("F2"));
                m_lines.Add(arc.ToString());
            }
            /// <summary>
            /// Centre-offset form of the arc. It writes the same leading words, then I, J and K,
            /// all with two decimals even when zero, ending with a trailing space. Example: I 0.5,
            /// J 0 and K 0 add "I0.50 J0.00 K0.00 ".
            /// </summary>
            internal void AddArc(Tuple<char, double>[] final_point, double I, double J, double K, double feedrate = 3.0, State.CircularInterpolationDirection direction = State.CircularInterpolationDirection.COUNTERCLOCKWISE, State.CircularInterpolationPlane plane = State.CircularInterpolationPlane.XY, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder arc = new StringBuilder();
                if (direction == State.CircularInterpolationDirection.COUNTERCLOCKWISE)
                    arc.Append("G03 ");
                else
                    arc.Append("G02 ");
                // leave space after feedrate
                arc.Append("F" + feedrate.ToString("F2") + " ");

                switch (plane)
                {
                    case State.CircularInterpolationPlane.ZX:
                        arc.Append("G18 ");
                        break;
                    case State.CircularInterpolationPlane.YZ:
                        arc.Append("G19 ");
                        break;
                    case State.CircularInterpolationPlane.XY:
                        arc.Append("G17 ");
                        break;
                }
                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        arc.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        arc.Append("G91 ");
                        break;
                }

                for (int i = 0; i < final_point.Count(); i++)
                {
                    // put a space at the end of each axis letter and digit pair
                    arc.Append(final_point[i].Item1.ToString() + final_point[i].Item2.ToString() + " ");
                }

                // put a space at the end of each I-J-K letter and digit pair
                arc.Append("I" + I.ToString("F2") + " ");
                arc.Append("J" + J.ToString("F2") + " ");
                arc.Append("K" + K.ToString("F2") + " ");

                m_lines.Add(arc.ToString());
            }
            /// <summary>
            /// For the defaults and an end point of X1.5 and Y2, this builds "G90 G1 F3.0 X1.5000
            /// Y2.0000 ". The positioning word comes first, the feedrate has one decimal and each
            /// coordinate has four.
            /// </summary>
            internal void AddLinear(Tuple<char, double>[] end_pos, double feedrate = 3.0, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder linear = new StringBuilder();
                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        linear.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        linear.Append("G91 ");
                        break;
                }
                // leave space after feedrate
                linear.Append("G1 F");
                linear.Append(feedrate.ToString("F1") + " ");

                for (int i = 0; i < end_pos.Count(); i++)
                {
                    // put a space at the end of each axis letter and digit pair
                    linear.Append(end_pos[i].Item1.ToString() + end_pos[i].Item2.ToString("F4") + " ");
                }
                m_lines.Add(linear.ToString());
            }
            /// <summary>
            /// Rapid move with no feedrate. End point X1.5 and Y2 in absolute mode gives "G90 G0
            /// X1.5 Y2 ", with coordinates in plain ToString form.
            /// </summary>
            internal void AddRapid(Tuple<char, double>[] end_pos, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder rapid = new StringBuilder();
                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        rapid.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        rapid.Append("G91 ");
                        break;
                }
                rapid.Append("G0 ");
                for (int i = 0; i < end_pos.Count(); i++)
                {
                    // put a space at the end of each axis letter and digit pair
                    rapid.Append(end_pos[i].Item1.ToString() + end_pos[i].Item2.ToString() + " ");
                }
                m_lines.Add(rapid.ToString());
            }
            /// <summary>
            /// Only records the file that RunNow will write. It does not create the file or touch
            /// m_lines.
            /// </summary>
            internal void New(string path)
            {
                m_path = path;
            }
            /// <summary>
            /// Switches the process working directory, which affects every relative path in the
            /// whole process, then announces path through loadjob.txt. A directory that cannot be
            /// set returns ERROR_INVALID_ARGUMENT. Exceptions while writing loadjob.txt are not
            /// caught, so SUCCESS means only that the file was written.
            /// </summary>
            public ReturnCode Load(string path, string cnc12_working_directory)
            {
                try
                {
                    Directory.SetCurrentDirectory(cnc12_working_directory);
                }
                catch (Exception)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }
                m_path = path;
                LoadJob(path);
                return ReturnCode.SUCCESS;
            }
            /// <summary>
            /// Adds the variable assignments and macro call for a boss probing cycle. Two variables
            /// are set to 1, the orientation is written as 0 to 3, and distance and clearance get
            /// four decimals. A G65 call of the probe-cycle selection file comes last. The
            /// assignments are added before the G65 line, so they are already in place when it
            /// runs.
            /// </summary>
            internal void ProbeBoss(ProbeBossOrientation orientation, double distance, double clearance)
            {
                m_lines.Add("#30000 = 1");
                m_lines.Add("#34570 = 1");
                switch (orientation)
                {
                    case ProbeBossOrientation.X_PLUS:
                        m_lines.Add("#34571 = 0");
                        break;
                    case ProbeBossOrientation.Y_PLUS:
                        m_lines.Add("#34571 = 1");
                        break;
                    case ProbeBossOrientation.X_MINUS:
                        m_lines.Add("#34571 = 2");
                        break;
                    case ProbeBossOrientation.Y_MINUS:
                        m_lines.Add("#34571 = 3");
                        break;
                }
                m_lines.Add("#34572 = " + distance.ToString("F4"));
                m_lines.Add("#34573 = " + clearance.ToString("F4"));
                m_lines.Add("G65 \"/cncm/system/probe_cycles_select.cnc\"");
            }
            /// <summary>
            /// Bore form of the same macro call. The selector variable is set to 0 instead of 1,
            /// and no other assignment lines are added.
            /// </summary>
            internal void ProbeBore()
            {
                m_lines.Add("#34570 = 0");
                m_lines.Add("G65 \"/cncm/system/probe_cycles_select.cnc\"");
            }
            /// <summary>
            /// Refuses with ERROR_CLIENT_LOCKED when clientlocked.txt exists in the working
            /// directory. With require_cycle_start, the command is written to run_command.txt and
            /// that file is announced through loadjob.txt like any job. Without it, the command
            /// goes to loadcommand.txt and loadjob.txt is left alone. State.CheckIfJobIsRunning
            /// treats an existing loadcommand.txt at its fixed path as a running job.
            /// </summary>
            public ReturnCode RunCommand(string command, string cnc12_working_directory, bool require_cycle_start = true)
            {
                try
                {
                    Directory.SetCurrentDirectory(cnc12_working_directory);
                }
                catch (Exception)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }
                if (File.Exists(".\\clientlocked.txt"))
                    return ReturnCode.ERROR_CLIENT_LOCKED;
                if (require_cycle_start)
                {
                    // File.CreateText overwrites any earlier run_command.txt, so only the latest
                    // command is kept.
                    StreamWriter commandFile = File.CreateText(".\\run_command.txt");
                    commandFile.WriteLine(command);
                    commandFile.Close();
                    LoadJob(".\\run_command.txt");
                }
                else
                {
                    StreamWriter commandFile = File.CreateText(".\\loadcommand.txt");
                    commandFile.WriteLine(command);
                    commandFile.Close();
                }
                return ReturnCode.SUCCESS;
            }
            /// <summary>
            /// Writes every collected line to m_path, replacing that file, and then announces
            /// m_path through loadjob.txt. New or Load must have set m_path first, since
            /// File.CreateText throws on a null path.
            /// </summary>
            internal ReturnCode RunNow(string cnc12_working_directory)
            {
                try
                {
                    Directory.SetCurrentDirectory(cnc12_working_directory);
                }
                catch (Exception)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }
                StreamWriter file = File.CreateText(m_path);
                for (int i = 0; i < m_lines.Count(); i++)
                {
                    file.WriteLine(m_lines[i]);
                }
                file.Close();
                LoadJob(m_path);
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Sent raw, so the command carries no save flag; the reply value is ignored.
            /// </summary>
            public ReturnCode ContinueExecution()
            {
                string command = "JOB_ContinueExecution";
                m_parent.SendAndReceiveRaw(command, out string response);
                return FromString(response, out string value);
            }

            /// <summary>
            /// Only the exact value "true" counts as repeating. Any other success value, including
            /// "True", gives false.
            /// </summary>
            public ReturnCode GetJobRepeatState(out bool repeat_state)
            {
                string command = "JOB_GetJobRepeatState";
                m_parent.SendAndReceiveRaw(command, out string response);
                ReturnCode result = FromString(response, out string info);
                if (result != ReturnCode.SUCCESS)
                {
                    repeat_state = false;
                    return result;
                }
                if (info.Equals("true"))
                {
                    repeat_state = true;
                    return result;
                }
                else
                {
                    repeat_state = false;
                    return result;
                }
            }

            public ReturnCode SetJobRepeatState(Boolean state)
            {

                // Sends "JOB_SetJobRepeatState_true" or "JOB_SetJobRepeatState_false" without a
                // save flag.
                string command = "JOB_SetJobRepeatState_";
                if (state)
                    command = command + "true";
                else
                    command = command + "false";

                m_parent.SendAndReceiveRaw(command, out string response);
                return FromString(response);
            }

            //Return the Part Count
            public ReturnCode GetPartCount(out int part_count)
            {
                // A reply of "SUCCESS_12" gives 12. -1 marks a failed read, and a non-numeric
                // success value throws from Convert.ToInt32.
                string command = "JOB_GetPartCount";
                m_parent.SendAndReceiveRaw(command, out string response);
                ReturnCode result = FromString(response, out string info);
                if (result != ReturnCode.SUCCESS)
                {
                    part_count = -1;
                    return result;
                }
                part_count = Convert.ToInt32(info);
                return result;
            }

            //Return the Part Number
            public ReturnCode GetPartNumber(out int part_number)
            {
                // Same parsing as GetPartCount for the part number, with -1 on failure.
                string command = "JOB_GetPartNumber";
                m_parent.SendAndReceiveRaw(command, out string response);
                ReturnCode result = FromString(response, out string info);
                if (result != ReturnCode.SUCCESS)
                {
                    part_number = -1;
                    return result;
                }
                part_number = Convert.ToInt32(info);
                return result;
            }

            /// <summary>
            /// Adds a bare modal word line such as "G01". MoveMode.UNKNOWN and any other value add
            /// nothing.
            /// </summary>
            internal void SetMoveMode(State.MoveMode move_mode)
            {
                switch (move_mode)
                {
                    case State.MoveMode.RAPID:
                        m_lines.Add("G00");
                        break;
                    case State.MoveMode.LINEAR:
                        m_lines.Add("G01");
                        break;
                    case State.MoveMode.CW_ARC:
                        m_lines.Add("G02");
                        break;
                    case State.MoveMode.CCW_ARC:
                        m_lines.Add("G03");
                        break;
                    default:
                        break;
                }
            }
            /// <summary>
            /// Adds a standalone "G90" or "G91" line; UNKNOWN adds nothing.
            /// </summary>
            internal void SetPositioningMode(State.PositioningMode positioning_mode)
            {
                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        m_lines.Add("G90");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        m_lines.Add("G91");
                        break;
                }
            }

            /// <summary>
            /// Writes path, as given, as the only line of loadjob.txt in the current directory,
            /// replacing any earlier content. Callers set the current directory first because the
            /// file name is relative.
            /// </summary>
            private void LoadJob(string path)
            {
                StreamWriter file = new StreamWriter(".\\loadjob.txt");
                file.WriteLine(path);
                file.Close();
            }

            public ReturnCode GetUserVolatileSystemVariable(int variable_number, out float value)
            {
                // Only variable numbers 100 to 149 are accepted; others return ERROR_OUT_OF_RANGE
                // with value -1 before anything is sent. Example: 120 sends
                // "JOB_GetUserVolatileSysVar_120" raw, and a reply of "SUCCESS_2.5" gives 2.5f.
                string command = "JOB_GetUserVolatileSysVar_" + variable_number.ToString();
                if ((variable_number < 100) || (variable_number > 149))
                {
                    value = -1;
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }
                m_parent.SendAndReceiveRaw(command, out string response);
                ReturnCode result = FromString(response, out string info);
                if (result != ReturnCode.SUCCESS)
                {
                    value = -1;
                    return result;
                }
                value = Convert.ToSingle(info);
                return result;
            }
        }
        /// <summary>
        /// Reads machine parameters through a STATE_ command and writes them through a PRMS_
        /// command, so the two directions use different command names.
        /// </summary>
        public struct Parameter
        {
            private Skinning m_parent;
            public Parameter(Skinning parent)
            {
                m_parent = parent;
            }


            public ReturnCode GetMachineParameterValue(int parameter_num, out double parameter_value)
            {
                // Example: parameter 178 sends "STATE_GetMachineParameterValue_178". A failed read
                // yields -999.9.
                string command = "STATE_GetMachineParameterValue_" + parameter_num.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    parameter_value = -999.9;
                    return result;
                }
                parameter_value = Convert.ToDouble(value);
                return result;
            }

            public ReturnCode SetMachineParameter(int parameter_num, double value)
            {
                // Values go out with four decimals, so parameter 178 set to 1 becomes
                // "PRMS_ParameterSet_178_1.0000".
                string command = "PRMS_ParameterSet_" + parameter_num.ToString() + "_" + value.ToString("F4");
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
        }
        /// <summary>
        /// PLC access of two kinds. Text commands cover I/O state, forcing, inversion, data words,
        /// events and watch lists. A binary packet holds twelve integer, eleven float and eleven
        /// double data words, which SendSkinningData writes straight onto the pipe. The packet and
        /// its cached values are static, so every Plc instance in the process shares them.
        /// </summary>
        public class Plc
        {
            private Skinning m_parent;

            List<IOMBit> watchBits = new List<IOMBit>();
            /// <summary>
            /// Static cache holding the latest values set by the SetSkinningData methods, which the
            /// matching Get methods read back without asking the other process. Each Plc
            /// constructor replaces it with a fresh, all-zero instance.
            /// </summary>
            static MpuSkinningDataPacket skinningData;
            /// <summary>
            /// Static byte image sent by SendSkinningData: 8 header bytes, then the data words,
            /// then 2 trailer bytes at indexes 188 and 189.
            /// </summary>
            static byte[] skinningPacket;

            /// <summary>
            /// Builds the fixed header and trailer once; bytes 8 to 187 are rewritten on every
            /// send. Creating a second Plc, for example through a second Skinning object, resets
            /// the shared cache to zeros.
            /// </summary>
            public Plc(Skinning parent)
            {
                m_parent = parent;
                skinningData = new MpuSkinningDataPacket();
                skinningPacket = new byte[190];
                skinningPacket[0] = (byte)'P';
                skinningPacket[1] = (byte)'l';
                skinningPacket[2] = (byte)'c';
                skinningPacket[3] = (byte)'1';
                skinningPacket[4] = 0xa5;
                skinningPacket[5] = 0x55;
                skinningPacket[6] = 0x55;
                skinningPacket[7] = 0x21;
                skinningPacket[188] = skinningPacket[189] = 0x55;
            }

            /// <summary>
            /// GetPlcData sends the member's ordinal, from 0 for W to 3 for DFW.
            /// </summary>
            private enum DataType
            {
                W = 0,
                DW,
                FW,
                DFW
            }

            /// <summary>
            /// One watched bit. type and number select it for SetWatchList, and state is filled in
            /// by SetWatchList and GetWatchList.
            /// </summary>
            public class IOMBit
            {
                public BitType type;
                public int number;
                public IOState state;

                public object vcpButton; // this is null unless this bit is used by the vcp.
            }

            /// <summary>
            /// The ordinals 0, 1 and 2 are sent as the bit-type field by GetIoState and
            /// SetIoForceState, while the watch list uses the letters I, O and M instead.
            /// </summary>
            public enum BitType
            {
                Input = 0,
                Output = 1,
                Memory = 2
            }

            /// <summary>
            /// Sent as 0, 1 and 2 by SetIoForceState, while SetInputForceState collapses ForcedOn
            /// and ForcedOff to 1.
            /// </summary>
            public enum ForceState
            {
                NotForced = 0,
                ForcedOn,
                ForcedOff
            }

            public enum IOState
            {
                IO_LOGICAL_0 = 0,
                IO_LOGICAL_1,
                IO_INDEX_OUT_OF_RANGE,
                IO_STATE_UNKNOWN
            }
            public enum InversionState
            {
                NotIverted = 0,
                Inverted
            };

            /// <summary>
            /// Asks for the states of the list last registered with SetWatchList. The reply is read
            /// as one character per bit in list order, '0' meaning logical 0 and any other
            /// character logical 1. States are updated only when the reply length equals the list
            /// count. An empty list returns false without sending; otherwise true is returned
            /// whether or not states were updated.
            /// </summary>
            public bool GetWatchList(ref List<IOMBit> bitList)
            {
                if (bitList.Count == 0)
                    return false;
                m_parent.SendAndReceiveRaw("PLC_GetWatchList", out string response);
                if (response.Length == bitList.Count)
                {
                    int index = 0;
                    foreach (IOMBit bit in bitList)
                    {
                        bit.state = ((response[index] == '0') ? IOState.IO_LOGICAL_0 : IOState.IO_LOGICAL_1);
                        index++;
                    }
                }
                return true;
            }

            /// <summary>
            /// Registers the bits by joining each type letter and number with no separator, so
            /// Input 1, Output 5 and Memory 12 give "PLC_SetWatchList_I1O5M12". The reply holds the
            /// current states in the same one-character-per-bit form. true is returned only when
            /// its length matches the list.
            /// </summary>
            public bool SetWatchList(ref List<IOMBit> bitList)
            {
                StringBuilder command = new StringBuilder();
                if (bitList.Count == 0)
                    return false;
                command.Append("PLC_SetWatchList_");
                foreach (IOMBit bit in bitList)
                {
                    switch (bit.type)
                    {
                        case BitType.Input:
                            command.Append('I');
                            break;
                        case BitType.Memory:
                            command.Append('M');
                            break;
                        case BitType.Output:
                            command.Append('O');
                            break;
                    }
                    command.Append(bit.number.ToString());
                }
                m_parent.SendAndReceiveRaw(command.ToString(), out string response);
                if (response.Length == bitList.Count)
                {
                    int index = 0;
                    foreach (IOMBit bit in bitList)
                    {
                        bit.state = ((response[index] == '0') ? IOState.IO_LOGICAL_0 : IOState.IO_LOGICAL_1);
                        index++;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Sends "PLC_GetIoState_&lt;n&gt;_&lt;type&gt;" with the BitType ordinal. A success
            /// value of "SET" gives IO_LOGICAL_1 and "RESET" gives IO_LOGICAL_0. Any other value,
            /// including the empty value of a failed reply, gives IO_STATE_UNKNOWN. The FromString
            /// code is returned in every case.
            /// </summary>
            ReturnCode GetIoState(int bitNumber, BitType bitType, out IOState io_state)
            {
                if ((bitNumber < 0) || (bitNumber > 1312))
                {
                    io_state = IOState.IO_INDEX_OUT_OF_RANGE;
                }
                if (((bitType == BitType.Memory) && (bitNumber > 1024)))
                {
                    io_state = IOState.IO_INDEX_OUT_OF_RANGE;
                }
                string command = "PLC_GetIoState_" + bitNumber.ToString() + "_";
                switch (bitType)
                {
                    case BitType.Input:
                        command += "0";
                        break;
                    case BitType.Output:
                        command += "1";
                        break;
                    case BitType.Memory:
                        command += "2";
                        break;
                }
                m_parent.SendAndReceive(command, out string response);

                ReturnCode result = FromString(response, out string info);
                if (result != ReturnCode.SUCCESS)
                {
                    io_state = IOState.IO_STATE_UNKNOWN;
                }
                if (info == "SET")
                {
                    io_state = IOState.IO_LOGICAL_1;
                    return result;
                }
                else if (info == "RESET")
                {
                    io_state = IOState.IO_LOGICAL_0;
                    return result;
                }
                else
                {
                    io_state = IOState.IO_STATE_UNKNOWN;
                    return result;
                }
            }

            /// <summary>
            /// Only output and memory bits 1 to 80 are accepted, and the number is then made
            /// zero-based. Example: output 1 forced on sends "PLC_SetIoForceState_0_1_1" before the
            /// save flag.
            /// </summary>
            public ReturnCode SetIoForceState(int ioBit, BitType bitType, ForceState state)
            {
                if (bitType != BitType.Output && bitType != BitType.Memory)
                    return ReturnCode.ERROR_INVALID_PLC_BIT_TYPE;
                if (ioBit < 1 || ioBit > 80)
                    return ReturnCode.ERROR_INVALID_PLC_BIT_NUMBER;
                ioBit--;
                string command = "PLC_SetIoForceState_" + ioBit.ToString();
                // bit type
                switch (bitType)
                {
                    case BitType.Output:
                        command += "_1_";
                        break;
                    case BitType.Memory:
                        command += "_2_";
                        break;
                }
                // state
                switch (state)
                {
                    case ForceState.NotForced:
                        command += "0";
                        break;
                    case ForceState.ForcedOn:
                        command += "1";
                        break;
                    case ForceState.ForcedOff:
                        command += "2";
                        break;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            // State 0 = non-inverted/for normal show up 1 = inverted/off show up 2  
            public ReturnCode SetInputIversionState(int inputBit, InversionState state)
            {
                // Inverted sends 1 and NotIverted sends 0, through the same helper as forcing but
                // with the inversion command.
                return SetInputOrForceState(inputBit, (state == InversionState.Inverted ? 1 : 0), false);
            }

            public ReturnCode SetInputForceState(int inputBit, ForceState state)
            {
                // Both ForcedOn and ForcedOff send 1; only NotForced sends 0.
                return SetInputOrForceState(inputBit, state == ForceState.NotForced ? 0 : 1, true);
            }

            /// <summary>
            /// Shared by the two input setters. The bit number is made zero-based and the command
            /// is chosen by isForce. Example: input 5 forced gives "PLC_SetInputForceState_4_1".
            /// </summary>
            ReturnCode SetInputOrForceState(int inputBit, int state, bool isForce)
            {
                if (inputBit < 0 || inputBit > 80)
                    return ReturnCode.ERROR_INVALID_PLC_BIT_NUMBER;
                inputBit--;
                string command = isForce ? "PLC_SetInputForceState_" : "PLC_SetInputInversionState_";
                command += inputBit.ToString() + "_" + state.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
            
            /// <summary>
            /// Clears the pending-change flag, packs the cached words in the order W, FW, DFW,
            /// writes the whole 190-byte packet and reads one reply line. Twelve 4-byte integers
            /// fill bytes 8 to 55, eleven 4-byte floats fill 56 to 99, and eleven 8-byte doubles
            /// fill 100 to 187, ending just before the trailer at 188. BitConverter uses the
            /// machine's byte order. Only the exact reply "SUCCESS" returns true, and exceptions
            /// give PIPEISBROKEN and false.
            /// </summary>
            bool SendSkinningData()
            {
                skinningData.dataChanged = false;
                int offset = 8;
                for (int i = 0; i < skinningData.W.Length; ++i)
                {
                    byte[] temp = BitConverter.GetBytes(skinningData.W[i]);
                    for (int j = 0; j < temp.Length; ++j)
                    {
                        skinningPacket[offset++] = temp[j];
                    }
                }
                for (int i = 0; i < skinningData.FW.Length; ++i)
                {
                    byte[] temp = BitConverter.GetBytes(skinningData.FW[i]);
                    for (int j = 0; j < temp.Length; ++j)
                    {
                        skinningPacket[offset++] = temp[j];
                    }
                }
                for (int i = 0; i < skinningData.DFW.Length; ++i)
                {
                    byte[] temp = BitConverter.GetBytes(skinningData.DFW[i]);
                    for (int j = 0; j < temp.Length; ++j)
                    {
                        skinningPacket[offset++] = temp[j];
                    }
                }
                string response;
                // Holds the same mutex as the text commands, so the binary packet cannot be
                // interleaved with another thread's command line or reply.
                m_parent.m_mutex.WaitOne();
                try
                {
                    m_parent.m_system_pipe.Write(skinningPacket, 0, skinningPacket.Length);

                    // The reply is read through a new StreamReader on the same pipe rather than
                    // the shared m_reader.
                    response = (new StreamReader(m_parent.m_system_pipe)).ReadLine();
                }
                catch (Exception)
                {
                    response = "PIPEISBROKEN";
                }
                m_parent.m_mutex.ReleaseMutex();
                return response == "SUCCESS";
            }

            /// <summary>
            /// Cached data words: 12 integers, 11 floats and 11 doubles, all zero at first.
            /// dataChanged starts true, so the first Set call after construction sends the packet
            /// even when asked not to.
            /// </summary>
            private class MpuSkinningDataPacket
            {
                public Int32[] W;
                public float[] FW;
                public double[] DFW;
                public bool dataChanged;

                public MpuSkinningDataPacket()
                {
                    W = new Int32[12];
                    FW = new float[11];
                    DFW = new double[11];
                    dataChanged = true;
                }
            }

            /// <summary>
            /// Index is 1-based, from 1 to 12. Whether to send is decided before this call's change
            /// is recorded. After a send clears the flag, a call with sendImmediately false only
            /// stores its change and sets the flag. The next Set call of any kind then sends,
            /// carrying the deferred change too. Setting an unchanged value still sends when
            /// sendImmediately is true.
            /// </summary>
            public ReturnCode SetSkinningDataWord(int index, Int32 value, bool sendImmediately = true)
            {
                bool changed = true;
                if (index < 1 || index > skinningData.W.Length)
                {
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }
                bool send = sendImmediately || skinningData.dataChanged;
                index -= 1;
                if (skinningData.W[index] != value)
                {
                    skinningData.W[index] = value;
                    skinningData.dataChanged |= changed;
                }
                if (send)
                {
                    if (!SendSkinningData())
                        return ReturnCode.ERROR_PLC_SEND_SKINNING_DATA;
                    else
                        return ReturnCode.SUCCESS;
                }
                else
                {
                    return ReturnCode.SUCCESS;
                }

            }

            /// <summary>
            /// Reads the local cache only, so it returns the last value set here, not one read back
            /// from the other process. An index outside 1 to 12 gives 0 and an error code.
            /// </summary>
            public ReturnCode GetSkinningDataWord(int index, out Int32 skinning_data_word)
            {
                if (index < 1 || index > skinningData.W.Length)
                {
                    skinning_data_word = 0;
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }
                index -= 1;
                skinning_data_word = skinningData.W[index];
                return ReturnCode.SUCCESS;
            }
            
            /// <summary>
            /// Same deferred-send rule as SetSkinningDataWord, for float words 1 to 11. Because NaN
            /// never equals itself, storing NaN always marks the data as changed.
            /// </summary>
            public ReturnCode SetSkinningDataFloatWord(int index, float value, bool sendImmediately = true)
            {
                bool changed = true;
                if (index < 1 || index > skinningData.FW.Length)
                {
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }
                bool send = sendImmediately || skinningData.dataChanged;
                index -= 1;
                if (skinningData.FW[index] != value)
                {
                    skinningData.FW[index] = value;
                    skinningData.dataChanged |= changed;
                }
                if (send)
                {
                    if (!SendSkinningData())
                        return ReturnCode.ERROR_PLC_SEND_SKINNING_DATA;
                    else
                        return ReturnCode.SUCCESS;
                }
                else
                {
                    return ReturnCode.SUCCESS;
                }
            }

            /// <summary>
            /// Cache read for float words 1 to 11; NaN marks an invalid index.
            /// </summary>
            public ReturnCode GetSkinningDataFloatWord(int index, out float float_word)
            {
                if (index < 1 || index > skinningData.FW.Length)
                {
                    float_word = float.NaN;
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }
                index -= 1;
                float_word = skinningData.FW[index]; ;
                return ReturnCode.SUCCESS;
            }
            
            /// <summary>
            /// Same deferred-send rule for double words 1 to 11, which occupy the last 88 data
            /// bytes of the packet.
            /// </summary>
            public ReturnCode SetSkinningDataDoubleFloatWord(int index, double value, bool sendImmediately = true)
            {
                bool changed = true;
                if (index < 1 || index > skinningData.DFW.Length)
                {

                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }
                bool send = sendImmediately || skinningData.dataChanged;
                index -= 1;
                if (skinningData.DFW[index] != value)
                {
                    skinningData.DFW[index] = value;
                    skinningData.dataChanged |= changed;
                }
                if (send)
                {
                    if (!SendSkinningData())
                        return ReturnCode.ERROR_PLC_SEND_SKINNING_DATA;
                    else
                        return ReturnCode.SUCCESS;
                }
                else
                {
                    return ReturnCode.SUCCESS;
                }
            }

            /// <summary>
            /// Cache read for double words 1 to 11; NaN marks an invalid index.
            /// </summary>
            public ReturnCode GetSkinningDataDoubleFloatWord(int index, out double word)
            {
                if (index < 1 || index > skinningData.DFW.Length)
                {
                    word = double.NaN;
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }
                index -= 1;
                word = skinningData.DFW[index];
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Thin wrappers that fix the bit type for GetIoState.
            /// </summary>
            public ReturnCode GetInputState(int bitNumber, out IOState input_state)
            {
                return GetIoState(bitNumber, BitType.Input, out input_state);
            }

            public ReturnCode GetOutputState(int bitNumber, out IOState io_state)
            {
                return GetIoState(bitNumber, BitType.Output, out io_state);
            }

            public ReturnCode GetMemoryState(int bitNumber, out IOState io_state)
            {
                return GetIoState(bitNumber, BitType.Memory, out io_state);
            }

            /// <summary>
            /// Collapses the result to a bool that is true only for a success reply reading SET, so
            /// an error and a reset bit both give false.
            /// </summary>
            public bool GetMemoryState(int bitNumber)
            {
                var result = GetMemoryState(bitNumber, out IOState memoryState);
                return result == ReturnCode.SUCCESS && memoryState == IOState.IO_LOGICAL_1;
            }

            public bool GetInputState(int bitNumber)
            {
                var result = GetInputState(bitNumber, out IOState inputState);
                return result == ReturnCode.SUCCESS && inputState == IOState.IO_LOGICAL_1;
            }

            public bool GetOutputState(int bitNumber)
            {
                var result = GetIoState(bitNumber, BitType.Output, out IOState outputState);
                return result == ReturnCode.SUCCESS && outputState == IOState.IO_LOGICAL_1;
            }

            /// <summary>
            /// Builds "PLC_GetData_&lt;type&gt;_&lt;index&gt;" with the DataType ordinal and a
            /// zero-based index, and returns the raw reply. The public getters check the code and
            /// parse the reply themselves.
            /// </summary>
            private string GetPlcData(DataType type, int index)
            {
                string command = "PLC_GetData_";
                switch (type)
                {
                    case DataType.W:
                        command += "0_";
                        break;
                    case DataType.DW:
                        command += "1_";
                        break;
                    case DataType.FW:
                        command += "2_";
                        break;
                    case DataType.DFW:
                        command += "3_";
                        break;
                }
                command += index.ToString();
                m_parent.SendAndReceive(command, out string response);
                return response;
            }

            /// <summary>
            /// Word indexes 1 to 88 are accepted and sent zero-based. The value is read from
            /// character 8 on, skipping the eight characters of "SUCCESS_", so "SUCCESS_42" gives
            /// 42. int.Parse throws on anything else after the prefix.
            /// </summary>
            public ReturnCode GetWordValue(int index, out int value)
            {
                value = 0;
                if (index < 1 || index > 88)
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                string response = GetPlcData(DataType.W, index - 1);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = int.Parse(response.Substring(8));
                }
                return result;
            }

            /// <summary>
            /// Double words 1 to 22, parsed as long after the same eight-character prefix.
            /// </summary>
            public ReturnCode GetDoubleWordValue(int index, out long value)
            {
                value = 0;
                if (index < 1 || index > 22)
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                string response = GetPlcData(DataType.DW, index - 1);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = long.Parse(response.Substring(8));
                }
                return result;
            }

            /// <summary>
            /// Float words 1 to 44. NaN is kept when the index is out of range or the reply is not
            /// a success.
            /// </summary>
            public ReturnCode GetFloatWordValue(int index, out float value)
            {
                value = float.NaN;
                if (index < 1 || index > 44)
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                string response = GetPlcData(DataType.FW, index - 1);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = float.Parse(response.Substring(8));
                }
                return result;
            }

            /// <summary>
            /// Double-float words 1 to 22, parsed from character 8 like the other data getters.
            /// </summary>
            public ReturnCode GetDoubleFloatWordValue(int index, out double value)
            {
                value = double.NaN;
                if (index < 1 || index > 22)
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                string response = GetPlcData(DataType.DFW, index - 1);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = Double.Parse(response.Substring(8));
                }
                return result;
            }

            //state 0 means off ,  1 means on , 2 means complete
            public ReturnCode SetSkinEventState(int eventNumber, int state)
            {
                // Sends "PLC_SetSkinEventState_<event>_<state>" as given; neither number is
                // checked here.
                string command = "PLC_SetSkinEventState_" + eventNumber.ToString() + "_" + state.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// The bit is sent as its integer value. A reply of "SUCCESS_1" gives IO_LOGICAL_1 and
            /// any other integer gives IO_LOGICAL_0, while a non-success reply leaves
            /// IO_STATE_UNKNOWN.
            /// </summary>
            public ReturnCode GetPcSystemVariableBit(PcToMpuSysVarBit bit, out IOState state)
            {
                IOState value = IOState.IO_STATE_UNKNOWN;
                string command = "PLC_GetPcSystemVariableBit_";
                command += ((int)bit).ToString();
                m_parent.SendAndReceive(command, out string response);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = (int.Parse(response.Substring(8)) == 1) ? IOState.IO_LOGICAL_1 : IOState.IO_LOGICAL_0;
                }
                state = value;
                return result;
            }

            /// <summary>
            /// Same decoding as GetPcSystemVariableBit, for bits of the MpuToPcSysVarBit set.
            /// </summary>
            public ReturnCode GetPlcSystemVariableBit(MpuToPcSysVarBit bit, out IOState state)
            {
                IOState value = IOState.IO_STATE_UNKNOWN;
                string command = "PLC_GetPlcSystemVariableBit_";
                command += ((int)bit).ToString();
                m_parent.SendAndReceive(command, out string response);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = (int.Parse(response.Substring(8)) == 1) ? IOState.IO_LOGICAL_1 : IOState.IO_LOGICAL_0;
                }
                state = value;
                return result;
            }

            // skin_event needs to be an skin event greater than 10000
            public ReturnCode GetSkinEventState(int skin_event, out int state)
            {
                // 3 is returned when the reply is not a success. It is none of the values 0, 1 and
                // 2 listed for SetSkinEventState, which lets it be told apart from them.
                int value = 3;
                string command = "PLC_GetSkinEventState_";
                command += skin_event.ToString();
                m_parent.SendAndReceive(command, out string response);
                var result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    value = Convert.ToInt32(response.Substring(8));
                }
                state = value;
                return result;
            }


            /// <summary>
            /// Forces the save flag off, so the command is "PLC_GetVcpLedStates_0" even outside
            /// burst mode. The whole reply is parsed as an unsigned 64-bit number without
            /// FromString, so any non-numeric reply, including PIPEISBROKEN, gives 0.
            /// </summary>
            public ulong GetVcpLedStates()
            {
                m_parent.SendAndReceive("PLC_GetVcpLedStates", out string response, false);
                ulong result;
                if (ulong.TryParse(response, out result))
                {
                    return result;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Queries and settings of machine state: screen and monitor geometry, G-code display, feed
        /// hold, jog, job name, line info, modes, units, feedrate, spindle, positions and homing.
        /// Most enum getters map fixed reply words and fall back to an UNKNOWN member.
        /// </summary>
        public struct State
        {
            private Skinning m_parent;
            public State(Skinning parent)
            {
                m_parent = parent;
            }

            public enum FeedHoldState
            {
                FEED_HOLD_ON = 0,
                FEED_HOLD_OFF,
                UNKNOWN
            };
            public enum MdiState
            {
                IN_MDI = 0,
                NOT_IN_MDI,
                UNKNOWN
            };
            public enum MoveMode
            {
                RAPID = 0,
                LINEAR,
                CW_ARC,
                CCW_ARC,
                UNKNOWN
            };
            public enum CircularInterpolationDirection
            {
                CLOCKWISE = 0,
                COUNTERCLOCKWISE
            };
            public enum CircularInterpolationPlane
            {
                XY = 0,
                ZX,
                YZ
            };
            public enum PositioningMode
            {
                ABSOLUTE = 0,
                INCREMENTAL,
                UNKNOWN
            };
            public enum HomingType
            {
                JOG = 0,
                HOMESWITCH,
                REFMARKHS,
                UNKNOWN
            };
            public enum UnitsOfMeasure
            {
                INCH_UNITS = 0,
                METRIC_UNITS,
                UNKNOWN
            };
            public enum Value
            {
                MAX = 0,
                MIN
            };

            /// <summary>
            /// Starts from 1024 by 768 and keeps those values unless the reply splits into exactly
            /// three underscore pieces, as in "SUCCESS_1920_1080", which gives 1920 by 1080. A
            /// success reply with more or fewer pieces still returns SUCCESS with the defaults.
            /// </summary>
            public ReturnCode GetScreenSize(out int width, out int height)
            {
                string command = "STATE_GetScreenSize";
                width = 1024;
                height = 768;
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    string[] composite = response.Split(new char[] { '_' });
                    if (composite.Length == 3)
                    {
                        width = Convert.ToInt32(composite[1]);
                        height = Convert.ToInt32(composite[2]);
                    }
                }
                return result;
            }

            /// <summary>
            /// Same parsing and 1024 by 768 defaults as GetScreenSize, for the monitor.
            /// </summary>
            public ReturnCode GetMonitorSize(out int width, out int height)
            {
                string command = "STATE_GetMonitorSize";
                width = 1024;
                height = 768;
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    string[] composite = response.Split(new char[] { '_' });
                    if (composite.Length == 3)
                    {
                        width = Convert.ToInt32(composite[1]);
                        height = Convert.ToInt32(composite[2]);
                    }
                }
                return result;
            }
            /// <summary>
            /// Same three-piece parsing as GetScreenSize; the position defaults to 0, 0.
            /// </summary>
            public ReturnCode GetScreenPosition(out int x, out int y)
            {
                string command = "STATE_GetScreenPosition";
                x = 0;
                y = 0;
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    string[] composite = response.Split(new char[] { '_' });
                    if (composite.Length == 3)
                    {
                        x = Convert.ToInt32(composite[1]);
                        y = Convert.ToInt32(composite[2]);
                    }
                }
                return result;
            }

            /// <summary>
            /// Accepts only a two-piece reply such as "SUCCESS_3", which gives revision 3. A value
            /// that does not convert is caught and leaves 0 while the code stays SUCCESS.
            /// </summary>
            public ReturnCode GetAcornBoardRevision(out int revision)
            {
                revision = 0;
                string command = "STATE_GetAcornBoardRevision";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    string[] composite = response.Split(new char[] { '_' });
                    if (composite.Length == 2)
                    {
                        try
                        {
                            revision = Convert.ToInt32(composite[1]);
                        }
                        catch
                        {
                            revision = 0;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Splits with a count of 2 to drop the status word while keeping every later
            /// underscore, then splits the rest into codes. "SUCCESS_G0_G17_G90" gives ["G0",
            /// "G17", "G90"].
            /// </summary>
            public ReturnCode GetActiveGCodes(out string[] active_g_codes)
            {
                string command = "STATE_GetActiveGCodes";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    active_g_codes = new string[0];
                }
                else
                {
                    response = response.Split(new char[] { '_' }, 2)[1];
                    active_g_codes = response.Split(new char[] { '_' });
                }
                return result;
            }
            /// <summary>
            /// Maps "FeedHoldOn" and "FeedHoldOff". Any other success value is reported as
            /// FEED_HOLD_OFF, and UNKNOWN is used only for a failed reply.
            /// </summary>
            public ReturnCode GetFeedHoldState(out FeedHoldState feed_hold_state)
            {
                string command = "STATE_GetFeedHoldState";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    feed_hold_state = FeedHoldState.UNKNOWN;
                    return result;
                }
                if (value == "FeedHoldOn")
                    feed_hold_state = FeedHoldState.FEED_HOLD_ON;
                else if (value == "FeedHoldOff")
                    feed_hold_state = FeedHoldState.FEED_HOLD_OFF;
                else
                    feed_hold_state = FeedHoldState.FEED_HOLD_OFF;
                return result;
            }
            /// <summary>
            /// Same parsing as GetActiveGCodes, but any exception while splitting yields an empty
            /// array with the success code.
            /// </summary>
            public ReturnCode GetGCodeDisplay(out string[] g_code_display)
            {
                string command = "STATE_GetGCodeDisplay";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    g_code_display = new string[0];
                }
                else
                {
                    try
                    {
                        response = response.Split(new char[] { '_' }, 2)[1];
                        g_code_display = response.Split(new char[] { '_' });
                    }
                    catch (Exception)
                    {
                        g_code_display = new string[0];

                        return result;
                    }
                }
                return result;
            }
            /// <summary>
            /// Only the exact value "true" reports jogging; failures report false.
            /// </summary>
            public ReturnCode GetJogState(out bool jog_state)
            {
                string command = "STATE_GetJogState";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    jog_state = false;
                    return result;
                }
                if (value == "true")
                {
                    jog_state = true;
                }
                else
                {
                    jog_state = false;
                }
                return result;
            }
            /// <summary>
            /// Cutting at the first underscore only keeps underscores inside the name, so
            /// "SUCCESS_my_part.nc" gives "my_part.nc", where FromString's value would give just
            /// "my".
            /// </summary>
            public ReturnCode GetJobNameCurrent(out string job_name)
            {
                string command = "STATE_GetJobNameCurrent";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    job_name = "";
                }
                else
                {
                    response = response.Split(new char[] { '_' }, 2)[1];
                    job_name = response;
                }
                return result;
            }
            /// <summary>
            /// Same first-underscore cut as GetJobNameCurrent, so path separators and underscores
            /// in the full path are kept.
            /// </summary>
            public ReturnCode GetFullPathJobNameCurrent(out string job_name)
            {
                string command = "STATE_GetFullPathJobNameCurrent";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    job_name = "";
                }
                else
                {
                    response = response.Split(new char[] { '_' }, 2)[1];
                    job_name = response;
                }
                return result;
            }
            public ReturnCode GetCurrentLineInfo(out int line_number, out int program_number, out int stack_level)
            {
                string command = "STATE_GetCurrentLineInfo";
                line_number = 0;
                program_number = 0;
                stack_level = 0;
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    string[] composite = response.Split(new char[] { '_' }, 4);
                    try
                    {
                        line_number = int.Parse(composite[1]);
                        program_number = int.Parse(composite[2]);
                        stack_level = int.Parse(composite[3]);
                    }
                    catch (FormatException)
                    {
                        line_number = 0;
                        program_number = 0;
                        stack_level = 0;
                    }
                }
                return result;
            }

            /// <summary>
            /// Same layout as GetCurrentLineInfo; only the first two numbers are read.
            /// </summary>
            public ReturnCode GetCurrentStackLevelZeroLineInfo(out int line_number, out int program_number)
            {
                string command = "STATE_GetCurrentStackLevelZeroLineInfo";
                line_number = 0;
                program_number = 0;
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result == ReturnCode.SUCCESS)
                {
                    string[] composite = response.Split(new char[] { '_' }, 4);
                    try
                    {
                        line_number = int.Parse(composite[1]);
                        program_number = int.Parse(composite[2]);
                    }
                    catch (FormatException)
                    {
                        line_number = 0;
                        program_number = 0;
                    }
                }
                return result;
            }

            /// <summary>
            /// Maps "InMdi" and "NotInMdi"; any other value gives UNKNOWN with the reply's own
            /// code.
            /// </summary>
            public ReturnCode GetMdiState(out MdiState mdi_state)
            {
                string command = "STATE_GetMdiState";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    mdi_state = MdiState.UNKNOWN;
                    return result;
                }
                if (value == "InMdi")
                    mdi_state = MdiState.IN_MDI;
                else if (value == "NotInMdi")
                    mdi_state = MdiState.NOT_IN_MDI;
                else
                    mdi_state = MdiState.UNKNOWN;
                return result;
            }
            /// <summary>
            /// Maps RAPID, LINEAR, CW and CCW to MoveMode; anything else gives UNKNOWN with the
            /// reply's own code.
            /// </summary>
            public ReturnCode GetMoveMode(out MoveMode move_mode)
            {
                string command = "STATE_GetMoveMode";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    move_mode = MoveMode.UNKNOWN;
                    return result;
                }
                if (value == "RAPID")
                {
                    move_mode = MoveMode.RAPID;
                    return result;
                }
                else if (value == "LINEAR")
                {
                    move_mode = MoveMode.LINEAR;
                    return result;
                }
                else if (value == "CW")
                {
                    move_mode = MoveMode.CW_ARC;
                    return result;
                }
                else if (value == "CCW")
                {
                    move_mode = MoveMode.CCW_ARC;
                    return result;
                }
                else
                {
                    move_mode = MoveMode.UNKNOWN;
                    return result;
                }
            }
            /// <summary>
            /// Maps ABSOLUTE and INCREMENTAL; anything else gives UNKNOWN.
            /// </summary>
            public ReturnCode GetPositioningMode(out PositioningMode positioning_mode)
            {
                string command = "STATE_GetPositioningMode";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    positioning_mode = PositioningMode.UNKNOWN;
                    return result;
                }
                if (value == "ABSOLUTE")
                {
                    positioning_mode = PositioningMode.ABSOLUTE;
                    return result;
                }
                else if (value == "INCREMENTAL")
                {
                    positioning_mode = PositioningMode.INCREMENTAL;
                    return result;
                }
                else
                {
                    positioning_mode = PositioningMode.UNKNOWN;
                    return result;
                }
            }
            /// <summary>
            /// The code is not checked before mapping, but a failed reply leaves value empty, which
            /// maps to UNKNOWN while the returned code still reports the failure.
            /// </summary>
            public ReturnCode GetUnitsOfMeasureDefault(out UnitsOfMeasure units)
            {
                string command = "STATE_GetUnitsOfMeasureDefault";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (value == "INCH")
                {
                    units = UnitsOfMeasure.INCH_UNITS;
                    return result;
                }
                else if (value == "METRIC")
                {
                    units = UnitsOfMeasure.METRIC_UNITS;
                    return result;
                }
                else
                {
                    units = UnitsOfMeasure.UNKNOWN;
                    return result;
                }
            }

            /// <summary>
            /// Any unit other than INCH_UNITS selects the metric command. The two public wrappers
            /// below are its only callers.
            /// </summary>
            private ReturnCode SetDefaultUnits(UnitsOfMeasure unitsOfMeasure)
            {
                string command = (unitsOfMeasure == UnitsOfMeasure.INCH_UNITS) ? "STATE_SetImperialUnits" : "STATE_SetMetricUnits";
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);

            }

            public ReturnCode SetImperialUnits()
            {
                return SetDefaultUnits(UnitsOfMeasure.INCH_UNITS);
            }

            public ReturnCode SetMetricUnits()
            {
                return SetDefaultUnits(UnitsOfMeasure.METRIC_UNITS);
            }


            public ReturnCode GetUnitsOfMeasureDro(out UnitsOfMeasure units)
            {
                string command = "STATE_GetUnitsOfMeasureDro";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    units = UnitsOfMeasure.UNKNOWN;
                    return result;
                }
                if (value == "INCH")
                {
                    units = UnitsOfMeasure.INCH_UNITS;
                    return result;
                }
                else if (value == "METRIC")
                {
                    units = UnitsOfMeasure.METRIC_UNITS;
                    return result;
                }
                else
                {
                    units = UnitsOfMeasure.UNKNOWN;
                    return result;
                }
            }
            /// <summary>
            /// Parses the first value field as a double, with -999.9 on failure.
            /// </summary>
            public ReturnCode GetFeedrate(out double feedrate)
            {
                string command = "STATE_GetFeedrate";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    feedrate = -999.9;
                    return result;
                }
                feedrate = Convert.ToDouble(value);
                return result;
            }
            /// <summary>
            /// Same parsing as GetFeedrate for the spindle speed.
            /// </summary>
            public ReturnCode GetSpindleSpeed(out double spindle_speed)
            {
                string command = "STATE_GetSpindleSpeed";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    spindle_speed = -999.9;
                    return result;
                }
                spindle_speed = Convert.ToDouble(value);
                return result;
            }
            /// <summary>
            /// Takes the text after the last underscore and splits it on single spaces, one number
            /// per axis, so "SUCCESS_1.5 2.0 -3.25" gives [1.5, 2.0, -3.25]. The array length
            /// follows the reply, not the number of Axes members.
            /// </summary>
            public ReturnCode GetCurrentMachinePosition(out double[] machine_pos)
            {
                string command = "STATE_GetCurrentMachinePosition";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    machine_pos = new double[0];
                    return result;
                }
                response = response.Substring(response.LastIndexOf('_') + 1);
                string[] positions = response.Split(new char[] { ' ' });
                machine_pos = new double[positions.Count()];
                for (int i = 0; i < machine_pos.Count(); i++)
                {
                    machine_pos[i] = Convert.ToDouble(positions[i]);
                }
                return result;
            }
            /// <summary>
            /// The override is parsed as an integer, with -999 on failure.
            /// </summary>
            public ReturnCode GetFeedrateOverride(out int feedrate_override)
            {
                string command = "STATE_GetFeedrateOverride";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    feedrate_override = -999;
                    return result;
                }
                feedrate_override = Convert.ToInt32(value);
                return result;
            }
            /// <summary>
            /// Same space-separated parsing as GetCurrentMachinePosition, for local coordinates.
            /// </summary>
            public ReturnCode GetCurrentLocalPosition(out double[] local_pos)
            {
                string command = "STATE_GetCurrentLocalPosition";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                if (result != ReturnCode.SUCCESS)
                {
                    local_pos = new double[0];
                    return result;
                }
                response = response.Substring(response.LastIndexOf('_') + 1);
                string[] positions = response.Split(new char[] { ' ' });
                local_pos = new double[positions.Count()];
                for (int i = 0; i < local_pos.Count(); i++)
                {
                    local_pos[i] = Convert.ToDouble(positions[i]);
                }
                return result;
            }
            /// <summary>
            /// MAX and MIN choose the command. An invalid choice gives -999.99 without sending, and
            /// a failed reply gives -999.9.
            /// </summary>
            public ReturnCode GetHighRangeSpindleSpeed(Value max_or_min, out double high_range_spindle_speed)
            {
                string command;
                switch (max_or_min)
                {
                    case Value.MAX:
                        command = "STATE_GetHighRangeSpindleSpeedMax";
                        break;
                    case Value.MIN:
                        command = "STATE_GetHighRangeSpindleSpeedMin";
                        break;
                    default:
                        high_range_spindle_speed = -999.99;
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    high_range_spindle_speed = -999.9;
                    return result;
                }
                high_range_spindle_speed = Convert.ToDouble(value);
                return result;
            }
            /// <summary>
            /// The value is written with plain ToString after the MAX or MIN command name.
            /// </summary>
            public ReturnCode SetHighRangeSpindleSpeed(Value max_or_min, double value)
            {
                string command;
                switch (max_or_min)
                {
                    case Value.MAX:
                        command = "STATE_SetHighRangeSpindleSpeedMax" + "_" + value.ToString();
                        break;
                    case Value.MIN:
                        command = "STATE_SetHighRangeSpindleSpeedMin" + "_" + value.ToString();
                        break;
                    default:
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// Maps "0", "1" and "2" to JOG, HOMESWITCH and REFMARKHS. Any other value, including
            /// the empty value of a failed reply, sets UNKNOWN and returns ERROR_UNKNOWN in place
            /// of the reply's code.
            /// </summary>
            public ReturnCode GetMachineHomeAtPowerUp(out HomingType homing_type)
            {
                string command = "STATE_GetMachineHomeAtPowerUp";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    homing_type = HomingType.UNKNOWN;
                }
                switch (value)
                {
                    case "0":
                        homing_type = HomingType.JOG;
                        break;
                    case "1":
                        homing_type = HomingType.HOMESWITCH;
                        break;
                    case "2":
                        homing_type = HomingType.REFMARKHS;
                        break;
                    default:
                        homing_type = HomingType.UNKNOWN;
                        return ReturnCode.ERROR_UNKNOWN;
                }
                return result;
            }
            /// <summary>
            /// Each homing type has its own command, and UNKNOWN returns ERROR_UNKNOWN without
            /// sending.
            /// </summary>
            public ReturnCode SetMachineHomeAtPowerUp(HomingType homing_type)
            {
                string command;
                switch (homing_type)
                {
                    case HomingType.HOMESWITCH:
                        command = "STATE_SetHomingTypeHomeSwitch";
                        break;
                    case HomingType.JOG:
                        command = "STATE_SetHomingTypeJog";
                        break;
                    case HomingType.REFMARKHS:
                        command = "STATE_SetHomingTypeRefMarkHS";
                        break;
                    default:
                        return ReturnCode.ERROR_UNKNOWN;
                }
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// A loadcommand.txt at a fixed absolute path counts as a running job without asking;
            /// this is the file RunCommand writes when no cycle start is required and the working
            /// directory is that folder. Otherwise the reply value is converted to an integer and
            /// then to bool, so "1" gives true and "0" false. A failed reply gives false.
            /// </summary>
            internal bool CheckIfJobIsRunning()
            {
                if(File.Exists("C:\\cncm\\loadcommand.txt"))
                {
                    return true;
                }
                string command = "STATE_CheckIfJobIsRunning";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                    return false;
                return Convert.ToBoolean(Convert.ToInt32(value));
            }

            /// <summary>
            /// Both coordinates go out with plain ToString, so 1.5 and 2 give
            /// "STATE_SetPlasmaInterruptPoint_1.5_2".
            /// </summary>
            public ReturnCode SetPlasmaInterruptPoint(double interrupt_x, double interrupt_y)
            {
                string command = "STATE_SetPlasmaInterruptPoint" + "_" + interrupt_x.ToString() + "_" + interrupt_y.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// Only the exact value "true" reports powering off; failures report false.
            /// </summary>
            public ReturnCode IsPCPoweringOff(out bool isPCPoweringOff)
            {
                string command = "STATE_IsPCPoweringOff";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    isPCPoweringOff = false;
                    return result;
                }
                if (value == "true")
                {
                    isPCPoweringOff = true;
                    return result;
                }
                else
                {
                    isPCPoweringOff = false;
                    return result;
                }
            }
        }
        /// <summary>
        /// Per-tool queries and settings. Overloads without a number ask about the current tool,
        /// and overloads taking T, H or D send that number as an extra underscore field. Integer
        /// getters use -999 and double getters -999.9 on failure, except GetToolHNumber(), which
        /// uses 999.
        /// </summary>
        public class Tool
        {
            private Skinning m_parent;
            public Tool(Skinning parent)
            {
                m_parent = parent;
            }

            public enum Coolant
            {
                OFF = 0,
                MIST,
                FLOOD,
                UNKNOWN
            };
            public enum SpindleDirection
            {
                OFF = 0,
                CW,
                CCW,
                UNKNOWN
            };
            /// <summary>
            /// Value type, so copies are independent; GetToolLibrary relies on this when it reuses
            /// one instance for every entry.
            /// </summary>
            public struct Info
            {
                public int number;
                public int bin;
                public int h_number;
                public double height_offset;
                public int d_number;
                public double diameter_offset;
                public Coolant coolant;
                public SpindleDirection spindle_direction;
                public int spindle_speed;
                public string description;
            }

            /// <summary>
            /// SetWearAdjustment and GetWearAdjustment send X for TOOL_WEAR_ADJUSTMENT_X and Z for
            /// any other value.
            /// </summary>
            public enum ToolWearAdjustmentType
            {
                TOOL_WEAR_ADJUSTMENT_X = 0,
                TOOL_WEAR_ADJUSTMENT_Z,
            };

            /// <summary>
            /// Current tool number as an integer, -999 on failure.
            /// </summary>
            public ReturnCode GetToolNumber(out int tool_number)
            {
                string command = "TOOL_GetToolNumber";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    tool_number = -999;
                    return result;
                }
                tool_number = Convert.ToInt32(value);
                return result;
            }
            /// <summary>
            /// Current height offset number as an integer, -999 on failure.
            /// </summary>
            public ReturnCode GetCurrentHeightOffsetNumber(out int height_offset_number)
            {
                string command = "TOOL_GetCurrentHeightOffsetNumber";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    height_offset_number = -999;
                    return result;
                }
                height_offset_number = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// Fills each field from a separate query about the current tool, so the result takes
            /// nine round trips, and the fields may reflect different moments. Return codes are
            /// ignored, so a failed field keeps its sentinel. number is never set and stays 0.
            /// </summary>
            public Info GetToolInfo()
            {
                Info Tinfo = new Info();
                GetToolBin(out Tinfo.bin);
                GetToolHNumber(out Tinfo.h_number);
                GetHeightOffsetAmount(out Tinfo.height_offset);
                GetToolDNumber(out Tinfo.d_number);
                GetDiameterOffsetAmount(out Tinfo.diameter_offset);
                GetCoolant(out Tinfo.coolant);
                GetToolSpindleDirection(out Tinfo.spindle_direction);
                GetToolSpindleSpeed(out Tinfo.spindle_speed);
                GetToolDescription(out Tinfo.description);
                return Tinfo;
            }

            /// <summary>
            /// Per-tool form. The height and diameter offsets are looked up by the H and D numbers
            /// read just before, so those two queries must stay after GetToolHNumber and
            /// GetToolDNumber. A failed H or D read sends -999 as the offset number. number stays 0
            /// here too.
            /// </summary>
            public Info GetToolInfo(int t)
            {
                Info Tinfo = new Info();
                GetToolBin(t, out Tinfo.bin);
                GetToolHNumber(t, out Tinfo.h_number);
                GetHeightOffsetAmount(Tinfo.h_number, out Tinfo.height_offset);
                GetToolDNumber(t, out Tinfo.d_number);
                GetDiameterOffsetAmount(Tinfo.d_number, out Tinfo.diameter_offset);
                GetCoolant(t, out Tinfo.coolant);
                GetToolSpindleDirection(t, out Tinfo.spindle_direction);
                GetToolSpindleSpeed(t, out Tinfo.spindle_speed);
                GetToolDescription(t, out Tinfo.description);
                return Tinfo;
            }

            /// <summary>
            /// Expects "SUCCESS_" followed by records, each starting with the three characters
            /// backslash, a and colon. Each record has ten underscore fields: number, bin, H
            /// number, height offset, D number, diameter offset, coolant code, spindle code, speed
            /// and description. Coolant codes 7, 8 and 9 map to MIST, FLOOD and OFF, spindle codes
            /// 3, 4 and 5 to CW, CCW and OFF, as in the M-code numbers. Other codes give UNKNOWN.
            /// </summary>
            public ReturnCode GetToolLibrary(out List<Info> ToolLibrary)
            {
                string command = "TOOL_GetToolLibrary";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response);
                Info tempInfo = new Info();
                List<Info> tempLibrary = new List<Info>();
                if (result != ReturnCode.SUCCESS)
                {
                    ToolLibrary = tempLibrary;
                    return result;
                }
                // Removes exactly eight characters, the length of "SUCCESS_". The text then starts
                // with the record marker, which is why the first split piece is empty and removed
                // below.
                response = response.Remove(0, 8);                         // remove the SUCCESS_ from the string
                List<String> libraryResponse = response.Split(new string[] { "\\a:" }, StringSplitOptions.None).ToList<String>();
                if (libraryResponse.Count == 0)
                {
                    ToolLibrary = tempLibrary;
                    return ReturnCode.ERROR_UNKNOWN;
                }
                libraryResponse.RemoveAt(0);                    //  remove the empty string at the front
                for (int i = 0; i < libraryResponse.Count; i++)
                {
                    List<string> toolResponse = libraryResponse[i].Split(new char[] { '_' }).ToList<String>();
                    // Any field that fails to convert throws out of this method, so one malformed
                    // record ends the whole call.
                    tempInfo.number = Convert.ToInt32(toolResponse[0]);
                    tempInfo.bin = Convert.ToInt32(toolResponse[1]);
                    tempInfo.h_number = Convert.ToInt32(toolResponse[2]);
                    tempInfo.height_offset = Convert.ToDouble(toolResponse[3]);
                    tempInfo.d_number = Convert.ToInt32(toolResponse[4]);
                    tempInfo.diameter_offset = Convert.ToDouble(toolResponse[5]);
                    if (Convert.ToInt32(toolResponse[6]) == 7)
                        tempInfo.coolant = Coolant.MIST;
                    else if (Convert.ToInt32(toolResponse[6]) == 8)
                        tempInfo.coolant = Coolant.FLOOD;
                    else if (Convert.ToInt32(toolResponse[6]) == 9)
                        tempInfo.coolant = Coolant.OFF;
                    else
                        tempInfo.coolant = Coolant.UNKNOWN;
                    if (Convert.ToInt32(toolResponse[7]) == 3)
                        tempInfo.spindle_direction = SpindleDirection.CW;
                    else if (Convert.ToInt32(toolResponse[7]) == 4)
                        tempInfo.spindle_direction = SpindleDirection.CCW;
                    else if (Convert.ToInt32(toolResponse[7]) == 5)
                        tempInfo.spindle_direction = SpindleDirection.OFF;
                    else
                        tempInfo.spindle_direction = SpindleDirection.UNKNOWN;
                    tempInfo.spindle_speed = Convert.ToInt32(toolResponse[8]);
                    // A description containing an underscore is cut at that underscore, since only
                    // the tenth piece is kept.
                    tempInfo.description = toolResponse[9];
                    // Add stores a copy of the struct, so overwriting tempInfo for the next record
                    // leaves earlier entries intact.
                    tempLibrary.Add(tempInfo);
                }
                ToolLibrary = tempLibrary;
                return result;
            }

            /// <summary>
            /// The description comes from FromString's value, so only the text before its first
            /// underscore is returned.
            /// </summary>
            public ReturnCode GetToolDescription(out string description)
            {
                string command = "TOOL_GetToolDescription";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    description = "";
                    return result;
                }
                description = value;
                return result;
            }

            /// <summary>
            /// Same as the current-tool form with the tool number appended, as in
            /// "TOOL_GetToolDescription_3".
            /// </summary>
            public ReturnCode GetToolDescription(int i, out string description)
            {
                string command = "TOOL_GetToolDescription_" + i.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    description = "";
                    return result;
                }
                description = value;
                return result;
            }

            /// <summary>
            /// Height offset of the current tool as a double, -999.9 on failure.
            /// </summary>
            public ReturnCode GetHeightOffsetAmount(out double height_offset_amount)
            {
                string command = "TOOL_GetHeightOffsetAmount";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    height_offset_amount = -999.9;
                    return result;
                }
                height_offset_amount = Convert.ToDouble(value);
                return result;
            }

            /// <summary>
            /// H is a height offset number, not a tool number, so "TOOL_GetHeightOffsetAmount_5"
            /// asks for offset 5.
            /// </summary>
            public ReturnCode GetHeightOffsetAmount(int H, out double height_offset_amount)
            {
                string command = "TOOL_GetHeightOffsetAmount_" + H.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    height_offset_amount = -999.9;
                    return result;
                }
                height_offset_amount = Convert.ToDouble(value);
                return result;

            }

            /// <summary>
            /// Diameter offset of the current tool as a double, -999.9 on failure.
            /// </summary>
            public ReturnCode GetDiameterOffsetAmount(out double diameter_offset_amount)
            {
                string command = "TOOL_GetDiameterOffsetAmount";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    diameter_offset_amount = -999.9;
                    return result;
                }
                diameter_offset_amount = Convert.ToDouble(value);
                return result;
            }

            /// <summary>
            /// D is a diameter offset number, not a tool number.
            /// </summary>
            public ReturnCode GetDiameterOffsetAmount(int D, out double diameter_offset_amount)
            {
                string command = "TOOL_GetDiameterOffsetAmount_" + D.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    diameter_offset_amount = -999.9;
                    return result;
                }
                diameter_offset_amount = Convert.ToDouble(value);
                return result;
            }

            /// <summary>
            /// Spindle speed of the current tool, read as an integer; a decimal reply makes
            /// Convert.ToInt32 throw.
            /// </summary>
            public ReturnCode GetToolSpindleSpeed(out int tool_spindle_speed)
            {
                string command = "TOOL_GetSpindleSpeed";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    tool_spindle_speed = -999;
                    return result;
                }
                tool_spindle_speed = Convert.ToInt32(value);
                return result;
            }
            /// <summary>
            /// Same as the current-tool form for tool T.
            /// </summary>
            public ReturnCode GetToolSpindleSpeed(int T, out int tool_spindle_speed)
            {
                string command = "TOOL_GetSpindleSpeed_" + T.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    tool_spindle_speed = -999;
                    return result;
                }
                tool_spindle_speed = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// Maps the words OFF, MIST and FLOOD, the same words SetCoolant sends; anything else
            /// gives UNKNOWN.
            /// </summary>
            public ReturnCode GetCoolant(out Coolant coolant)
            {
                string command = "TOOL_GetCoolant";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    coolant = Coolant.UNKNOWN;
                    return result;
                }
                if (value == "OFF")
                {
                    coolant = Coolant.OFF;
                    return result;
                }
                else if (value == "MIST")
                {
                    coolant = Coolant.MIST;
                    return result;
                }
                else if (value == "FLOOD")
                {
                    coolant = Coolant.FLOOD;
                    return result;
                }
                else
                {
                    coolant = Coolant.UNKNOWN;
                    return result;
                }
            }
            /// <summary>
            /// Per-tool form of GetCoolant with the same word mapping.
            /// </summary>
            public ReturnCode GetCoolant(int T, out Coolant coolant)
            {
                string command = "TOOL_GetCoolant_" + T.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    coolant = Coolant.UNKNOWN;
                    return result;
                }
                if (value == "OFF")
                {
                    coolant = Coolant.OFF;
                    return result;
                }
                else if (value == "MIST")
                {
                    coolant = Coolant.MIST;
                    return result;
                }
                else if (value == "FLOOD")
                {
                    coolant = Coolant.FLOOD;
                    return result;
                }
                else
                {
                    coolant = Coolant.UNKNOWN;
                    return result;
                }
            }

            /// <summary>
            /// Maps OFF, CW and CCW, the same words SetSpindleDirection sends; anything else gives
            /// UNKNOWN.
            /// </summary>
            public ReturnCode GetToolSpindleDirection(out SpindleDirection spindle_direction)
            {
                string command = "TOOL_GetSpindleDirection";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    spindle_direction = SpindleDirection.UNKNOWN;
                    return result;
                }
                if (value == "OFF")
                {
                    spindle_direction = SpindleDirection.OFF;
                    return result;
                }
                else if (value == "CW")
                {
                    spindle_direction = SpindleDirection.CW;
                    return result;
                }
                else if (value == "CCW")
                {
                    spindle_direction = SpindleDirection.CCW;
                    return result;
                }
                else
                {
                    spindle_direction = SpindleDirection.UNKNOWN;
                    return result;
                }
            }
            /// <summary>
            /// Per-tool form of GetToolSpindleDirection with the same word mapping.
            /// </summary>
            public ReturnCode GetToolSpindleDirection(int T, out SpindleDirection spindle_direction)
            {
                string command = "TOOL_GetSpindleDirection_" + T.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    spindle_direction = SpindleDirection.UNKNOWN;
                    return result;
                }
                if (value == "OFF")
                {
                    spindle_direction = SpindleDirection.OFF;
                    return result;
                }
                else if (value == "CW")
                {
                    spindle_direction = SpindleDirection.CW;
                    return result;
                }
                else if (value == "CCW")
                {
                    spindle_direction = SpindleDirection.CCW;
                    return result;
                }
                else
                {
                    spindle_direction = SpindleDirection.UNKNOWN;
                    return result;
                }
            }


            /// <summary>
            /// Current tool bin as an integer, -999 on failure.
            /// </summary>
            public ReturnCode GetToolBin(out int bin)
            {
                string command = "TOOL_GetToolBin";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    bin = -999;
                    return result;
                }
                bin = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// Bin of tool T, -999 on failure.
            /// </summary>
            public ReturnCode GetToolBin(int T, out int bin)
            {
                string command = "TOOL_GetToolBin_" + T.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    bin = -999;
                    return result;
                }
                bin = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// Writes the fields one command at a time in this fixed order and stops at the first
            /// non-success code, which it returns. Fields written before the failure stay changed.
            /// Tinfo.number is not used, since the tool is chosen by T.
            /// </summary>
            public ReturnCode SetToolInfo(int T, Info Tinfo)
            {
                ReturnCode error;
                error = SetBinNumber(T, Tinfo.bin);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetCoolant(T, Tinfo.coolant);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetToolDiameterOffsetAmout(T, Tinfo.diameter_offset);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetToolHeightOffsetAmout(T, Tinfo.height_offset);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetToolHNumber(T, Tinfo.h_number);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetToolDNumber(T, Tinfo.d_number);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetSpindleDirection(T, Tinfo.spindle_direction);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetSpindleSpeed(T, Tinfo.spindle_speed);
                if (error != ReturnCode.SUCCESS)
                    return error;
                error = SetToolDescription(T, Tinfo.description);
                if (error != ReturnCode.SUCCESS)
                    return error;
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Sends tool and bin as integers, for example "TOOL_SetBinNumber_3_12".
            /// </summary>
            public ReturnCode SetBinNumber(int T, int value)
            {
                string command = "TOOL_SetBinNumber_" + T.ToString() + "_" + value.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
            /// <summary>
            /// Sends the enum member name as text, so FLOOD on tool 3 gives
            /// "TOOL_SetCoolant_3_FLOOD", the word GetCoolant reads back.
            /// </summary>
            public ReturnCode SetCoolant(int T, Coolant type)
            {
                string command = "TOOL_SetCoolant_" + T.ToString() + "_" + type.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
            /// <summary>
            /// Offset amounts go out with plain ToString after the tool number.
            /// </summary>
            public ReturnCode SetToolHeightOffsetAmout(int T, double value)
            {
                string command = "TOOL_SetToolHeightOffsetAmount_" + T.ToString() + "_" + value.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
            public ReturnCode SetToolDiameterOffsetAmout(int T, double value)
            {
                string command = "TOOL_SetToolDiameterOffsetAmount_" + T.ToString() + "_" + value.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
            /// <summary>
            /// Sends the enum name, such as "CW", matching the words GetToolSpindleDirection reads.
            /// </summary>
            public ReturnCode SetSpindleDirection(int T, SpindleDirection dir)
            {
                string command = "TOOL_SetSpindleDirection_" + T.ToString() + "_" + dir.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
            /// <summary>
            /// Takes a long, so an int speed from Info converts implicitly.
            /// </summary>
            public ReturnCode SetSpindleSpeed(int T, long speed)
            {
                string command = "TOOL_SetSpindleSpeed_" + T.ToString() + "_" + speed.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// The description is appended as is, followed by the save-flag suffix. A description
            /// containing an underscore comes back from GetToolDescription only up to that
            /// underscore.
            /// </summary>
            public ReturnCode SetToolDescription(int T, string description)
            {
                string command = "TOOL_SetToolDescription_" + T.ToString() + "_" + description;
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// Sets the D number, the key that GetToolInfo(int) then uses for the diameter offset
            /// lookup.
            /// </summary>
            public ReturnCode SetToolDNumber(int T, int dia)
            {
                string command = "TOOL_SetToolDNumber_" + T.ToString() + "_" + dia.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// Sets the H number, the key that GetToolInfo(int) then uses for the height offset
            /// lookup.
            /// </summary>
            public ReturnCode SetToolHNumber(int T, int height)
            {
                string command = "TOOL_SetToolHNumber_" + T.ToString() + "_" + height.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }


            /// <summary>
            /// The failure sentinel here is 999, unlike the -999 of the overload taking T.
            /// </summary>
            public ReturnCode GetToolHNumber(out int h_number)
            {
                string command = "TOOL_GetToolHNumber";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    h_number = 999;
                    return result;
                }
                h_number = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// H number of tool T, -999 on failure.
            /// </summary>
            public ReturnCode GetToolHNumber(int T, out int h_number)
            {
                string command = "TOOL_GetToolHNumber_" + T.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    h_number = -999;
                    return result;
                }
                h_number = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// Current tool D number, -999 on failure.
            /// </summary>
            public ReturnCode GetToolDNumber(out int d_number)
            {
                string command = "TOOL_GetToolDNumber";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    d_number = -999;
                    return result;
                }
                d_number = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// D number of tool T, -999 on failure.
            /// </summary>
            public ReturnCode GetToolDNumber(int T, out int d_number)
            {
                string command = "TOOL_GetToolDNumber_" + T.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    d_number = -999;
                    return result;
                }
                d_number = Convert.ToInt32(value);
                return result;
            }

            /// <summary>
            /// Example: tool 5, X and 0.001 send "TOOL_SetWearAdjustment_5_X_0.0010". The value
            /// always has four decimals.
            /// </summary>
            public ReturnCode SetWearAdjustment(int T, ToolWearAdjustmentType type, double value)
            {
                string command = "TOOL_SetWearAdjustment_" + T.ToString() + "_" + ((type == ToolWearAdjustmentType.TOOL_WEAR_ADJUSTMENT_X) ? "X" : "Z");
                command += "_" + value.ToString("F4");
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// Same command layout as SetWearAdjustment without the value, and -999.9 on failure.
            /// </summary>
            public ReturnCode GetWearAdjustment(int T, ToolWearAdjustmentType type, out double value)
            {
                string command = "TOOL_GetWearAdjustment_" + T.ToString() + "_" + ((type == ToolWearAdjustmentType.TOOL_WEAR_ADJUSTMENT_X) ? "X" : "Z");
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string data);
                if (result != ReturnCode.SUCCESS)
                {
                    value = -999.9;
                    return result;
                }
                value = Convert.ToDouble(data);
                return result;
            }
        }

        /// <summary>
        /// Work coordinate system selection and origin and reference values. GetActiveWcs subtracts
        /// 1 from the reply, so a reply of 1 maps to WCS_1, whose value is 0.
        /// </summary>
        public class Wcs
        {
            private Skinning m_parent;
            public Wcs(Skinning parent)
            {
                m_parent = parent;
            }

            public enum WCS
            {
                WCS_1 = 0,
                WCS_2,
                WCS_3,
                WCS_4,
                WCS_5,
                WCS_6,
                WCS_7,
                WCS_8,
                WCS_9,
                WCS_10,
                WCS_11,
                WCS_12,
                WCS_13,
                WCS_14,
                WCS_15,
                WCS_16,
                WCS_17,
                WCS_18,
                WCS_UNKNOWN
            };

            /// <summary>
            /// Example: "SUCCESS_3" gives WCS_3. The cast does no range check, so a reply of 19
            /// becomes WCS_UNKNOWN and larger numbers become unnamed values.
            /// </summary>
            public ReturnCode GetActiveWcs(out WCS wcs_number)
            {
                string command = "WCS_WcsGetActive";
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    wcs_number = WCS.WCS_UNKNOWN;
                    return result;
                }
                wcs_number = (WCS)(Convert.ToInt16(value) - 1);
                return result;
            }

            /// <summary>
            /// Origin of one axis. The axis number is sent as given, with no system number.
            /// </summary>
            public ReturnCode GetWorkpieceOrigin(int axis, out double origin)
            {
                string command = "WCS_WcsGetOrigin_" + axis.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    origin = -999.9;
                    return result;
                }
                origin = Convert.ToDouble(value);
                return result;
            }

            /// <summary>
            /// Example: wcs 2 and axis 0 send "WCS_WcsGetOrigin_2_0"; failure yields -999.9.
            /// </summary>
            public ReturnCode GetWorkpieceOrigin(int wcs, int axis, out double origin)
            {
                string command = "WCS_WcsGetOrigin_" + wcs.ToString() + "_" + axis.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    origin = -999.9;
                    return result;
                }
                origin = Convert.ToDouble(value);
                return result;
            }

            /// <summary>
            /// ret and axis are sent as given, in that order.
            /// </summary>
            public ReturnCode GetWorkpieceReference(int ret, int axis, out double reference)
            {
                string command = "WCS_WcsGetReference_" + ret.ToString() + "_" + axis.ToString();
                m_parent.SendAndReceive(command, out string response);
                ReturnCode result = FromString(response, out string value);
                if (result != ReturnCode.SUCCESS)
                {
                    reference = -999.9;
                    return result;
                }
                reference = Convert.ToDouble(value);
                return result;
            }

            /// <summary>
            /// Steps the selection forward; the reply carries only a code.
            /// </summary>
            public ReturnCode SelectNextWcs()
            {
                string command = "WCS_WcsSelectNext";
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// Steps the selection back; the reply carries only a code.
            /// </summary>
            public ReturnCode SelectPrevWcs()
            {
                string command = "WCS_WcsSelectPrev";
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// The point goes out with plain ToString after ret and axis.
            /// </summary>
            public ReturnCode SetWorkpieceReference(int ret, int axis, double point)
            {
                string command = "WCS_WcsSetReference_" + ret.ToString() + "_" + axis.ToString() + "_" + point.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            /// <summary>
            /// The three overloads send the same command with zero, one or two extra fields. No
            /// coordinate value is sent, so the origin that gets set is chosen by the other
            /// process.
            /// </summary>
            public ReturnCode SetWorkpieceOrigin()
            {
                string command = "WCS_WcsSetOrigin";
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            public ReturnCode SetWorkpieceOrigin(int axis)
            {
                string command = "WCS_WcsSetOrigin_" + axis.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }

            public ReturnCode SetWorkpieceOrigin(int wcs, int axis)
            {
                string command = "WCS_WcsSetOrigin_" + wcs.ToString() + "_" + axis.ToString();
                m_parent.SendAndReceive(command, out string response);
                return FromString(response);
            }
        }
    }
}
