/*
 * Client for a CNC control program reached over named pipes. The constructor connects a request
 * pipe and a separate inbound pipe, then builds one helper object per request area, and every
 * helper keeps a reference back to this instance. Each helper call packs its arguments into an
 * object array; SendAndReceive or SendAndReceiveRaw settles the save flag, InitPacket marshals the
 * matching fixed-layout struct, and SendAndReceiveCommon writes it and reads one fixed-size reply
 * while holding m_mutex, so exchanges from several threads do not interleave. Helpers parse the
 * reply text themselves and substitute a sentinel such as -999.9 when a request fails. Messages
 * the controller pushes arrive on the listener pipe, read by a background thread started with
 * StartListening; they are raised through MessageReceived, and those left unhandled are queued for
 * TryPopUnhandledMessage. BurstMode suppresses per-request saving until it is switched off, which
 * sends one save request.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Net;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace MivoLor
{
    /// <summary>
    /// One instance owns both pipe connections and every per-area helper. The helpers are nested
    /// classes, so they can call the private send methods through their m_parent reference.
    /// </summary>
    public class CNCPipe
    {
        /// <summary>
        /// Helper objects set by CreateSubClasses on every constructor path, including failed
        /// connections, so callers can use them at once; when the pipes did not connect, their
        /// requests return ERROR_PIPE_IS_BROKEN instead of throwing.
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
        public InboundComm inbound_communications;

        /// <summary>
        /// Revision the controller reports, filled once at the end of a successful connection: -1
        /// when that query fails or its reply is not an integer, and left at 0 when the pipes never
        /// connected.
        /// </summary>
        public int CNC12BuildRevision;

        /// <summary>
        /// True only once both pipes have connected. SendAndReceiveCommon and StartListening test
        /// it before touching the reader, writer, mutexes or listener pipe, which stay null after a
        /// failed connection.
        /// </summary>
        private bool m_constructed;
        /// <summary>
        /// While true, SendAndReceive defaults the save flag to 0, so changes are not persisted
        /// request by request; switching BurstMode off sends one save request.
        /// </summary>
        private bool m_burst;
        /// <summary>
        /// Request and reply pipe. Every request is written and every reply read on this stream
        /// through m_writer and m_reader.
        /// </summary>
        private NamedPipeClientStream m_system_pipe;
        /// <summary>
        /// Inbound pipe read only by the listener thread through its own BinaryReader, never by the
        /// request path.
        /// </summary>
        private NamedPipeClientStream m_listener_pipe;
        /// <summary>
        /// Reader and writer both wrap m_system_pipe with leaveOpen true and UTF-8 encoding, and
        /// are used only inside the m_mutex lock.
        /// </summary>
        private BinaryReader m_reader;
        private BinaryWriter m_writer;
        /// <summary>
        /// Serializes each write-then-read exchange, so that the reply read after a write belongs
        /// to that thread's request.
        /// </summary>
        private Mutex m_mutex;
        /// <summary>
        /// Guards the unhandled-message queue. The queue is concurrent already, but this lock keeps
        /// Listen's enqueue-and-trim step and the drain in ClearUnhandledMessages from running
        /// inside each other.
        /// </summary>
        private Mutex m_message_mutex;
        /// <summary>
        /// Thread running Listen; replaced on each StartListening call and joined by StopListening.
        /// </summary>
        private Thread listenerThread;
        /// <summary>
        /// Loop condition for Listen, cleared by StopListening; it is read only between messages.
        /// </summary>
        private bool listenForMessages;

        /// <summary>
        /// Messages that no MessageReceived handler marked as handled, oldest first. Listen trims
        /// it so it holds at most 1000.
        /// </summary>
        private ConcurrentQueue<InboundComm.CommPacket> unhandledMessage = new ConcurrentQueue<InboundComm.CommPacket>();

        /// <summary>
        /// Raised on the listener thread, not on the caller's thread. A handler that sets Handled
        /// keeps the message out of the unhandled queue.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        /// <summary>
        /// Raised on the listener thread when a read fails, or on the calling thread when a request
        /// exchange throws; in the second case handlers run while m_mutex is held.
        /// </summary>
        public event EventHandler<PipeDisconnectedEventArgs> PipeDisconnected;

        /// <summary>
        /// Takes the second space-separated token of RepoInfo.RepoURL, drops its first character
        /// and parses the rest as an int, so a token such as r57 gives 57. It throws when there is
        /// no second token or the remainder is not a number.
        /// </summary>
        public int APIBuildRevision
        {
            get
            {
                return Convert.ToInt32(RepoInfo.RepoURL.Split(' ')[1].Substring(1));
            }
        }

        /// <summary>
        /// Connects through the skinning pipes; each connect attempt lasts 200 ms multiplied by
        /// timeout.
        /// </summary>
        public CNCPipe(int timeout = 1) : this(false, timeout)
        {
        }

        /// <summary>
        /// Same as the timeout constructor with timeout 1: skinning pipes only, 200 ms per attempt.
        /// </summary>
        public CNCPipe() : this(false, 1)
        {
        }

        /// <summary>
        /// Searches the system pipe names in order and keeps the first that connects, starting at
        /// index 0 when useVcpPipe is set and at index 1 otherwise, then searches the listener
        /// names the same way from the same start index. The listener search does not follow the
        /// index the system pipe succeeded on. If either search finds nothing, the helpers are
        /// still created but the instance stays unconnected.
        /// </summary>
        public CNCPipe(bool useVcpPipe = false, int timeout = 1)
        {
            // Starts true; every failed connect attempt clears it, and only the assignment at the
            // end of the full success path sets it true again.
            m_constructed = true;

            string[] systemPipeNames = new string[] { "CNC12_VIRTUAL_CONTROL_PANEL", "CNC12_SKINNING_1", "CNC12_SKINNING_2", "CNC12_SKINNING_3", "CNC12_SKINNING_4" };
            string[] listenerPipeNames = new string[] { "OUT_CNC12_VIRTUAL_CONTROL_PANEL", "OUT_CNC12_SKINNING_1", "OUT_CNC12_SKINNING_2", "OUT_CNC12_SKINNING_3", "OUT_CNC12_SKINNING_4" };

            bool connected = false;
            // Index 0 is the virtual control panel pipe; without useVcpPipe it is skipped and the
            // four skinning pipes are tried in order.
            int pipeIndex = useVcpPipe ? 0 : 1;
            while (!connected && pipeIndex < systemPipeNames.Length)
            {
                m_system_pipe = new NamedPipeClientStream(systemPipeNames[pipeIndex]);
                try
                {
                    // 1000 / 5 = 200 ms per name, multiplied by timeout. With timeout 1 and start
                    // index 1, the system search waits at most 4 × 200 = 800 ms before giving up;
                    // timeout 3 gives 600 ms per name.
                    int connectTimeout = 1000 / systemPipeNames.Length;
                    // Connect throws TimeoutException when the server is not available in time;
                    // any exception counts as a failure and moves on to the next name.
                    m_system_pipe.Connect(connectTimeout * timeout);
                    connected = true;
                }
                catch (Exception)
                {
                    // Cleared even when a later name succeeds; the flag becomes true again only if
                    // both searches end in a connection.
                    m_constructed = false;
                    connected = false;
                    pipeIndex++;
                }
            }

            // No system pipe connected. Helpers are built so the public fields are usable, while
            // the reader, writer and mutexes stay null; SendAndReceiveCommon returns before
            // reaching them because m_constructed is false here.
            if (!connected)
            {
                CreateSubClasses();
                return;
            }

            // The listener search restarts from the same first index, independently of which
            // system pipe name connected.
            connected = false;
            pipeIndex = useVcpPipe ? 0 : 1;
            while (!connected && pipeIndex < listenerPipeNames.Length)
            {
                m_listener_pipe = new NamedPipeClientStream(listenerPipeNames[pipeIndex]);
                try
                {
                    int connectTimeout = 1000 / listenerPipeNames.Length;
                    m_listener_pipe.Connect(connectTimeout * timeout);
                    connected = true;
                }
                catch (Exception)
                {
                    m_constructed = false;
                    connected = false;
                    pipeIndex++;
                }
            }

            // Listener pipe failed even though the system pipe is open; m_constructed is already
            // false, so the open system pipe is never used by this instance.
            if (!connected)
            {
                CreateSubClasses();
                return;
            }

            // Created before CreateSubClasses because the Job constructor sends a request. That
            // request is sent only if m_constructed is still true, meaning no connect attempt
            // failed; otherwise Job keeps an empty working directory and fetches it again on its
            // first RunCommand(command).
            m_reader = new BinaryReader(m_system_pipe, Encoding.UTF8, true);
            m_writer = new BinaryWriter(m_system_pipe, Encoding.UTF8, true);
            // Both mutexes are created unnamed, so they are local to this process and to this
            // instance.
            m_mutex = new Mutex();
            m_message_mutex = new Mutex();

            CreateSubClasses();
            // Runs before the final assignment below. If any connect attempt failed earlier,
            // m_constructed is still false at this point, the request returns ERROR_PIPE_IS_BROKEN
            // and the revision is set to -1.
            GetCNC12BuildRevision();

            m_constructed = true;
            m_burst = false;
        }

        /// <summary>
        /// Builds one helper per request area, each storing this instance. Because Job's
        /// constructor queries a system variable, this call must come after the reader and writer
        /// exist when a connection was made.
        /// </summary>
        private void CreateSubClasses()
        {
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
            inbound_communications = new InboundComm(this);
        }

        /// <summary>
        /// True only after both pipes connected. It is not cleared by a later pipe failure, which
        /// is reported through PipeDisconnected instead.
        /// </summary>
        public bool IsConstructed()
        {
            return m_constructed;
        }

        /// <summary>
        /// Turning burst mode on only changes the default save flag that SendAndReceive uses.
        /// Turning it off, even when it is already off, also sends a State Save request.
        /// </summary>
        public bool BurstMode
        {
            get
            {
                return m_burst;
            }
            set
            {
                // The save request is sent before m_burst changes, so its own save flag comes from
                // the old value: 0 when leaving burst mode and 1 when the mode was already off.
                // The code itself is an enum, not a string, so no suffix is added.
                if (!value)
                {
                    string Message;
                    SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.Save, out Message);
                }
                m_burst = value;
            }
        }

        /// <summary>
        /// Sets CNC12BuildRevision from a Sys request whose reply text must parse as an int; a
        /// failed request or a non-numeric reply both give -1.
        /// </summary>
        private void GetCNC12BuildRevision()
        {
            string Message;
            int revision;
            if (SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetCNC12BuildRevision, out Message) == ReturnCode.SUCCESS && int.TryParse(Message, out revision))
            {
                CNC12BuildRevision = revision;
                return;
            }
            CNC12BuildRevision = -1;
        }

        /// <summary>
        /// Settles the save flag before sending. When save is not given it is the inverse of burst
        /// mode, so outside burst mode each request asks the controller to persist its change. A
        /// string body gets the flag appended as text, so "abc" becomes "abc_1" with saving on; any
        /// other body carries the flag in its packet's save field instead.
        /// </summary>
        private ReturnCode SendAndReceive(ClassType classType, PacketType packetType, object packetMessage, out string response, bool? save = null)
        {
            if (!save.HasValue)
            {
                save = !m_burst;
            }

            if (packetMessage is string)
            {
                packetMessage = packetMessage.ToString() + "_" + (save.Value ? "1" : "0");
            }

            return SendAndReceiveCommon(classType, packetType, packetMessage, save.Value, out response);
        }

        /// <summary>
        /// Same exchange with the save flag fixed at 0 and no text suffix, whatever the burst mode;
        /// used for actions and queries where saving does not apply.
        /// </summary>
        private ReturnCode SendAndReceiveRaw(ClassType classType, PacketType packetType, object packetMessage, out string response)
        {
            return SendAndReceiveCommon(classType, packetType, packetMessage, false, out response);
        }

        /// <summary>
        /// Shared exchange: build the packet, then under m_mutex write it and read the fixed-size
        /// reply that matches its type. The response defaults to PIPEISBROKEN, so a caller that
        /// parses it after a failure sees that text rather than null.
        /// </summary>
        private ReturnCode SendAndReceiveCommon(ClassType classType, PacketType packetType, object packetMessage, bool save, out string response)
        {
            // STATUS_UNKNOWN is what the method returns when the exchange throws, because the
            // catch does not set retVal.
            ReturnCode retVal = ReturnCode.STATUS_UNKNOWN;
            response = "PIPEISBROKEN";

            // Unconnected instances fail here before any pipe object is touched, since those
            // objects are null in that case.
            if (!m_constructed)
            {
                return ReturnCode.ERROR_PIPE_IS_BROKEN;
            }

            // Built outside the lock, which covers only the pipe exchange. A packet type with no
            // case in InitPacket yields an empty array, and a wrongly typed argument array throws
            // here, before the mutex is taken.
            byte[] packet = InitPacket(classType, packetType, packetMessage, save);

            // Blocks until no other thread is mid-exchange. A Mutex is owned per thread, so a
            // PipeDisconnected handler that sends a request from inside the catch below acquires
            // it again instead of waiting on itself.
            m_mutex.WaitOne();
            try
            {
                m_writer.Write(packet);
                // Pushes the whole request out before the blocking read of the reply.
                m_writer.Flush();

                // The reply layout depends only on the packet type: every type listed here answers
                // with a ReturnPacket, and LargePacket answers with the bigger
                // ReturnToolLibraryPacket. Each read consumes exactly the marshaled size of that
                // struct, so a type placed in the wrong group would leave the stream misaligned
                // for every later reply.
                switch (packetType)
                {
                    case PacketType.GeneralPacket:
                    case PacketType.PLCDataPacket:
                    case PacketType.AxisGetPacket:
                    case PacketType.AxisDoublePacket:
                    case PacketType.AxisCharPacket:
                    case PacketType.AxisRatePacket:
                    case PacketType.AxisDirectionPacket:
                    case PacketType.AxisIntPacket:
                    case PacketType.AxisBoolPacket:
                    case PacketType.RegularPacket:
                    case PacketType.IntPacket:
                    case PacketType.IntIntPacket:
                    case PacketType.IntDoublePacket:
                    case PacketType.IntIntDoublePacket:
                    case PacketType.StringPacket:
                    case PacketType.ToolLibraryPacket:
                    case PacketType.IntLongPacket:
                    case PacketType.IntStringPacket:
                    case PacketType.DoubleDoublePacket:
                    case PacketType.IntIntIntPacket:
                    case PacketType.IntIntStringPacket:
                    case PacketType.BoolPacket:
                    case PacketType.DoublePacket:
                    case PacketType.SetWatchListPacket:
                    case PacketType.DoubleBoolIntPacket:
                        ReturnPacket returnPacket = ByteArrayToStructure<ReturnPacket>(m_reader.ReadBytes(Marshal.SizeOf<ReturnPacket>()));
                        response = returnPacket.Message;
                        retVal = returnPacket.returnCode;
                        break;
                    // LargePacket sends the same small body as RegularPacket; only the reply
                    // differs, a larger struct whose Message holds longer text such as the tool
                    // library or the message window contents.
                    case PacketType.LargePacket:
                        ReturnToolLibraryPacket largePacket = ByteArrayToStructure<ReturnToolLibraryPacket>(m_reader.ReadBytes(Marshal.SizeOf<ReturnToolLibraryPacket>()));
                        response = largePacket.Message;
                        retVal = largePacket.returnCode;
                        break;
                    // Reached only for a type with no reply shape. The empty packet from
                    // InitPacket has already been written, and returning here still releases the
                    // mutex through finally.
                    default:
                        return ReturnCode.ERROR_INVALID_ARGUMENT;
                }
            }
            catch (Exception)
            {
                // Any I/O or marshaling failure ends up here: the response goes back to
                // PIPEISBROKEN, subscribers are notified and retVal stays STATUS_UNKNOWN.
                // m_constructed is not cleared, so later calls try the pipe again.
                response = "PIPEISBROKEN";
                OnPipeDisconnected();
            }
            finally
            {
                // Released on every path, including the early return for an unknown packet type
                // and the exception path.
                m_mutex.ReleaseMutex();
            }

            return retVal;
        }

        /// <summary>
        /// Marshals a packet struct into unmanaged memory and copies the bytes out, so the result
        /// follows the struct's StructLayout and MarshalAs rules, such as fixed-size strings and
        /// arrays, rather than the managed layout. The buffer is freed in finally even when
        /// marshaling throws.
        /// </summary>
        private static byte[] StructureToByteArray<T>(T structure) where T : struct
        {
            int size = Marshal.SizeOf<T>(structure);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr<T>(structure, buffer, true);
                Marshal.Copy(buffer, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return bytes;
        }

        /// <summary>
        /// Pins the received bytes so their address stays fixed while PtrToStructure reads them
        /// into a new T. Callers pass arrays read with Marshal.SizeOf&lt;T&gt;() as the requested
        /// count.
        /// </summary>
        private static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Turns a request into wire bytes by filling the packet struct that matches packetType.
        /// Every header records the type and dataSize, which is the struct size minus the header
        /// size, i.e. the bytes that follow the header. Argument arrays have a fixed order per type
        /// that must match the casts here: the request code is usually last, AxisGetPacket has it
        /// second, and RegularPacket takes the bare request code instead of an array.
        /// </summary>
        private static byte[] InitPacket(ClassType classType, PacketType packetType, object packetBody, bool save)
        {
            int headerSize = Marshal.SizeOf<PacketHeader>();
            // 1 or 0, copied into every body that has a save field; GeneralPacket, PLCDataPacket
            // and AxisGetPacket carry none.
            byte saveFlag = Convert.ToByte(save);

            switch (packetType)
            {
                // Body is the text itself, which SendAndReceive may already have suffixed with _1
                // or _0.
                case PacketType.GeneralPacket:
                    {
                        APIPacket packet = new APIPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<APIPacket>() - headerSize;
                        packet.classType = classType;
                        packet.Message = (string)packetBody;
                        return StructureToByteArray(packet);
                    }
                // Raw bytes are copied into a fixed 256-byte field and followed by a zero byte, so
                // data must be shorter than 256 bytes. The 190-byte skinning packet fills indexes
                // 0 to 189 and index 190 is set to 0.
                case PacketType.PLCDataPacket:
                    {
                        PLCDataPacket packet = new PLCDataPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<PLCDataPacket>() - headerSize;
                        packet.classType = classType;
                        byte[] data = (byte[])packetBody;
                        packet.Message = new byte[256];
                        Array.Copy(data, packet.Message, data.Length);
                        packet.Message[data.Length] = 0;
                        return StructureToByteArray(packet);
                    }
                // Used by every axis getter. Arguments are axis, request, optional rate and
                // optional direction; a null rate becomes MAX and a null direction PLUS, so
                // getters that need neither pass null for both.
                case PacketType.AxisGetPacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisGetPacket packet = new AxisGetPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisGetPacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.requestType = (AxisClassRequests)args[1];
                        packet.body.rate = args[2] == null ? Axis.Rate.MAX : (Axis.Rate)args[2];
                        packet.body.direction = args[3] == null ? Axis.Direction.PLUS : (Axis.Direction)args[3];
                        return StructureToByteArray(packet);
                    }
                // Arguments: axis, double value, request. Used by the double-valued axis setters.
                case PacketType.AxisDoublePacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisDoublePacket packet = new AxisDoublePacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisDoublePacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.data = (double)args[1];
                        packet.body.requestType = (AxisClassRequests)args[2];
                        packet.body.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: axis, char, request. Used only by SetLabel.
                case PacketType.AxisCharPacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisCharPacket packet = new AxisCharPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisCharPacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.data = (char)args[1];
                        packet.body.requestType = (AxisClassRequests)args[2];
                        packet.body.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: axis, rate kind, rate value, request; the kind says which of the axis
                // rates the value replaces.
                case PacketType.AxisRatePacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisRatePacket packet = new AxisRatePacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisRatePacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.rateType = (Axis.Rate)args[1];
                        packet.body.rate = (double)args[2];
                        packet.body.requestType = (AxisClassRequests)args[3];
                        packet.body.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: axis, direction, value, request. Used for the limits that differ
                // between plus and minus travel.
                case PacketType.AxisDirectionPacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisDirectionPacket packet = new AxisDirectionPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisDirectionPacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.direction = (Axis.Direction)args[1];
                        packet.body.data = (double)args[2];
                        packet.body.requestType = (AxisClassRequests)args[3];
                        packet.body.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: axis, int value, request. Used for the scales input and deadband.
                case PacketType.AxisIntPacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisIntPacket packet = new AxisIntPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisIntPacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.data = (int)args[1];
                        packet.body.requestType = (AxisClassRequests)args[2];
                        packet.body.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: axis, flag, request. Convert.ToByte on the boxed bool gives 1 for
                // true and 0 for false.
                case PacketType.AxisBoolPacket:
                    {
                        object[] args = (object[])packetBody;
                        AxisBoolPacket packet = new AxisBoolPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<AxisBoolPacket>() - headerSize;
                        packet.classType = classType;
                        packet.body.axis = (Axes)args[0];
                        packet.body.data = Convert.ToByte(args[1]);
                        packet.body.requestType = (AxisClassRequests)args[2];
                        packet.body.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Both types send the same RegularPacket body holding only the request code and
                // save flag. The header's packetType still tells them apart, and
                // SendAndReceiveCommon reads the larger reply for LargePacket.
                case PacketType.RegularPacket:
                case PacketType.LargePacket:
                    {
                        RegularPacket packet = new RegularPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<RegularPacket>() - headerSize;
                        packet.classType = classType;
                        packet.classRequest = (int)packetBody;
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: int value, request. The value may also be a boxed int-based enum,
                // such as a DRO coordinate kind or a PLC bit selector.
                case PacketType.IntPacket:
                    {
                        object[] args = (object[])packetBody;
                        IntPacket packet = new IntPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntPacket>() - headerSize;
                        packet.classType = classType;
                        packet.data = (int)args[0];
                        packet.classRequest = (int)args[1];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: first int, second int, request.
                case PacketType.IntIntPacket:
                    {
                        object[] args = (object[])packetBody;
                        IntIntPacket packet = new IntIntPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntIntPacket>() - headerSize;
                        packet.classType = classType;
                        packet.intTheFirst = (int)args[0];
                        packet.intTheSecond = (int)args[1];
                        packet.classRequest = (int)args[2];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: int, double, request. Used for parameters, tool offsets and numbered
                // system variables.
                case PacketType.IntDoublePacket:
                    {
                        object[] args = (object[])packetBody;
                        IntDoublePacket packet = new IntDoublePacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntDoublePacket>() - headerSize;
                        packet.classType = classType;
                        packet.intData = (int)args[0];
                        packet.doubleData = (double)args[1];
                        packet.classRequest = (int)args[2];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: two ints, a double, request; used for tool wear and workpiece
                // reference and location.
                case PacketType.IntIntDoublePacket:
                    {
                        object[] args = (object[])packetBody;
                        IntIntDoublePacket packet = new IntIntDoublePacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntIntDoublePacket>() - headerSize;
                        packet.classType = classType;
                        packet.intTheFirst = (int)args[0];
                        packet.intTheSecond = (int)args[1];
                        packet.doubleData = (double)args[2];
                        packet.classRequest = (int)args[3];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: text, request. The text is marshaled into the struct's string field;
                // job paths and USB bit lists use it.
                case PacketType.StringPacket:
                    {
                        object[] args = (object[])packetBody;
                        StringPacket packet = new StringPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<StringPacket>() - headerSize;
                        packet.classType = classType;
                        packet.data = (string)args[0];
                        packet.classRequest = (int)args[1];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Copies numberOfTools entries into a fixed array of 200, so the count must not
                // exceed 200 or the length of the passed array; unused slots stay default.
                case PacketType.ToolLibraryPacket:
                    {
                        object[] args = (object[])packetBody;
                        ToolLibraryPacket packet = new ToolLibraryPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<ToolLibraryPacket>() - headerSize;
                        packet.classType = classType;
                        packet.numberOfTools = (int)args[0];
                        packet.classRequest = (int)args[2];
                        packet.tools = new Tool.Info[200];
                        packet.save = saveFlag;
                        Tool.Info[] tools = args[1] as Tool.Info[];
                        for (int i = 0; i < packet.numberOfTools; i++)
                        {
                            packet.tools[i] = tools[i];
                        }
                        return StructureToByteArray(packet);
                    }
                // Arguments: int, long, request; used for the spindle speed, which is a 64-bit
                // value.
                case PacketType.IntLongPacket:
                    {
                        object[] args = (object[])packetBody;
                        IntLongPacket packet = new IntLongPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntLongPacket>() - headerSize;
                        packet.classType = classType;
                        packet.intData = (int)args[0];
                        packet.longData = (long)args[1];
                        packet.classRequest = (int)args[2];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: int, text, request; used for tool descriptions and string system
                // variables.
                case PacketType.IntStringPacket:
                    {
                        object[] args = (object[])packetBody;
                        IntStringPacket packet = new IntStringPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntStringPacket>() - headerSize;
                        packet.classType = classType;
                        packet.intData = (int)args[0];
                        packet.stringData = (string)args[1];
                        packet.classRequest = (int)args[2];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: two doubles, request.
                case PacketType.DoubleDoublePacket:
                    {
                        object[] args = (object[])packetBody;
                        DoubleDoublePacket packet = new DoubleDoublePacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<DoubleDoublePacket>() - headerSize;
                        packet.classType = classType;
                        packet.doubleTheFirst = (double)args[0];
                        packet.doubleTheSecond = (double)args[1];
                        packet.classRequest = (int)args[2];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: three ints, request; used for PLC force state, with the bit type and
                // force state sent as their enum numbers.
                case PacketType.IntIntIntPacket:
                    {
                        object[] args = (object[])packetBody;
                        IntIntIntPacket packet = new IntIntIntPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntIntIntPacket>() - headerSize;
                        packet.classType = classType;
                        packet.intTheFirst = (int)args[0];
                        packet.intTheSecond = (int)args[1];
                        packet.intTheThird = (int)args[2];
                        packet.classRequest = (int)args[3];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: two ints, text, request; used for message window colors and text.
                case PacketType.IntIntStringPacket:
                    {
                        object[] args = (object[])packetBody;
                        IntIntStringPacket packet = new IntIntStringPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<IntIntStringPacket>() - headerSize;
                        packet.classType = classType;
                        packet.intTheFirst = (int)args[0];
                        packet.intTheSecond = (int)args[1];
                        packet.stringData = (string)args[2];
                        packet.classRequest = (int)args[3];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: flag, request. Convert.ToByte on the bool gives 1 or 0.
                case PacketType.BoolPacket:
                    {
                        object[] args = (object[])packetBody;
                        BoolPacket packet = new BoolPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<BoolPacket>() - headerSize;
                        packet.classType = classType;
                        packet.data = Convert.ToByte((bool)args[0]);
                        packet.classRequest = (int)args[1];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: double, request.
                case PacketType.DoublePacket:
                    {
                        object[] args = (object[])packetBody;
                        DoublePacket packet = new DoublePacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<DoublePacket>() - headerSize;
                        packet.classType = classType;
                        packet.data = (double)args[0];
                        packet.classRequest = (int)args[1];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Arguments: double, flag, int, request; used to answer a job's prompt.
                case PacketType.DoubleBoolIntPacket:
                    {
                        object[] args = (object[])packetBody;
                        DoubleBoolIntPacket packet = new DoubleBoolIntPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<DoubleBoolIntPacket>() - headerSize;
                        packet.classType = classType;
                        packet.doubleData = (double)args[0];
                        packet.boolData = Convert.ToByte((bool)args[1]);
                        packet.intData = (int)args[2];
                        packet.classRequest = (int)args[3];
                        packet.save = saveFlag;
                        return StructureToByteArray(packet);
                    }
                // Same pattern as the tool library, with a fixed array of 255 items;
                // watchlistCount must not exceed 255 or the passed array's length.
                case PacketType.SetWatchListPacket:
                    {
                        object[] args = (object[])packetBody;
                        SetWatchListPacket packet = new SetWatchListPacket();
                        packet.header.packetType = packetType;
                        packet.header.dataSize = Marshal.SizeOf<SetWatchListPacket>() - headerSize;
                        packet.classType = classType;
                        packet.watchlistCount = (int)args[0];
                        packet.watchlist = new WatchListItem[255];
                        packet.classRequest = (int)args[2];
                        packet.save = saveFlag;
                        WatchListItem[] items = args[1] as WatchListItem[];
                        for (int i = 0; i < packet.watchlistCount; i++)
                        {
                            packet.watchlist[i] = items[i];
                        }
                        return StructureToByteArray(packet);
                    }
                // Unknown types produce an empty array, which SendAndReceiveCommon still writes
                // before returning ERROR_INVALID_ARGUMENT.
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Starts a background thread reading the listener pipe; as a background thread it does not
        /// keep the process alive. It does nothing when the pipes did not connect, and each call
        /// creates a new thread.
        /// </summary>
        public void StartListening()
        {
            if (!m_constructed)
            {
                return;
            }

            listenForMessages = true;
            listenerThread = new Thread(new ThreadStart(Listen));
            listenerThread.IsBackground = true;
            listenerThread.Start();
        }

        /// <summary>
        /// Clears the flag and waits for the thread. The flag is checked only between messages, so
        /// Join returns once the read in progress completes, when the next message arrives or the
        /// pipe fails.
        /// </summary>
        public void StopListening()
        {
            listenForMessages = false;
            if (listenerThread != null)
            {
                listenerThread.Join();
            }
        }

        private void Listen()
        {
            // The reader is created without leaveOpen, so disposing it when Listen ends also
            // closes m_listener_pipe.
            using (BinaryReader reader = new BinaryReader(m_listener_pipe))
            {
                // Stops when asked, when the pipe reports it is no longer connected, or on a
                // shutdown message or an exception.
                while (listenForMessages && m_listener_pipe.IsConnected)
                {
                    try
                    {
                        InboundComm.CommPacket packet = ReadMessageData(reader);
                        // A shutdown message is offered to handlers and then ends the thread
                        // whatever they return, so it is never queued.
                        if (packet.CommunicationType == InboundComm.CommunicationTypes.CNC12_SHUT_DOWN || packet.CommunicationType == InboundComm.CommunicationTypes.PC_SHUT_DOWN)
                        {
                            OnMessageReceived(packet);
                            return;
                        }

                        // Unhandled messages are kept for later polling. After enqueuing, a count
                        // above 1000 drops the oldest: with 1000 queued, the 1001st arrival
                        // removes the first one, keeping the cap at 1000.
                        if (!OnMessageReceived(packet))
                        {
                            m_message_mutex.WaitOne();
                            unhandledMessage.Enqueue(packet);
                            if (unhandledMessage.Count > 1000)
                            {
                                InboundComm.CommPacket discarded;
                                unhandledMessage.TryDequeue(out discarded);
                            }
                            m_message_mutex.ReleaseMutex();
                        }
                    }
                    catch
                    {
                        // Covers a failed read and also any exception thrown by a MessageReceived
                        // handler; both are reported as a disconnect and end listening.
                        OnPipeDisconnected();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Each inbound message is a fixed-size CommPacketInternal header followed by MessageLength
        /// bytes of UTF-8 text. The length is a ushort, so the text is at most 65535 bytes; a
        /// length of 0 gives an empty string without a second read.
        /// </summary>
        private InboundComm.CommPacket ReadMessageData(BinaryReader reader)
        {
            InboundComm.CommPacketInternal packet = ByteArrayToStructure<InboundComm.CommPacketInternal>(reader.ReadBytes(Marshal.SizeOf<InboundComm.CommPacketInternal>()));

            string message = string.Empty;
            if (packet.MessageLength > 0)
            {
                byte[] messageBytes = reader.ReadBytes(packet.MessageLength);
                message = Encoding.UTF8.GetString(messageBytes);
            }

            return new InboundComm.CommPacket
            {
                CommunicationType = packet.CommunicationType,
                Flag = packet.Flag,
                Positions = packet.Positions,
                LineNumber = packet.LineNumber,
                StackLevel = packet.StackLevel,
                Message = message,
                Timer = packet.Timer,
                Ticks = packet.Ticks
            };
        }

        /// <summary>
        /// Copies the delegate first, so a handler removed on another thread between the null check
        /// and the call cannot cause a null invocation. All handlers share one args object, so the
        /// Handled value returned is whatever it holds after the last handler ran.
        /// </summary>
        protected virtual bool OnMessageReceived(InboundComm.CommPacket data)
        {
            MessageReceivedEventArgs args = new MessageReceivedEventArgs(data);
            EventHandler<MessageReceivedEventArgs> handler = MessageReceived;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.Handled;
        }

        /// <summary>
        /// Same delegate-copy pattern as OnMessageReceived. Both call sites ignore the returned
        /// Handled value.
        /// </summary>
        protected virtual bool OnPipeDisconnected()
        {
            PipeDisconnectedEventArgs args = new PipeDisconnectedEventArgs();
            EventHandler<PipeDisconnectedEventArgs> handler = PipeDisconnected;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.Handled;
        }

        /// <summary>
        /// Drains under the message lock so Listen cannot enqueue and trim mid-drain.
        /// m_message_mutex exists only after both pipes connected, so this needs a connected
        /// instance.
        /// </summary>
        public void ClearUnhandledMessages()
        {
            m_message_mutex.WaitOne();
            while (unhandledMessage.Count > 0)
            {
                InboundComm.CommPacket discarded;
                unhandledMessage.TryDequeue(out discarded);
            }
            m_message_mutex.ReleaseMutex();
        }

        /// <summary>
        /// Removes the oldest queued message, releasing the lock separately on each return path. On
        /// an empty queue, packet is reset to default and false is returned; like the method above,
        /// it needs a connected instance for the lock to exist.
        /// </summary>
        public bool TryPopUnhandledMessage(out InboundComm.CommPacket packet)
        {
            m_message_mutex.WaitOne();
            if (unhandledMessage.TryDequeue(out packet))
            {
                m_message_mutex.ReleaseMutex();
                return true;
            }
            m_message_mutex.ReleaseMutex();
            packet = default(InboundComm.CommPacket);
            return false;
        }

        /// <summary>
        /// Per-axis configuration requests. Getters send an AxisGetPacket and parse the reply text;
        /// setters pick the packet type that matches their value type. A failed request gives a
        /// sentinel with the controller's code, and a double reply that does not parse gives
        /// ERROR_CONVERSION with the same sentinel.
        /// </summary>
        public class Axis
        {
            public enum MotorPower
            {
                RELEASED = 0,
                POWERED
            }

            public enum Direction
            {
                PLUS = 0,
                MINUS
            }

            public enum Rate
            {
                MAX = 0,
                SLOW_JOG,
                FAST_JOG,
                FAST_JOG_MINUS,
                FAST_JOG_PLUS,
                FAST_JOG_PLUS_PROBE,
                FAST_JOG_MINUS_PROBE,
                SLOW_JOG_PROBE,
                HOME_JOG
            }

            /// <summary>
            /// Owning pipe object; every request goes through its private send methods, so the
            /// helper has no connection state of its own.
            /// </summary>
            private CNCPipe m_parent;

            public Axis(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Parses with NumberStyles.Any and the invariant culture, so a reply of 0.25 reads the
            /// same on any machine locale. A failed request and an unparseable reply both give
            /// -999.9, told apart by the return code.
            /// </summary>
            public ReturnCode GetAccelTime(Axes axis, out double accel_time)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetAccelTime, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    accel_time = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out accel_time))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    accel_time = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Saved right away unless burst mode is on, through the save flag SendAndReceive fills
            /// in.
            /// </summary>
            public ReturnCode SetAccelTime(Axes axis, double time)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, time, AxisClassRequests.SetAccelTime }, out Message);
            }

            /// <summary>
            /// Same pattern as GetAccelTime: -999.9 for a failed request or a reply that is not a
            /// number.
            /// </summary>
            public ReturnCode GetDeadstartVelocity(Axes axis, out double deadstart_velocity)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetDeadstartVelocity, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    deadstart_velocity = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out deadstart_velocity))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    deadstart_velocity = -999.9;
                }
                return retVal;
            }

            public ReturnCode SetDeadstartVelocity(Axes axis, double velocity)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, velocity, AxisClassRequests.SetDeadstartVelocity }, out Message);
            }

            /// <summary>
            /// Same parse and sentinel pattern as the other double-valued axis getters.
            /// </summary>
            public ReturnCode GetDeltaVMax(Axes axis, out double delta_v_max)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetDeltaVMax, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    delta_v_max = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out delta_v_max))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    delta_v_max = -999.9;
                }
                return retVal;
            }

            public ReturnCode SetDeltaVMax(Axes axis, double delta_v_max)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, delta_v_max, AxisClassRequests.SetDeltaVMax }, out Message);
            }

            /// <summary>
            /// The rate kind travels in the AxisGetPacket's rate slot; the direction slot is null
            /// and goes out as PLUS.
            /// </summary>
            public ReturnCode GetRate(Axes axis, Rate jog_rate, out double rate)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetRate, jog_rate, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    rate = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out rate))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    rate = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Convert.ToChar needs a reply of exactly one character and throws FormatException
            /// otherwise; a failed request gives '?'.
            /// </summary>
            public ReturnCode GetLabel(Axes axis, out char label)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetLabel, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    label = '?';
                    return retVal;
                }

                label = Convert.ToChar(Message);
                return retVal;
            }

            /// <summary>
            /// Same parse and sentinel pattern as GetAccelTime.
            /// </summary>
            public ReturnCode GetLashComp(Axes axis, out double lash_comp)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetLashComp, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    lash_comp = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out lash_comp))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    lash_comp = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Same parse and sentinel pattern as GetAccelTime.
            /// </summary>
            public ReturnCode GetScrewPitch(Axes axis, out double screw_pitch)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetScrewPitch, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    screw_pitch = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out screw_pitch))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    screw_pitch = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Sends the label as a char in an AxisCharPacket.
            /// </summary>
            public ReturnCode SetLabel(Axes axis, char label)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisCharPacket, new object[] { axis, label, AxisClassRequests.SetLabel }, out Message);
            }

            public ReturnCode SetLashComp(Axes axis, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, value, AxisClassRequests.SetLashComp }, out Message);
            }

            /// <summary>
            /// rate_type chooses which rate the value replaces; the same enum selects the rate to
            /// read in GetRate.
            /// </summary>
            public ReturnCode SetRate(Axes axis, Rate rate_type, double rate)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisRatePacket, new object[] { axis, rate_type, rate, AxisClassRequests.SetRate }, out Message);
            }

            public ReturnCode SetScrewPitch(Axes axis, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, value, AxisClassRequests.SetScrewPitch }, out Message);
            }

            /// <summary>
            /// Direction goes in the fourth slot and rate stays null. The failure sentinel here is
            /// -999 rather than -999.9.
            /// </summary>
            public ReturnCode GetLimit(Axes axis, Direction direction, out double axis_limit)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetLimit, null, direction }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    axis_limit = -999;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out axis_limit))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    axis_limit = -999;
                }
                return retVal;
            }

            /// <summary>
            /// AxisDirectionPacket arguments are axis, direction, value, request, matching the
            /// order in InitPacket.
            /// </summary>
            public ReturnCode SetLimit(Axes axis, Direction direction, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDirectionPacket, new object[] { axis, direction, value, AxisClassRequests.SetLimit }, out Message);
            }

            /// <summary>
            /// Same direction-slot request as GetLimit, with -999.9 as the failure sentinel.
            /// </summary>
            public ReturnCode GetHomeLimit(Axes axis, Direction direction, out double home_limit)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetHomeLimit, null, direction }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    home_limit = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out home_limit))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    home_limit = -999.9;
                }
                return retVal;
            }

            public ReturnCode SetHomeLimit(Axes axis, Direction direction, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDirectionPacket, new object[] { axis, direction, value, AxisClassRequests.SetHomeLimit }, out Message);
            }

            public ReturnCode GetAxisReversal(Axes axis, out bool is_axis_reversed)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetAxisReversal, null, null }, out Message);

                // The reply is read as a number, and only a value equal to 1.0 counts as reversed.
                // A failed request reports not reversed.
                is_axis_reversed = retVal == ReturnCode.SUCCESS && Convert.ToDouble(Message) == 1.0;

                return retVal;
            }

            /// <summary>
            /// The flag travels as 1 or 0 in an AxisBoolPacket; GetAxisReversal reads it back as a
            /// number.
            /// </summary>
            public ReturnCode SetAxisReversal(Axes axis, bool is_axis_reversed)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisBoolPacket, new object[] { axis, is_axis_reversed, AxisClassRequests.SetAxisReversal }, out Message);
            }

            /// <summary>
            /// Same parse and sentinel pattern as GetAccelTime.
            /// </summary>
            public ReturnCode GetCountsPerTurn(Axes axis, out double counts_per_turn)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetCountsPerTurn, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    counts_per_turn = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out counts_per_turn))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    counts_per_turn = -999.9;
                }
                return retVal;
            }

            public ReturnCode SetCountsPerTurn(Axes axis, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, value, AxisClassRequests.SetCountsPerTurn }, out Message);
            }

            /// <summary>
            /// Direction goes in the fourth slot, as in GetLimit; -999.9 marks failure.
            /// </summary>
            public ReturnCode GetTravelLimit(Axes axis, Direction direction, out double travel_limit)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetTravelLimit, null, direction }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    travel_limit = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out travel_limit))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    travel_limit = -999.9;
                }
                return retVal;
            }

            public ReturnCode SetTravelLimit(Axes axis, Direction direction, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDirectionPacket, new object[] { axis, direction, value, AxisClassRequests.SetTravelLimit }, out Message);
            }

            /// <summary>
            /// The reply must be an integer; Convert.ToInt32 throws on other text. -1 marks a
            /// failed request.
            /// </summary>
            public ReturnCode GetScalesInput(Axes axis, out int encoder_number)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetScalesInput, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    encoder_number = -1;
                    return retVal;
                }

                encoder_number = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode SetScalesInput(Axes axis, int value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisIntPacket, new object[] { axis, value, AxisClassRequests.SetScalesInput }, out Message);
            }

            /// <summary>
            /// The reply is an integer read as a flag: 0 gives false and any other value gives
            /// true. A failed request gives false.
            /// </summary>
            public ReturnCode GetScalesEnable(Axes axis, out bool enabled)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetScalesEnable, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    enabled = false;
                    return retVal;
                }

                enabled = Convert.ToBoolean(Convert.ToInt32(Message));
                return retVal;
            }

            public ReturnCode SetScalesEnable(Axes axis, bool enabled)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisBoolPacket, new object[] { axis, enabled, AxisClassRequests.SetScalesEnable }, out Message);
            }

            /// <summary>
            /// Unlike most axis getters, -1 is the failure sentinel here.
            /// </summary>
            public ReturnCode GetScalesCounts(Axes axis, out double scaling_counts)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetScalesCounts, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    scaling_counts = -1;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out scaling_counts))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    scaling_counts = -1;
                }
                return retVal;
            }

            public ReturnCode SetScalesCounts(Axes axis, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, value, AxisClassRequests.SetScalesCounts }, out Message);
            }

            /// <summary>
            /// -1 marks both a failed request and an unparseable reply.
            /// </summary>
            public ReturnCode GetScalesVelocity(Axes axis, out double scaling_velocity)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetScalesVelocity, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    scaling_velocity = -1;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out scaling_velocity))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    scaling_velocity = -1;
                }
                return retVal;
            }

            public ReturnCode SetScalesVelocity(Axes axis, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisDoublePacket, new object[] { axis, value, AxisClassRequests.SetScalesVelocity }, out Message);
            }

            /// <summary>
            /// Integer reply read with Convert.ToInt32, which throws on non-numeric text; -1 on a
            /// failed request.
            /// </summary>
            public ReturnCode GetScalesDeadband(Axes axis, out int scaling_deadband)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetScalesDeadband, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    scaling_deadband = -1;
                    return retVal;
                }

                scaling_deadband = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode SetScalesDeadband(Axes axis, int value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisIntPacket, new object[] { axis, value, AxisClassRequests.SetScalesDeadband }, out Message);
            }

            /// <summary>
            /// A failed request reports POWERED. A successful reply is cast without checking, so 0
            /// is RELEASED, 1 is POWERED and any other number yields an undefined enum value.
            /// </summary>
            public ReturnCode GetPower(Axes axis, out MotorPower power_state)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Axis, PacketType.AxisGetPacket, new object[] { axis, AxisClassRequests.GetPower, null, null }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    power_state = MotorPower.POWERED;
                    return retVal;
                }

                power_state = (MotorPower)Convert.ToInt32(Message);
                return retVal;
            }
        }

        /// <summary>
        /// Coordinate system rotation requests. Each operation has one overload without a work
        /// coordinate system argument and one taking a wcs number; they map to different request
        /// codes.
        /// </summary>
        public class Csr
        {
            private CNCPipe m_parent;

            public Csr(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Only the request code is sent in a RegularPacket; the reply is parsed like the axis
            /// getters, with -999.9 on failure.
            /// </summary>
            public ReturnCode GetAngle(out double angle)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Csr, PacketType.RegularPacket, CsrClassRequests.GetAngle1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    angle = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out angle))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    angle = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// The wcs number is sent as-is in an IntPacket; no range check is done here.
            /// </summary>
            public ReturnCode GetAngle(int wcs, out double csr_angle)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Csr, PacketType.IntPacket, new object[] { wcs, CsrClassRequests.GetAngle2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    csr_angle = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out csr_angle))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    csr_angle = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Sends the angle alone in a DoublePacket, with the save flag following burst mode.
            /// </summary>
            public ReturnCode SetAngle(double angle)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Csr, PacketType.DoublePacket, new object[] { angle, CsrClassRequests.SetAngle1 }, out Message);
            }

            /// <summary>
            /// Sends the wcs number and the angle together in an IntDoublePacket.
            /// </summary>
            public ReturnCode SetAngle(int wcs, double angle)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Csr, PacketType.IntDoublePacket, new object[] { wcs, angle, CsrClassRequests.SetAngle2 }, out Message);
            }

            /// <summary>
            /// Sent through the raw path, so the save flag is 0 whatever the burst mode.
            /// </summary>
            public ReturnCode DisableCSR()
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Csr, PacketType.RegularPacket, CsrClassRequests.DisableCSR, out Message);
            }

            public ReturnCode ReenableCSR()
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Csr, PacketType.RegularPacket, CsrClassRequests.ReenableCSR, out Message);
            }
        }

        /// <summary>
        /// Digital readout requests: formatted display strings, numeric positions, and the choice
        /// of coordinate set.
        /// </summary>
        public class Dro
        {
            public enum DroCoordinates
            {
                DRO_LOCAL,
                DRO_MACHINE,
                DRO_DISTANCE_TO_GO
            }

            private CNCPipe m_parent;

            public Dro(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// The reply is underscore-separated fields that this method groups into triples. A
            /// failed request gives an empty array rather than null.
            /// </summary>
            public ReturnCode GetDro(DroCoordinates dro_coordinates, out Tuple<string, string, string>[] dro_strings)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Dro, PacketType.IntPacket, new object[] { dro_coordinates, DroClassRequests.GetDro }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    dro_strings = new List<Tuple<string, string, string>>().ToArray();
                    return retVal;
                }
                var split_message = Message.Split('_');
                // Visits the middle field of each triple (indexes 1, 4, 7 and so on). A field
                // containing D has its last character replaced by a degree sign, so 90.0000D
                // becomes 90.0000°; the character removed is the last one whether or not it is the
                // D.
                for (int i = 1; i <= split_message.Count() - 2; i += 3)
                {
                    if (split_message[i].Contains("D"))
                    {
                        split_message[i] = split_message[i].Remove(split_message[i].Length - 1, 1) + "°";
                    }
                }
                List<Tuple<string, string, string>> temp_list = new List<Tuple<string, string, string>>();
                // Groups fields three at a time, so the reply must have a multiple of three fields
                // or the last group reads past the array; six fields give two tuples.
                for (int i = 0; i < split_message.Count(); i += 3)
                {
                    temp_list.Add(new Tuple<string, string, string>(split_message[i], split_message[i + 1], split_message[i + 2]));
                }
                dro_strings = temp_list.ToArray();
                return retVal;
            }

            public ReturnCode GetDro(DroCoordinates dro_coordinates, out double[] dro_position)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Dro, PacketType.IntPacket, new object[] { dro_coordinates, DroClassRequests.GetDro2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    dro_position = null;
                    return retVal;
                }
                var split_message = Message.Split('_');
                List<double> temp_list = new List<double>();
                for (int i = 0; i < split_message.Length; i++)
                {
                    temp_list.Add(Convert.ToDouble(split_message[i]));
                }
                dro_position = temp_list.ToArray();
                return retVal;
            }

            /// <summary>
            /// The coordinate kind goes as its enum number in an IntPacket: DRO_LOCAL 0,
            /// DRO_MACHINE 1, DRO_DISTANCE_TO_GO 2.
            /// </summary>
            public ReturnCode SetDroCoordinates(DroCoordinates dro_coordinates)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Dro, PacketType.IntPacket, new object[] { dro_coordinates, DroClassRequests.SetDroCoordinates }, out Message);
            }
        }

        /// <summary>
        /// Types for messages the controller pushes on the listener pipe, plus requests that tune
        /// what it pushes and answer its prompts. These requests go to the Outbound class through
        /// the raw path.
        /// </summary>
        public class InboundComm
        {
            /// <summary>
            /// Values are marshaled straight from the received header, so the member order must
            /// match the sender's numbering. Listen treats CNC12_SHUT_DOWN and PC_SHUT_DOWN as
            /// final messages.
            /// </summary>
            public enum CommunicationTypes
            {
                DRO_UPDATE,
                CNC12_SHUT_DOWN,
                PC_SHUT_DOWN,
                MESSAGE_WINDOW_MESSAGE,
                JOB_INFO,
                KEEP_PIPE_ALIVE,
                JOB_CONCLUDED,
                M2XX_MESSAGE_ACTIVE,
                M2XX_MESSAGE_CLEARED,
                ExitWaveFlagSet,
                CNCStarted,
                CNCStopping,
            };

            /// <summary>
            /// Its number (M2XX is 0) is sent as the int argument of RespondToM2XX.
            /// </summary>
            internal enum GCodeRespondingTo
            {
                M2XX,
            };

            public enum JobInfoType
            {
                CURRENT_LEVEL,
                TOP_LEVEL,
            };

            // This is what we return back to the PC side
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct CommPacket
            {
                /// <summary>
                /// Public copy of a received message: the same fields as the wire header, with the
                /// text already decoded and the length dropped. Only ReadMessageData creates it.
                /// </summary>
                public CommunicationTypes CommunicationType;
                public byte Flag;
                /// <summary>
                /// Eight values per message, matching the fixed array in the wire header.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
                public double[] Positions;
                public int LineNumber;
                public int StackLevel;

                public string Message;
                public int Timer;
                public long Ticks;

                /// <summary>
                /// MCode and InputVar are other names for StackLevel and LineNumber over the same
                /// storage, so writing one changes the other.
                /// </summary>
                public int MCode { get { return StackLevel; } set { StackLevel = value; } }
                public int InputVar { get { return LineNumber; } set { LineNumber = value;} }
            };

            // This is what gets transferred over the wire
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            internal struct CommPacketInternal
            {
                /// <summary>
                /// Field order and Pack = 1 must match the sender byte for byte, since
                /// ReadMessageData reads exactly its marshaled size before the text.
                /// </summary>
                public CommunicationTypes CommunicationType;
                public byte Flag;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
                public double[] Positions;
                public int LineNumber;
                public int StackLevel;

                public int Timer;
                public Int64 Ticks;
                /// <summary>
                /// Count of UTF-8 bytes that follow this header on the pipe; ReadMessageData reads
                /// exactly that many.
                /// </summary>
                public ushort MessageLength;
            };

            private CNCPipe m_parent;

            public InboundComm(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Sends the coordinate kind as an int in an IntPacket without a save flag.
            /// </summary>
            public ReturnCode ChangeDroType(Dro.DroCoordinates coords)
            {
                string Message;

                return m_parent.SendAndReceiveRaw(ClassType.Outbound, PacketType.IntPacket, new Object[] { (int)coords, OutboundClassRequests.ChangeDroType }, out Message);
            }

            /// <summary>
            /// Same shape as ChangeDroType, with CURRENT_LEVEL as 0 and TOP_LEVEL as 1.
            /// </summary>
            public ReturnCode ChangeJobInfoType(JobInfoType type)
            {
                string Message;

                return m_parent.SendAndReceiveRaw(ClassType.Outbound, PacketType.IntPacket, new Object[] { (int)type, OutboundClassRequests.ChangeJobInfoType }, out Message);
            }

            /// <summary>
            /// Treats the value as DateTime ticks, 100-nanosecond units from the start of
            /// DateTime's range, marked as UTC; values beyond DateTime's range throw
            /// ArgumentOutOfRangeException.
            /// </summary>
            public System.DateTime TicksToDateTime(Int64 ticks)
            {
                return new System.DateTime(ticks, System.DateTimeKind.Utc);
            }

            /// <summary>
            /// Answers a prompt in a DoubleBoolIntPacket: the input value, the continue-or-cancel
            /// flag, and the kind of prompt being answered.
            /// </summary>
            public ReturnCode RespondToM2XX(bool continueCancelFlag, double input)
            {
                string Message;

                return m_parent.SendAndReceiveRaw(ClassType.Outbound, PacketType.DoubleBoolIntPacket, new Object[] { input, continueCancelFlag, (int)GCodeRespondingTo.M2XX, OutboundClassRequests.RespondToJob }, out Message);
            }
        }

        /// <summary>
        /// Two ways to run G-code: internal Add methods collect lines in m_lines, which RunNow
        /// writes to m_path and loads, and RunCommand writes a single command to a file in the
        /// controller's working directory. It also reads and writes system variables, with range
        /// checks done here before any request.
        /// </summary>
        public class Job
        {
            public enum ProbeBossOrientation
            {
                X_PLUS,
                Y_PLUS,
                X_MINUS,
                Y_MINUS
            }

            /// <summary>
            /// Lines built by the Add and Probe methods. RunNow writes them all and leaves them in
            /// place, so a later RunNow writes them again along with any added since.
            /// </summary>
            private List<string> m_lines;
            private CNCPipe m_parent;
            /// <summary>
            /// Target file for RunNow, set by New or by Load(path, directory).
            /// </summary>
            private string m_path;
            /// <summary>
            /// Read from string system variable 400 when the Job is built, or empty when that
            /// request fails; RunCommand(command) retries the read while it is empty.
            /// </summary>
            private string cncxWorkingDirectory;

            public Job(CNCPipe parent)
            {
                m_parent = parent;
                m_lines = new List<string>();
                SetWorkingDirectory();
            }

            /// <summary>
            /// Runs from the constructor, when the pipe may not be usable yet, and again from
            /// RunCommand(command) while the directory is still empty.
            /// </summary>
            internal void SetWorkingDirectory()
            {
                ReturnCode retCode = GetSystemVariable(400, out cncxWorkingDirectory);
                if (retCode != ReturnCode.SUCCESS)
                {
                    cncxWorkingDirectory = "";
                }
            }

            /// <summary>
            /// Builds one arc line in the order motion code, feed, plane, positioning mode, end
            /// point, radius. For end point X 1.5 and Y 2, radius 0.5 and the defaults, the line is
            /// G03 F3.00 G17 G90 X1.5 Y2 R0.50. Feed and radius use two decimals; coordinates use
            /// default ToString. All formatting follows the current culture.
            /// </summary>
            internal void AddArc(Tuple<char, double>[] final_point, double radius, double feedrate = 3.0, State.CircularInterpolationDirection direction = State.CircularInterpolationDirection.COUNTERCLOCKWISE, State.CircularInterpolationPlane plane = State.CircularInterpolationPlane.XY, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder job_line = new StringBuilder();

                if (direction == State.CircularInterpolationDirection.COUNTERCLOCKWISE)
                {
                    job_line.Append("G03 ");
                }
                else {
                    job_line.Append("G02 ");
                }

                job_line.Append("F" + feedrate.ToString("F2") + " ");

                // A plane with no case here adds no plane code to the line.
                switch (plane)
                {
                    case State.CircularInterpolationPlane.XY:
                        job_line.Append("G17 ");
                        break;
                    case State.CircularInterpolationPlane.ZX:
                        job_line.Append("G18 ");
                        break;
                    case State.CircularInterpolationPlane.YZ:
                        job_line.Append("G19 ");
                        break;
                }

                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        job_line.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        job_line.Append("G91 ");
                        break;
                }

                for (int i = 0; i < final_point.Count(); i++)
                {
                    job_line.Append(final_point[i].Item1.ToString() + final_point[i].Item2.ToString() + " ");
                }

                job_line.Append("R" + radius.ToString("F2"));

                m_lines.Add(job_line.ToString());
            }

            /// <summary>
            /// Same layout as the radius form, but the arc is given by I, J and K, all three
            /// written even when zero. With I 0.5 and the rest zero, the line ends in I0.50 J0.00
            /// K0.00 followed by a space.
            /// </summary>
            internal void AddArc(Tuple<char, double>[] final_point, double I, double J, double K, double feedrate = 3.0, State.CircularInterpolationDirection direction = State.CircularInterpolationDirection.COUNTERCLOCKWISE, State.CircularInterpolationPlane plane = State.CircularInterpolationPlane.XY, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder job_line = new StringBuilder();

                if (direction == State.CircularInterpolationDirection.COUNTERCLOCKWISE)
                {
                    job_line.Append("G03 ");
                }
                else {
                    job_line.Append("G02 ");
                }

                job_line.Append("F" + feedrate.ToString("F2") + " ");

                switch (plane)
                {
                    case State.CircularInterpolationPlane.XY:
                        job_line.Append("G17 ");
                        break;
                    case State.CircularInterpolationPlane.ZX:
                        job_line.Append("G18 ");
                        break;
                    case State.CircularInterpolationPlane.YZ:
                        job_line.Append("G19 ");
                        break;
                }

                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        job_line.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        job_line.Append("G91 ");
                        break;
                }

                for (int i = 0; i < final_point.Count(); i++)
                {
                    job_line.Append(final_point[i].Item1.ToString() + final_point[i].Item2.ToString() + " ");
                }

                job_line.Append("I" + I.ToString("F2") + " ");
                job_line.Append("J" + J.ToString("F2") + " ");
                job_line.Append("K" + K.ToString("F2") + " ");

                m_lines.Add(job_line.ToString());
            }

            /// <summary>
            /// Positioning mode comes first here, then G1 with a one-decimal feed. For X 1.5 and Y
            /// 2 with defaults the line is G90 G1 F3.0 X1.5000 Y2.0000, with coordinates at four
            /// decimals and a trailing space.
            /// </summary>
            internal void AddLinear(Tuple<char, double>[] end_pos, double feedrate = 3.0, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder job_line = new StringBuilder();

                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        job_line.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        job_line.Append("G91 ");
                        break;
                }

                job_line.Append("G1 F");
                job_line.Append(feedrate.ToString("F1") + " ");

                for (int i = 0; i < end_pos.Count(); i++)
                {
                    job_line.Append(end_pos[i].Item1.ToString() + end_pos[i].Item2.ToString("F4") + " ");
                }

                m_lines.Add(job_line.ToString());
            }

            /// <summary>
            /// No feed is written; coordinates use default formatting, so X 1.5 and Y 2 give G90 G0
            /// X1.5 Y2 with a trailing space.
            /// </summary>
            internal void AddRapid(Tuple<char, double>[] end_pos, State.PositioningMode positioning_mode = State.PositioningMode.ABSOLUTE)
            {
                StringBuilder job_line = new StringBuilder();

                switch (positioning_mode)
                {
                    case State.PositioningMode.ABSOLUTE:
                        job_line.Append("G90 ");
                        break;
                    case State.PositioningMode.INCREMENTAL:
                        job_line.Append("G91 ");
                        break;
                }

                job_line.Append("G0 ");

                for (int i = 0; i < end_pos.Count(); i++)
                {
                    job_line.Append(end_pos[i].Item1.ToString() + end_pos[i].Item2.ToString() + " ");
                }

                m_lines.Add(job_line.ToString());
            }


            /**
             * Load the Job at path
             * @return SUCCESS
             */
            public ReturnCode Load(string path, string cnc12_working_directory)
            {
                // SetCurrentDirectory changes the whole process's current directory, so every
                // relative path in the process resolves against it afterwards, including
                // RunCommand's command files. A directory that cannot be entered gives
                // ERROR_INVALID_ARGUMENT before anything is stored.
                try
                {
                    Directory.SetCurrentDirectory(cnc12_working_directory);
                }
                catch (Exception)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }
                // Stored so that a later RunNow writes its lines to this same path.
                m_path = path;
                LoadJob(path);
                return ReturnCode.SUCCESS;
            }

            /**
             * Load the Job at path
             * @return ReturnCode from LoadJob
             */
            public ReturnCode Load(string path)
            {
                // Loads without changing the current directory, and does not update m_path for
                // RunNow.
                return LoadJob(path);
            }

            /// <summary>
            /// Only records the target path; nothing is written or sent until RunNow.
            /// </summary>
            internal void New(string path)
            {
                m_path = path;
            }

            /// <summary>
            /// Queues a variable assignment and a G65 macro call; they take effect only when RunNow
            /// writes and loads them.
            /// </summary>
            internal void ProbeBore()
            {
                m_lines.Add("#34570 = 0");
                m_lines.Add("G65 \"/cncm/system/probe_cycles_select.cnc\"");
            }

            /// <summary>
            /// The orientation maps to 0 to 3 in enum order: X_PLUS 0, Y_PLUS 1, X_MINUS 2, Y_MINUS
            /// 3. Distance and clearance use four decimals, so 0.5 becomes 0.5000.
            /// </summary>
            internal void ProbeBoss(ProbeBossOrientation orientation, double distance, double clearance)
            {
                m_lines.Add("#32000 = 1");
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

            public ReturnCode RunCommand(string command, string cnc12_working_directory, bool require_cycle_start = true)
            {
                // Stays SUCCESS on the path that only writes loadcommand.txt, since no request is
                // sent there.
                ReturnCode retVal = ReturnCode.SUCCESS;
                try
                {
                    Directory.SetCurrentDirectory(cnc12_working_directory);
                }
                catch (Exception)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }

                // While this file exists in the working directory, nothing is written and
                // ERROR_CLIENT_LOCKED is returned.
                if (File.Exists(".\\clientlocked.txt"))
                {
                    return ReturnCode.ERROR_CLIENT_LOCKED;
                }

                // An existing command file blocks a new one, so a second call before the first
                // file is removed returns ERROR_UNKNOWN without overwriting it.
                if (File.Exists(".\\run_command.txt") || File.Exists(".\\loadcommand.txt"))
                {
                    return ReturnCode.ERROR_UNKNOWN;
                }
                if (require_cycle_start)
                {
                    // The file is closed, and so flushed, before LoadJob asks the controller to
                    // load it by its relative path.
                    StreamWriter writer = File.CreateText(".\\run_command.txt");
                    writer.WriteLine(command);
                    writer.Close();
                    retVal = LoadJob(".\\run_command.txt");
                }
                else {
                    // Only the file is written; no request goes over the pipe.
                    StreamWriter writer = File.CreateText(".\\loadcommand.txt");
                    writer.WriteLine(command);
                    writer.Close();
                }
                return retVal;
            }

            /// <summary>
            /// Uses the directory read from system variable 400, fetching it again first if the
            /// earlier read failed. If it is still empty, SetCurrentDirectory rejects it and
            /// ERROR_INVALID_ARGUMENT comes back.
            /// </summary>
            public ReturnCode RunCommand(string command, bool require_cycle_start = true)
            {
                if (String.IsNullOrEmpty(cncxWorkingDirectory))
                {
                    SetWorkingDirectory();
                }
                return RunCommand(command, cncxWorkingDirectory, require_cycle_start);
            }

            /// <summary>
            /// Requires m_path from New or Load. File.CreateText replaces any existing file, so the
            /// file holds exactly the current m_lines before the load request is sent.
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

                StreamWriter writer = File.CreateText(m_path);
                for (int i = 0; i < m_lines.Count(); i++)
                {
                    writer.WriteLine(m_lines[i]);
                }
                writer.Close();
                return LoadJob(m_path);
            }

            /// <summary>
            /// Both execution controls go through the raw path, so the save flag is 0.
            /// </summary>
            public ReturnCode CancelExecution()
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.RegularPacket, JobClassRequests.CancelExecution, out Message);
            }

            public ReturnCode ContinueExecution()
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.RegularPacket, JobClassRequests.ContinueExecution, out Message);
            }

            /// <summary>
            /// Only the exact reply true counts; any other text, including a differently cased
            /// True, gives false.
            /// </summary>
            public ReturnCode GetJobRepeatState(out bool repeat_state)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.RegularPacket, JobClassRequests.GetJobRepeatState, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    repeat_state = false;
                    return retVal;
                }

                if (Message.Equals("true"))
                {
                    repeat_state = true;
                    return retVal;
                }
                repeat_state = false;
                return retVal;
            }

            public ReturnCode SetJobRepeatState(bool state)
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.BoolPacket, new Object[] { state, JobClassRequests.SetJobRepeatState }, out Message);
            }

            /// <summary>
            /// The flag goes as 1 or 0 in a BoolPacket through the raw path.
            /// </summary>
            public ReturnCode RefreshGraph(bool refresh_rtg)
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.BoolPacket, new Object[] { refresh_rtg, JobClassRequests.RefreshGraph }, out Message);
            }

            /// <summary>
            /// Convert.ToInt32 throws on non-numeric text; -1 marks a failed request.
            /// </summary>
            public ReturnCode GetPartCount(out int part_count)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.RegularPacket, JobClassRequests.GetPartCount, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    part_count = -1;
                    return retVal;
                }

                part_count = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Same parse and sentinel as GetPartCount.
            /// </summary>
            public ReturnCode GetPartNumber(out int part_number)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.RegularPacket, JobClassRequests.GetPartNumber, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    part_number = -1;
                    return retVal;
                }

                part_number = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Adds a bare motion code line to m_lines; UNKNOWN matches no case and adds nothing.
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
                }
            }

            /// <summary>
            /// Adds a bare G90 or G91 line; UNKNOWN adds nothing.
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
            /// Sends the path in a StringPacket; because it uses SendAndReceive, the save flag
            /// follows burst mode.
            /// </summary>
            private ReturnCode LoadJob(string path)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Job, PacketType.StringPacket, new Object[] { path, JobClassRequests.LoadJob }, out Message);
            }

            /// <summary>
            /// Accepts only 100 to 159 and 29000 to 31999; anything else gives ERROR_OUT_OF_RANGE
            /// with value -1.0 before any request. So 150 and 30000 are sent, while 200 and 28999
            /// are not.
            /// </summary>
            public ReturnCode GetUserSystemVariable(int variable_number, out double value)
            {
                if ((variable_number < 100) || (variable_number > 159))
                {
                    if ((variable_number < 29000) || (variable_number > 31999))
                    {
                        value = -1.0;
                        return ReturnCode.ERROR_OUT_OF_RANGE;
                    }
                }

                return GetSystemVariable(variable_number, out value);
            }

            /// <summary>
            /// No range check of its own; the string overload of GetSystemVariable applies 300 to
            /// 400.
            /// </summary>
            public ReturnCode GetUserStringSystemVariable(int variable_number, out string value)
            {
                return GetSystemVariable(variable_number, out value);
            }

            /*
             * This function should be used to get any system variable, except for user system variables which can be retrieved with the getUserSystemVariable function
            */
            public ReturnCode GetSystemVariable(int variable_number, out double value)
            {
                // Rejected before any request: numbers below 1, 300 to 400 (the range the string
                // overload accepts), 32000 to 99999, and above 150000. So 150 and 31999 are sent;
                // 350 and 50000 are not.
                if ((variable_number < 1) || ((variable_number >= 300) && (variable_number <= 400)) || ((variable_number > 31999) && (variable_number < 100000)) || ((variable_number > 150000)))
                {
                    value = -1.0;
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;

                string Message;
                // Numeric variables are read through the raw path, so the save flag is 0.
                retVal = m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.IntPacket, new Object[] { variable_number, JobClassRequests.GetUserSystemVariable }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    value = -1.0;
                }
                else
                {
                    value = Convert.ToDouble(Message);
                }

                // Numbers from 100000 to 150000 are read and value is set, but the code becomes
                // ERROR_EXPERIMENTAL_FEATURE; value is still the controller's answer when that
                // code comes back. For 120000, value holds the reply and the code is experimental.
                if ((retVal == ReturnCode.SUCCESS) && ((variable_number >= 100000) && (variable_number <= 150000)))
                {
                    retVal = ReturnCode.ERROR_EXPERIMENTAL_FEATURE;
                }

                return retVal;
            }

            /*
           * This function should be used to get any string system variable, except for user string system variables which can be retrieved with the GetUserStringSystemVariable function
           */
            public ReturnCode GetSystemVariable(int variable_number, out string value)
            {
                // String variables live only in 300 to 400; other numbers give null and
                // ERROR_OUT_OF_RANGE.
                if ((variable_number < 300) || (variable_number > 400))
                {
                    value = null;
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;
                // The reply text is the value itself; it is replaced by null when the request
                // fails instead of being left as PIPEISBROKEN.
                retVal = m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.IntPacket, new Object[] { variable_number, JobClassRequests.GetUserStringSystemVariable }, out value);
                if (retVal != ReturnCode.SUCCESS)
                {
                    value = null;
                }

                return retVal;
            }

            //This function can be used to set only user system variables. However, if any other variable is passed in, SUCCESS will be returned. It is recommended to use GetSystemVariable(int variable_number) to determine if a system variable is a user variable.
            public ReturnCode SetSystemVariable(int variable_number, double value)
            {
                // Same accepted ranges as the numeric GetSystemVariable.
                if ((variable_number < 1) || ((variable_number >= 300) && (variable_number <= 400)) || ((variable_number > 31999) && (variable_number < 100000)) || ((variable_number > 150000)))
                {
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;

                string Message;
                // Sent through the raw path, so the save flag is 0.
                retVal = m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.IntDoublePacket, new Object[] { variable_number, value, JobClassRequests.SetSystemVariable }, out Message);

                // As in the getter, 100000 to 150000 are written but reported as
                // ERROR_EXPERIMENTAL_FEATURE.
                if ((retVal == ReturnCode.SUCCESS) && ((variable_number >= 100000) && (variable_number <= 150000)))
                {
                    retVal = ReturnCode.ERROR_EXPERIMENTAL_FEATURE;
                }

                return retVal;
            }

            //This function is used to set string system variables.
            public ReturnCode SetSystemVariable(int variable_number, string value)
            {
                // Only 300 to 400 are accepted, matching the string getter.
                if ((variable_number < 300) || (variable_number > 400))
                {
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.IntStringPacket, new Object[] { variable_number, value, JobClassRequests.SetStringSystemVariable }, out Message);
            }

            /// <summary>
            /// Returns the reply text directly; after a pipe failure it is PIPEISBROKEN.
            /// </summary>
            public ReturnCode GetCurrentlyRunningJob(out string current_job)
            {
                return m_parent.SendAndReceiveRaw(ClassType.Job, PacketType.RegularPacket, JobClassRequests.GetCurrentlyRunningJob, out current_job);
            }
        }

        /// <summary>
        /// Reads and appends entries of the controller's message window.
        /// </summary>
        public class MessageWindow
        {
            private CNCPipe m_parent;

            public MessageWindow(CNCPipe parent)
            {
                m_parent = parent;
            }

            public ReturnCode GetMessages(out string[] messages)
            {
                ReturnCode retVal;

                string Message;
                // LargePacket makes SendAndReceiveCommon read the larger reply struct, so the
                // whole message list fits one reply.
                retVal = m_parent.SendAndReceive(ClassType.MessageWindow, PacketType.LargePacket, MessageWindowClassRequests.GetMessages, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    messages = new string[0];
                }
                else
                {
                    // Messages are separated by backticks, so a`b gives two entries; an empty
                    // reply gives one empty string, not an empty array.
                    messages = Message.Split('`').ToArray();
                }
                return retVal;
            }

            /// <summary>
            /// The background and text colors travel as plain ints alongside the text in an
            /// IntIntStringPacket; the defaults are passed on unchanged.
            /// </summary>
            public ReturnCode AddMessage(string message, int backgroundColor = 0x800000, int textColor = 0x00ffff)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.MessageWindow, PacketType.IntIntStringPacket, new object[] { backgroundColor, textColor, message, MessageWindowClassRequests.AddMessage }, out Message);
            }
        }

        /// <summary>
        /// Reads and writes numbered machine parameters.
        /// </summary>
        public class Parameter
        {
            private CNCPipe m_parent;

            public Parameter(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// The parameter number goes in an IntPacket; the reply is parsed like the axis
            /// getters, with -999.9 on failure.
            /// </summary>
            public ReturnCode GetMachineParameterValue(int parameter_num, out double parameter_value)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Parameter, PacketType.IntPacket, new object[] { parameter_num, ParameterClassRequests.GetParameter }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    parameter_value = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parameter_value))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    parameter_value = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Sends the number and value in an IntDoublePacket; the save flag follows burst mode.
            /// </summary>
            public ReturnCode SetMachineParameter(int parameter_num, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Parameter, PacketType.IntDoublePacket, new object[] { parameter_num, value, ParameterClassRequests.SetParameter }, out Message);
            }
        }

        /// <summary>
        /// PLC access: bit states, force and inversion settings, word reads, watch lists, and a
        /// locally cached block of skinning data words sent as one packet.
        /// </summary>
        public class Plc
        {
            public enum BitType
            {
                Input,
                Output,
                Memory,
                UsbInput,
                VCP,
            }

            public enum InversionState
            {
                NotInverted,
                Inverted
            }

            public enum ForceState
            {
                NotForced,
                ForcedOn,
                ForcedOff
            }

            public enum IOState
            {
                IO_LOGICAL_0,// the logical states are used for INPUTS and OUTPUTS
                IO_LOGICAL_1,// the logical states are used for INPUTS and OUTPUTS
                IO_INDEX_OUT_OF_RANGE,
                IO_STATE_UNKNOWN
            }

            private enum DataType
            {
                W,
                DW,
                FW,
                DFW
            }

            /// <summary>
            /// Caller-owned watch entry; the watch-list methods overwrite state in place from the
            /// controller's reply.
            /// </summary>
            public class IOMBit
            {
                public BitType type;
                public int number;
                public IOState state;
                public object vcpButton;
            }

            private CNCPipe m_parent;

            private readonly List<IOMBit> watchBits = new List<IOMBit>();

            /// <summary>
            /// skinningData and skinningPacket are static, so they are shared by every Plc. Each
            /// constructor replaces them, so creating another CNCPipe resets the cached words to
            /// zero for all instances.
            /// </summary>
            public Plc(CNCPipe parent)
            {
                m_parent = parent;
                skinningData = new MpuSkinningDataPacket();

                //Prebuild a skinning data packet so we aren't spending cycles on this every time we need to send data
                skinningPacket = new byte[sizeof(byte) * 10 + sizeof(int) * skinningData.W.Length + sizeof(float) * skinningData.FW.Length + sizeof(double) * skinningData.DFW.Length];
                // The packet is 10 + 4×12 + 4×11 + 8×11 = 190 bytes: eight fixed header bytes at 0
                // to 7, the words from 8 to 187, and two fixed trailer bytes at 188 and 189,
                // written here once.
                skinningPacket[0] = (byte)('P');
                skinningPacket[1] = (byte)('l');
                skinningPacket[2] = (byte)('c');
                skinningPacket[3] = (byte)'1';
                skinningPacket[4] = (byte)0xa5;
                skinningPacket[5] = (byte)0x55;
                skinningPacket[6] = 0x55;
                skinningPacket[7] = (byte)'!';
                skinningPacket[188] = (byte)0x55;
                skinningPacket[189] = (byte)0x55;
            }

            /// <summary>
            /// An empty list gives false without a request. The reply has one character per watched
            /// bit, in list order: 0 gives logical 0 and any other character gives logical 1.
            /// </summary>
            public bool GetWatchList(ref List<IOMBit> bitList)
            {
                if (bitList.Count == 0) return false;
                string bitStates;
                m_parent.SendAndReceiveRaw(ClassType.Plc, PacketType.RegularPacket, PLCClassRequests.GetWatchList, out bitStates);
                // States are applied below only when the reply length equals the list length;
                // otherwise the list is left untouched and true is still returned.
                if (bitStates == null) return false; //return false if the bit return failed

                if (bitStates.Length == bitList.Count)
                {
                    int i = 0;
                    foreach (var item in bitList)
                    {
                        item.state = bitStates[i] == '0' ? IOState.IO_LOGICAL_0 : IOState.IO_LOGICAL_1;
                        i++;
                    }
                }
                return true;
            }

            /// <summary>
            /// Converts each entry to a one-letter type and its number; VCP bits are sent as memory
            /// bits, and USB inputs and unknown types as inputs. At most 255 entries fit the
            /// packet.
            /// </summary>
            public bool SetWatchList(ref List<IOMBit> bitList)
            {
                if (bitList.Count == 0) return false;

                List<WatchListItem> packetBitList = new List<WatchListItem>();
                for (int i = 0; i < bitList.Count; i++)
                {
                    WatchListItem watchItem;
                    switch (bitList[i].type)
                    {
                        case BitType.Memory:
                        case BitType.VCP:
                            watchItem.type = 'M';
                            break;
                        case BitType.Output:
                            watchItem.type = 'O';
                            break;
                        case BitType.Input:
                        case BitType.UsbInput:
                        default:
                            watchItem.type = 'I';
                            break;
                    }
                    watchItem.number = bitList[i].number;
                    packetBitList.Add(watchItem);
                }

                string bitStates;
                m_parent.SendAndReceiveRaw(ClassType.Plc, PacketType.SetWatchListPacket, new Object[] { bitList.Count, packetBitList.ToArray(), PLCClassRequests.SetWatchList }, out bitStates);
                // The reply carries current states. They are applied only when there is exactly
                // one character per entry, which is also the only case that returns true.
                if (bitStates.Length == bitList.Count)
                {
                    int i = 0;
                    foreach (var bit in bitList)
                    {
                        bit.state = bitStates[i] == '0' ? IOState.IO_LOGICAL_0 : IOState.IO_LOGICAL_1;
                        i++;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The reply holds one character per UsbInput entry, in list order; other entries are
            /// skipped and keep their state. For a list of Input, UsbInput, UsbInput, a reply of 10
            /// sets the second entry to 1 and the third to 0.
            /// </summary>
            public bool GetUsbWatchList(ref List<IOMBit> bitList)
            {
                if (bitList.Count == 0) return false;
                string bitStates;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Plc, PacketType.RegularPacket, PLCClassRequests.GetUsbWatchList, out bitStates);
                if (retVal != ReturnCode.SUCCESS || bitStates == null) return false; //return false if the bit return failed

                int i = 0;
                foreach (var item in bitList)
                {
                    if (item.type == BitType.UsbInput)
                    {
                        item.state = bitStates[i] == '0' ? IOState.IO_LOGICAL_0 : IOState.IO_LOGICAL_1;
                        i++;
                    }
                }
                return true;
            }

            /// <summary>
            /// Lists only the UsbInput entries, each as U plus its number, so inputs 3 and 7 give
            /// U3U7.
            /// </summary>
            public bool SetUsbWatchList(ref List<IOMBit> bitList)
            {
                if (bitList.Count == 0) return false;
                string bitListString = "";
                foreach (var bit in bitList)
                {
                    if (bit.type == BitType.UsbInput)
                    {
                        bitListString += "U" + bit.number.ToString();
                    }
                }
                string bitStates;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Plc, PacketType.StringPacket, new Object[] { bitListString, PLCClassRequests.SetUsbWatchList }, out bitStates);
                // The reply is read the same way as in GetUsbWatchList: one character per UsbInput
                // entry, in list order.
                if (retVal != ReturnCode.SUCCESS) return false; //return false if the bit return failed
                int i = 0;
                foreach (var bit in bitList)
                {
                    if (bit.type == BitType.UsbInput)
                    {
                        bit.state = bitStates[i] == '0' ? IOState.IO_LOGICAL_0 : IOState.IO_LOGICAL_1;
                        i++;
                    }
                }
                return true;
            }

            /// <summary>
            /// Shared by the input, output and memory readers. The bit number is sent unchanged,
            /// unlike the setters below, which convert to zero-based.
            /// </summary>
            private ReturnCode GetIoState(int bitNumber, PLCClassRequests requestType, out IOState io_state)
            {
                if ((bitNumber < 0) || (bitNumber > 1312))
                {
                    io_state = IOState.IO_INDEX_OUT_OF_RANGE;
                }

                if (requestType == PLCClassRequests.GetMemoryState && bitNumber > 1024)
                {
                    io_state = IOState.IO_INDEX_OUT_OF_RANGE;
                }

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Plc, PacketType.IntPacket, new Object[] { bitNumber, requestType }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    io_state = IOState.IO_STATE_UNKNOWN;
                    return retVal;
                }
                // Only the exact texts SET and RESET map to logical states; anything else, such as
                // an error text, gives IO_STATE_UNKNOWN with the request's own code.
                if (Message == "SET")
                {
                    io_state = IOState.IO_LOGICAL_1;
                }
                else if (Message == "RESET")
                {
                    io_state = IOState.IO_LOGICAL_0;
                }
                else
                {
                    io_state = IOState.IO_STATE_UNKNOWN;
                }
                    
                return retVal;
            }

            /// <summary>
            /// Only output and memory bits can be forced, numbered 1 to 80. The number is made
            /// zero-based before sending, so bit 1 goes out as 0; type and state go as their enum
            /// numbers in an IntIntIntPacket.
            /// </summary>
            public ReturnCode SetIoForceState(int ioBit, BitType bitType, ForceState state)
            {
                if (bitType != BitType.Output && bitType != BitType.Memory)
                {
                    return ReturnCode.ERROR_INVALID_PLC_BIT_TYPE;
                }

                if (ioBit < 1 || ioBit > 80)
                {
                    return ReturnCode.ERROR_INVALID_PLC_BIT_NUMBER;
                }

                ioBit--;

                string Message;
                return m_parent.SendAndReceive(ClassType.Plc, PacketType.IntIntIntPacket, new object[]{ioBit, bitType, state, PLCClassRequests.SetIoForceState}, out Message);
            }

            /// <summary>
            /// Shared by the inversion and force setters for inputs; the bit number is made
            /// zero-based before sending, so input 5 goes out as 4.
            /// </summary>
            private ReturnCode SetInputOrForceState(int inputBit, int state, PLCClassRequests requestType)
            {
                if ((inputBit < 0) || (inputBit > 80))
                {
                    return ReturnCode.ERROR_INVALID_PLC_BIT_NUMBER;
                }
                inputBit--;

                string Message;
                return m_parent.SendAndReceive(ClassType.Plc, PacketType.IntIntPacket, new object[] { inputBit, state, requestType }, out Message);
            }

            /// <summary>
            /// Local copy of the skinning words: 12 int words, 11 float words and 11 double words.
            /// dataChanged starts true, so the first deferred set after construction still sends.
            /// </summary>
            private class MpuSkinningDataPacket
            {
                public int[] W;
                public float[] FW;
                public double[] DFW;
                public bool dataChanged;

                public MpuSkinningDataPacket()
                {
                    W = new int[12];
                    FW = new float[11];
                    DFW = new double[11];
                    dataChanged = true;
                }
            }

            private static MpuSkinningDataPacket skinningData;
            private static byte[] skinningPacket;

            /// <summary>
            /// Writes every word into skinningPacket from index 8 in the order W, FW, DFW, in
            /// BitConverter's machine byte order: W at 8 to 55, FW at 56 to 99, DFW at 100 to 187.
            /// dataChanged is cleared before sending, so a failed send does not leave it set.
            /// </summary>
            private bool SendSkinningData()
            {
                skinningData.dataChanged = false;
                int index = 8;
                for (int i = 0; i < skinningData.W.Length; i++)
                {
                    byte[] intVal = BitConverter.GetBytes(skinningData.W[i]);
                    for (int j = 0; j < intVal.Length; j++)
                    {
                        skinningPacket[index++] = intVal[j];
                    }
                }

                for (int i = 0; i < skinningData.FW.Length; i++)
                {
                    byte[] floatVal = BitConverter.GetBytes(skinningData.FW[i]);
                    for (int j = 0; j < floatVal.Length; j++)
                    {
                        skinningPacket[index++] = floatVal[j];
                    }
                }

                for (int i = 0; i < skinningData.DFW.Length; i++)
                {
                    byte[] doubleVal = BitConverter.GetBytes(skinningData.DFW[i]);
                    for (int j = 0; j < doubleVal.Length; j++)
                    {
                        skinningPacket[index++] = doubleVal[j];
                    }
                }

                string returnVal;
                // Sent through the raw path as a PLCDataPacket; success means the controller
                // returned SUCCESS.
                return (m_parent.SendAndReceiveRaw(ClassType.Plc, PacketType.PLCDataPacket, skinningPacket, out returnVal) == ReturnCode.SUCCESS);
            }

            /// <summary>
            /// Index is 1-based, 1 to 12, stored at W[index - 1].
            /// </summary>
            public ReturnCode SetSkinningDataWord(int index, int value, bool sendImmediately = true)
            {
                bool changed = true;
                if ((index <= 0) || (index > 12))
                {
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }

                // needsSend is decided from the flag before this update. With sendImmediately
                // false, a call sends only if an earlier change is still unsent: after a send,
                // setting word 1 to 5 stores it and marks a change without sending, and a
                // following deferred set of word 2 then sends both.
                bool needsSend = sendImmediately || skinningData.dataChanged;

                index--;
                if (skinningData.W[index] != value)
                {
                    skinningData.W[index] = value;
                    // Setting the same value again leaves the flag as it was.
                    skinningData.dataChanged |= changed;
                }

                if (needsSend)
                {
                    if (!SendSkinningData())
                    {
                        return ReturnCode.ERROR_PLC_SEND_SKINNING_DATA;
                    }
                    return ReturnCode.SUCCESS;
                }
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Reads the local copy only, with no request, so it returns what was last set through
            /// this class.
            /// </summary>
            public ReturnCode GetSkinningDataWord(int index, out int skinning_data_word)
            {
                if ((index <= 0) || (index > 12))
                {
                    skinning_data_word = 0;
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }

                index--;
                skinning_data_word = skinningData.W[index];
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Index is 1-based, 1 to 11 for the float words; the send rule is the same as for
            /// SetSkinningDataWord.
            /// </summary>
            public ReturnCode SetSkinningDataFloatWord(int index, float value, bool sendImmediately = true)
            {
                bool changed = true;
                if ((index <= 0) || (index > skinningData.FW.Length))
                {
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }

                bool needsSend = sendImmediately || skinningData.dataChanged;

                index--;
                if (skinningData.FW[index] != value)
                {
                    skinningData.FW[index] = value;
                    skinningData.dataChanged |= changed;
                }

                if (needsSend)
                {
                    if (!SendSkinningData())
                    {
                        return ReturnCode.ERROR_PLC_SEND_SKINNING_DATA;
                    }
                    return ReturnCode.SUCCESS;
                }
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Local read only; NaN with an error code for an index outside 1 to 11.
            /// </summary>
            public ReturnCode GetSkinningDataFloatWord(int index, out float float_word)
            {
                if ((index <= 0) || (index > skinningData.FW.Length))
                {
                    float_word = float.NaN;
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }

                index--;
                float_word = skinningData.FW[index];
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Index is 1-based, 1 to 11 for the double words; the send rule is the same as for
            /// SetSkinningDataWord.
            /// </summary>
            public ReturnCode SetSkinningDataDoubleFloatWord(int index, double value, bool sendImmediately = true)
            {
                bool changed = true;
                if ((index <= 0) || (index > skinningData.DFW.Length))
                {
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }

                bool needsSend = sendImmediately || skinningData.dataChanged;

                index--;
                if (skinningData.DFW[index] != value)
                {
                    skinningData.DFW[index] = value;
                    skinningData.dataChanged |= changed;
                }

                if (needsSend)
                {
                    if (!SendSkinningData())
                    {
                        return ReturnCode.ERROR_PLC_SEND_SKINNING_DATA;
                    }
                    return ReturnCode.SUCCESS;
                }
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Local read only; NaN with an error code for an index outside 1 to 11.
            /// </summary>
            public ReturnCode GetSkinningDataDoubleFloatWord(int index, out double word)
            {
                if ((index <= 0) || (index > skinningData.DFW.Length))
                {
                    word = double.NaN;
                    return ReturnCode.ERROR_INVALID_SKINNING_DATA_WORD_INDEX;
                }

                index--;
                word = skinningData.DFW[index];
                return ReturnCode.SUCCESS;
            }

            /// <summary>
            /// Inverted sends 1 and NotInverted sends 0.
            /// </summary>
            public ReturnCode SetInputInversionState(int inputBit, InversionState state)
            {
                return SetInputOrForceState(inputBit, state == InversionState.Inverted ? 1 : 0, PLCClassRequests.SetInputInversionState);
            }

            /// <summary>
            /// ForcedOn and ForcedOff both send 1 and NotForced sends 0, so the request carries
            /// only whether the input is forced, not which way.
            /// </summary>
            public ReturnCode SetInputForceState(int inputBit, ForceState state)
            {
                return SetInputOrForceState(inputBit, state != ForceState.NotForced ? 1 : 0, PLCClassRequests.SetInputForceState);
            }

            public ReturnCode GetInputState(int bitNumber, out IOState input_state)
            {
                return GetIoState(bitNumber, PLCClassRequests.GetInputState, out input_state);
            }

            public ReturnCode GetOutputState(int bitNumber, out IOState io_state)
            {
                return GetIoState(bitNumber, PLCClassRequests.GetOutputState, out io_state);
            }

            public ReturnCode GetMemoryState(int bitNumber, out IOState io_state)
            {
                return GetIoState(bitNumber, PLCClassRequests.GetMemoryState, out io_state);
            }

            /// <summary>
            /// The bool overloads fold a failed request and an unknown state into false, the same
            /// as logical 0.
            /// </summary>
            public bool GetMemoryState(int bitNumber)
            {
                IOState currentState;
                return ((GetMemoryState(bitNumber, out currentState) == ReturnCode.SUCCESS) && (currentState == IOState.IO_LOGICAL_1));
            }

            public bool GetInputState(int bitNumber)
            {
                IOState currentState;
                return ((GetInputState(bitNumber, out currentState) == ReturnCode.SUCCESS) && (currentState == IOState.IO_LOGICAL_1));
            }

            public bool GetOutputState(int bitNumber)
            {
                IOState currentState;
                return ((GetOutputState(bitNumber, out currentState) == ReturnCode.SUCCESS) && (currentState == IOState.IO_LOGICAL_1));
            }

            /// <summary>
            /// Sends a zero-based index and returns the raw reply text, with the code through
            /// return_code.
            /// </summary>
            private string GetPlcData(PLCClassRequests requestType, int index, out ReturnCode return_code)
            {
                string Message;
                return_code = m_parent.SendAndReceive(ClassType.Plc, PacketType.IntPacket, new Object[] { index, requestType }, out Message);
                return Message;
            }

            /// <summary>
            /// Word indexes are 1 to 88 and are sent zero-based, so word 1 is requested as 0. value
            /// stays 0 on error.
            /// </summary>
            public ReturnCode GetWordValue(int index, out int value)
            {
                value = 0;

                if (index < 1 || index > 88)
                {
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;
                string Message = GetPlcData(PLCClassRequests.GetWordValue, index - 1, out retVal);

                if (retVal == ReturnCode.SUCCESS)
                {
                    // Int32.Parse throws on text that is not an integer.
                    value = Int32.Parse(Message);
                }

                return retVal;
            }

            /// <summary>
            /// Double words are 1 to 22, sent zero-based; the reply is parsed as a 64-bit integer.
            /// </summary>
            public ReturnCode GetDoubleWordValue(int index, out Int64 value)
            {
                value = 0;

                if (index < 1 || index > 22)
                {
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;
                string Message = GetPlcData(PLCClassRequests.GetDoubleWordValue, index - 1, out retVal);

                if (retVal == ReturnCode.SUCCESS)
                {
                    value = Int64.Parse(Message);
                }

                return retVal;
            }

            /// <summary>
            /// Float words are 1 to 44, sent zero-based; value stays NaN on error.
            /// </summary>
            public ReturnCode GetFloatWordValue(int index, out float value)
            {
                value = float.NaN;

                if (index < 1 || index > 44)
                {
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;
                string Message = GetPlcData(PLCClassRequests.GetFloatWordValue, index - 1, out retVal);

                if (retVal == ReturnCode.SUCCESS)
                {
                    // float.Parse uses the current culture.
                    value = float.Parse(Message);
                }

                return retVal;
            }

            /// <summary>
            /// Double float words are 1 to 22, sent zero-based; value stays NaN on error and
            /// Double.Parse uses the current culture.
            /// </summary>
            public ReturnCode GetDoubleFloatWordValue(int index, out double value)
            {
                value = double.NaN;

                if (index < 1 || index > 22)
                {
                    return ReturnCode.ERROR_OUT_OF_RANGE;
                }

                ReturnCode retVal;
                string Message = GetPlcData(PLCClassRequests.GetDoubleFloatWordValue, index - 1, out retVal);

                if (retVal == ReturnCode.SUCCESS)
                {
                    value = Double.Parse(Message);
                }

                return retVal;
            }

            /// <summary>
            /// Event number and state go as two ints in an IntIntPacket, without range checks.
            /// </summary>
            public ReturnCode SetSkinEventState(int eventNumber, int state)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Plc, PacketType.IntIntPacket, new object[] { eventNumber, state, PLCClassRequests.SetSkinEventState }, out Message);
            }

            /// <summary>
            /// The bit is sent as its enum number. A reply of 1 is logical 1 and any other integer
            /// is logical 0; the state stays unknown on failure.
            /// </summary>
            public ReturnCode GetPcSystemVariableBit(PcToMpuSysVarBit bit, out IOState state)
            {
                state = IOState.IO_STATE_UNKNOWN;

                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Plc, PacketType.IntPacket, new object[] { bit, PLCClassRequests.GetPcSystemVariableBit }, out Message);

                if (retVal == ReturnCode.SUCCESS)
                {
                    state = Int32.Parse(Message) == 1 ? IOState.IO_LOGICAL_1 : IOState.IO_LOGICAL_0;
                }

                return retVal;
            }

            /// <summary>
            /// Same reply rule as GetPcSystemVariableBit, for bits in the other direction.
            /// </summary>
            public ReturnCode GetPlcSystemVariableBit(MpuToPcSysVarBit bit, out IOState state)
            {
                state = IOState.IO_STATE_UNKNOWN;

                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Plc, PacketType.IntPacket, new object[] { bit, PLCClassRequests.GetPlcSystemVariableBit }, out Message);

                if (retVal == ReturnCode.SUCCESS)
                {
                    state = Int32.Parse(Message) == 1 ? IOState.IO_LOGICAL_1 : IOState.IO_LOGICAL_0;
                }

                return retVal;
            }

            /// <summary>
            /// state stays 3 when the request fails; otherwise the reply is read with
            /// Convert.ToInt32.
            /// </summary>
            public ReturnCode GetSkinEventState(int skin_event, out int state)
            {
                state = 3;

                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Plc, PacketType.IntPacket, new Object[] { skin_event, PLCClassRequests.GetSkinEventState }, out Message);

                if (retVal == ReturnCode.SUCCESS)
                {
                    state = Convert.ToInt32(Message);
                }

                return retVal;
            }

            /// <summary>
            /// Forces the save flag off; the request code is not a string, so no suffix is added.
            /// The reply is a decimal unsigned 64-bit number returned as is. After a failed request
            /// the text does not parse, so the method returns 0, the same as all bits clear.
            /// </summary>
            public UInt64 GetVcpLedStates()
            {
                string returnValue;
                m_parent.SendAndReceive(ClassType.Plc, PacketType.RegularPacket, PLCClassRequests.GetVcpLedStates, out returnValue, false);

                UInt64 retVal;
                if (UInt64.TryParse(returnValue, out retVal))
                {
                    return retVal;
                }

                return 0;
            }
        }

        /// <summary>
        /// Layout queries for areas of the controller's screen.
        /// </summary>
        public class Screen
        {
            public enum Viewport
            {
                VIEWPORT_ACTIVE_G_CODES,
                VIEWPORT_DRO,
                VIEWPORT_FKEY,
                VIEWPORT_MESSAGE
            }

            private CNCPipe m_parent;

            public Screen(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// The reply is width_height, each part parsed with Convert.ToInt16, so each must fit
            /// -32768 to 32767; 800_600 gives 800 and 600. Both are 0 on failure.
            /// </summary>
            public ReturnCode GetViewportInfo(Viewport viewport, out int width, out int height)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Screen, PacketType.IntPacket, new object[] { viewport, ScreenClassRequests.GetViewportInfo }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    width = 0;
                    height = 0;
                }
                else
                {
                    width = Convert.ToInt16(Message.Split('_')[0]);
                    height = Convert.ToInt16(Message.Split('_')[1]);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Machine state queries and a few setters, with the enums that the Job line builders also
        /// use.
        /// </summary>
        public class State
        {
            public enum CircularInterpolationDirection
            {
                CLOCKWISE,
                COUNTERCLOCKWISE
            }

            public enum CircularInterpolationPlane
            {
                XY,
                ZX,
                YZ
            }

            public enum ConsoleTypes
            {
                JOGBOARD,
                LEGACY,
                VIRTUAL,
                OFFLINE,
                JOGBOARD_WITH_VCP,
            }

            public enum FeedHoldState
            {
                FEED_HOLD_ON,
                FEED_HOLD_OFF,
                UNKNOWN
            }

            public enum HomingType
            {
                JOG,
                HOMESWITCH,
                REFMARKHS,
                HOMEINPLACE,
                ABSOLUTEHOME,
                UNKNOWN
            }

            public enum MdiState
            {
                IN_MDI,
                NOT_IN_MDI,
                UNKNOWN
            }

            public enum MoveMode
            {
                RAPID,
                LINEAR,
                CW_ARC,
                CCW_ARC,
                UNKNOWN
            }

            public enum PositioningMode
            {
                ABSOLUTE,
                INCREMENTAL,
                UNKNOWN
            }

            public enum UnitsOfMeasure
            {
                INCH_UNITS,
                METRIC_UNITS,
                UNKNOWN
            }

            public enum Value
            {
                MAX,
                MIN
            }

            private CNCPipe m_parent;

            public State(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Keeps the 1024 by 768 defaults unless the reply has exactly two underscore-separated
            /// parts, so 1920_1080 gives 1920 and 1080. Non-numeric parts throw from
            /// Convert.ToInt32.
            /// </summary>
            public ReturnCode GetScreenSize(out int width, out int height)
            {
                width = 1024;
                height = 768;

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetScreenSize, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    var split_message = Message.Split('_');
                    if (split_message.Length == 2)
                    {
                        width = Convert.ToInt32(split_message[0]);
                        height = Convert.ToInt32(split_message[1]);
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Same reply format and defaults as GetScreenSize.
            /// </summary>
            public ReturnCode GetMonitorSize(out int width, out int height)
            {
                width = 1024;
                height = 768;

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetMonitorSize, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    var split_message = Message.Split('_');
                    if (split_message.Length == 2)
                    {
                        width = Convert.ToInt32(split_message[0]);
                        height = Convert.ToInt32(split_message[1]);
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Same width_height style reply, read as x_y, with 0, 0 as defaults.
            /// </summary>
            public ReturnCode GetScreenPosition(out int x, out int y)
            {
                x = 0;
                y = 0;

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetScreenPosition, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    var split_message = Message.Split('_');
                    if (split_message.Length == 2)
                    {
                        x = Convert.ToInt32(split_message[0]);
                        y = Convert.ToInt32(split_message[1]);
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Any reply that does not convert to an int is caught and reported as 0 with the
            /// request's own code.
            /// </summary>
            public ReturnCode GetAcornBoardRevision(out int revision)
            {
                revision = 0;

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetAcornBoardRevision, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    try
                    {
                        revision = Convert.ToInt32(Message);
                    }
                    catch
                    {
                        revision = 0;
                    }
                }

                return retVal;
            }

            public ReturnCode GetFullPathJobNameCurrent(out string job_name)
            {
                return m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetFullPathJobNameCurrent, out job_name);
            }

            public ReturnCode GetCurrentLineInfo(out int line_number, out int program_number, out int stack_level)
            {
                line_number = 0;
                program_number = 0;
                stack_level = 0;

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetCurrentLineInfo, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    var split_message = Message.Split(new char[] { '_' }, 3);
                    try
                    {
                        line_number = Int32.Parse(split_message[0]);
                        program_number = Int32.Parse(split_message[1]);
                        stack_level = Int32.Parse(split_message[2]);
                    }
                    catch (FormatException)
                    {
                        line_number = 0;
                        program_number = 0;
                        stack_level = 0;
                    }
                }
                return retVal;
            }

            /// <summary>
            /// Split on underscores; a failed request gives an empty array.
            /// </summary>
            public ReturnCode GetActiveGCodes(out string[] active_g_codes)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetActiveGCodes, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    active_g_codes = new string[0];
                }
                else
                {
                    active_g_codes = Message.Split('_');
                }
                return retVal;
            }

            /// <summary>
            /// Only FeedHoldOn gives FEED_HOLD_ON. Any other successful reply, recognised or not,
            /// gives FEED_HOLD_OFF, and UNKNOWN is used only when the request fails.
            /// </summary>
            public ReturnCode GetFeedHoldState(out FeedHoldState feed_hold_state)
            {
                ReturnCode retVal;
                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetFeedHoldState, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    feed_hold_state = FeedHoldState.UNKNOWN;
                    return retVal;
                }
                if (Message == "FeedHoldOn")
                {
                    feed_hold_state = FeedHoldState.FEED_HOLD_ON;
                }
                else if (Message == "FeedHoldOff")
                {
                    feed_hold_state = FeedHoldState.FEED_HOLD_OFF;
                }
                else
                {
                    feed_hold_state = FeedHoldState.FEED_HOLD_OFF;
                }

                return retVal;
            }

            /// <summary>
            /// Split on underscores like GetActiveGCodes; an empty array on failure.
            /// </summary>
            public ReturnCode GetGCodeDisplay(out string[] g_code_display)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetGCodeDisplay, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    g_code_display = new string[0];
                }
                else
                {
                    try
                    {
                        g_code_display = Message.Split('_');
                    }
                    catch (Exception)
                    {
                        g_code_display = new string[0];
                        return retVal;
                    }
                }
                return retVal;
            }

            public ReturnCode GetJobNameCurrent(out string job_name)
            {
                return m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetJobNameCurrent, out job_name);
            }

            /// <summary>
            /// The file at this fixed path has the name RunCommand writes when no cycle start is
            /// required. While it exists the job counts as running and the controller is not asked.
            /// </summary>
            public ReturnCode IsJobRunning(out bool job_running)
            {
                job_running = false;
                if (File.Exists("C:\\cncm\\loadcommand.txt"))
                {
                    job_running = true;
                    return ReturnCode.SUCCESS;
                }

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.IsJobRunning, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    // The reply is an integer flag: 0 is false and any other value true.
                    job_running = Convert.ToBoolean(Convert.ToInt32(Message));
                }

                return retVal;
            }

            /// <summary>
            /// Same reply format as GetCurrentLineInfo; the third part is ignored, and both values
            /// reset to 0 on a FormatException.
            /// </summary>
            public ReturnCode GetCurrentStackLevelZeroLineInfo(out int line_number, out int program_number)
            {
                line_number = 0;
                program_number = 0;

                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetCurrentStackLevelZeroLineInfo, out Message);
                if (retVal == ReturnCode.SUCCESS)
                {
                    var split_message = Message.Split(new char[] { '_' }, 3);
                    try
                    {
                        line_number = Int32.Parse(split_message[0]);
                        program_number = Int32.Parse(split_message[1]);
                    }
                    catch (FormatException)
                    {
                        line_number = 0;
                        program_number = 0;
                    }
                }
                return retVal;
            }

            /// <summary>
            /// Only the exact texts InMdi and NotInMdi are recognised; anything else gives UNKNOWN.
            /// </summary>
            public ReturnCode GetMdiState(out MdiState mdi_state)
            {
                ReturnCode retVal;
                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetMdiState, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    mdi_state = MdiState.UNKNOWN;
                    return retVal;
                }
                if (Message == "InMdi")
                {
                    mdi_state = MdiState.IN_MDI;
                }
                else if (Message == "NotInMdi")
                {
                    mdi_state = MdiState.NOT_IN_MDI;
                }
                else
                {
                    mdi_state = MdiState.UNKNOWN;
                }

                return retVal;
            }

            /// <summary>
            /// Reply texts RAPID, LINEAR, CW and CCW map to the four modes; anything else is
            /// UNKNOWN.
            /// </summary>
            public ReturnCode GetMoveMode(out MoveMode move_mode)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetMoveMode, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    move_mode = MoveMode.UNKNOWN;
                    return retVal;
                }

                if (Message == "RAPID")
                {
                    move_mode = MoveMode.RAPID;
                    return retVal;
                }
                else if (Message == "LINEAR")
                {
                    move_mode = MoveMode.LINEAR;
                    return retVal;
                }
                else if (Message == "CW")
                {
                    move_mode = MoveMode.CW_ARC;
                    return retVal;
                }
                else if (Message == "CCW")
                {
                    move_mode = MoveMode.CCW_ARC;
                    return retVal;
                }

                move_mode = MoveMode.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// Only ABSOLUTE and INCREMENTAL are recognised.
            /// </summary>
            public ReturnCode GetPositioningMode(out PositioningMode positioning_mode)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetPositioningMode, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    positioning_mode = PositioningMode.UNKNOWN;
                    return retVal;
                }

                if (Message == "ABSOLUTE")
                {
                    positioning_mode = PositioningMode.ABSOLUTE;
                    return retVal;
                }
                else if (Message == "INCREMENTAL")
                {
                    positioning_mode = PositioningMode.INCREMENTAL;
                    return retVal;
                }

                positioning_mode = PositioningMode.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// The return code is not checked first: after a failure the text is PIPEISBROKEN,
            /// which matches neither unit, so units becomes UNKNOWN.
            /// </summary>
            public ReturnCode GetUnitsOfMeasureDefault(out UnitsOfMeasure units)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetUnitsOfMeasureDefault, out Message);
                if (Message == "INCH_UNITS")
                {
                    units = UnitsOfMeasure.INCH_UNITS;
                    return retVal;
                }
                else if (Message == "METRIC_UNITS")
                {
                    units = UnitsOfMeasure.METRIC_UNITS;
                    return retVal;
                }

                units = UnitsOfMeasure.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// Any value other than INCH_UNITS, including UNKNOWN, selects the metric request.
            /// </summary>
            private ReturnCode SetDefaultUnits(UnitsOfMeasure unitsOfMeasure)
            {
                StateClassRequests request = unitsOfMeasure == UnitsOfMeasure.INCH_UNITS ? StateClassRequests.SetImperialUnits : StateClassRequests.SetMetricUnits;

                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, request, out Message);
            }

            /// <summary>
            /// Same mapping as SetDefaultUnits, for the DRO's units.
            /// </summary>
            private ReturnCode SetDroUnits(UnitsOfMeasure unitsOfMeasure)
            {
                StateClassRequests request = unitsOfMeasure == UnitsOfMeasure.INCH_UNITS ? StateClassRequests.SetDroImperialUnits : StateClassRequests.SetDroMetricUnits;

                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, request, out Message);
            }

            public ReturnCode SetImperialUnits()
            {
                return SetDefaultUnits(UnitsOfMeasure.INCH_UNITS);
            }

            public ReturnCode SetMetricUnits()
            {
                return SetDefaultUnits(UnitsOfMeasure.METRIC_UNITS);
            }

            public ReturnCode SetDroImperialUnits()
            {
                return SetDroUnits(UnitsOfMeasure.INCH_UNITS);
            }

            public ReturnCode SetDroMetricUnits()
            {
                return SetDroUnits(UnitsOfMeasure.METRIC_UNITS);
            }

            /// <summary>
            /// Same text mapping as GetUnitsOfMeasureDefault, but with an explicit failure check.
            /// </summary>
            public ReturnCode GetUnitsOfMeasureDro(out UnitsOfMeasure units)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetUnitsOfMeasureDro, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    units = UnitsOfMeasure.UNKNOWN;
                    return retVal;
                }

                if (Message == "INCH_UNITS")
                {
                    units = UnitsOfMeasure.INCH_UNITS;
                    return retVal;
                }
                else if (Message == "METRIC_UNITS")
                {
                    units = UnitsOfMeasure.METRIC_UNITS;
                    return retVal;
                }

                units = UnitsOfMeasure.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// Same invariant-culture parse and -999.9 sentinel as the axis getters.
            /// </summary>
            public ReturnCode GetFeedrate(out double feedrate)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetFeedrate, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    feedrate = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out feedrate))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    feedrate = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Same parse and sentinel pattern as GetFeedrate.
            /// </summary>
            public ReturnCode GetSpindleSpeed(out double spindle_speed)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetSpindleSpeed, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    spindle_speed = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out spindle_speed))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    spindle_speed = -999.9;
                }
                return retVal;
            }

            public ReturnCode GetCurrentMachinePosition(out double[] machine_pos)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetCurrentMachinePosition, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    machine_pos = new double[0];
                    return retVal;
                }
                var split_message = Message.Split(' ');

                machine_pos = new double[split_message.Count()];
                for (int i = 0; i < machine_pos.Count(); i++)
                {
                    machine_pos[i] = Convert.ToDouble(split_message[i]);
                }

                return retVal;
            }

            /// <summary>
            /// Same layout as GetCurrentMachinePosition, read as 64-bit integers.
            /// </summary>
            public ReturnCode GetEncoderPosition(out Int64[] encoder_position)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetEncoderPosition, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    encoder_position = new Int64[0];
                    return retVal;
                }
                var split_message = Message.Split(' ');

                encoder_position = new Int64[split_message.Count()];
                for (int i = 0; i < encoder_position.Count(); i++)
                {
                    encoder_position[i] = Convert.ToInt64(split_message[i]);
                }

                return retVal;
            }

            /// <summary>
            /// Integer reply; -999 marks failure.
            /// </summary>
            public ReturnCode GetFeedrateOverride(out int feedrate_override)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetFeedrateOverride, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    feedrate_override = -999;
                    return retVal;
                }

                feedrate_override = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Same space-separated layout as GetCurrentMachinePosition.
            /// </summary>
            public ReturnCode GetCurrentLocalPosition(out double[] local_pos)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetCurrentLocalPosition, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    local_pos = new double[0];
                    return retVal;
                }
                var split_message = Message.Split(' ');

                local_pos = new double[split_message.Count()];
                for (int i = 0; i < local_pos.Count(); i++)
                {
                    local_pos[i] = Convert.ToDouble(split_message[i]);
                }

                return retVal;
            }

            /// <summary>
            /// max_or_min is sent as its enum number: MAX 0, MIN 1.
            /// </summary>
            public ReturnCode GetHighRangeSpindleSpeed(Value max_or_min, out double high_range_spindle_speed)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.IntPacket, new object[] { max_or_min, StateClassRequests.GetHighRangeSpindleSpeed }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    high_range_spindle_speed = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out high_range_spindle_speed))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    high_range_spindle_speed = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Sends the MAX or MIN selector and the value in an IntDoublePacket.
            /// </summary>
            public ReturnCode SetHighRangeSpindleSpeed(Value max_or_min, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.IntDoublePacket, new object[] { max_or_min, value, StateClassRequests.SetHighRangeSpindleSpeed }, out Message);
            }

            public ReturnCode GetMachineHomeAtPowerUp(out HomingType homing_type)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetMachineHomeAtPowerUp, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    homing_type = HomingType.UNKNOWN;
                    return retVal;
                }

                int homingTypeNum;
                // A non-integer reply is reported as ERROR_INVALID_RETURN even though the request
                // itself succeeded.
                if (!Int32.TryParse(Message, out homingTypeNum))
                {
                    homing_type = HomingType.UNKNOWN;
                    return ReturnCode.ERROR_INVALID_RETURN;
                }
                // HomingTypes 0 - 4 are the known types; anything larger is reported as UNKNOWN
                homing_type = (HomingType)Math.Min((int)HomingType.UNKNOWN, homingTypeNum);
                return retVal;
            }

            /// <summary>
            /// Only the exact reply true counts as jogging.
            /// </summary>
            public ReturnCode GetJogState(out bool jog_state)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetJogState, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    jog_state = false;
                    return retVal;
                }

                else if (Message == "true")
                {
                    jog_state = true;
                }
                else
                {
                    jog_state = false;
                }

                return retVal;
            }

            /// <summary>
            /// The homing type goes as its enum number, JOG 0 to ABSOLUTEHOME 4; UNKNOWN would go
            /// out as 5.
            /// </summary>
            public ReturnCode SetMachineHomeAtPowerUp(HomingType homing_type)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.IntPacket, new object[] { homing_type, StateClassRequests.SetMachineHomeAtPowerUp }, out Message);
            }

            /// <summary>
            /// Both coordinates go as a DoubleDoublePacket.
            /// </summary>
            public ReturnCode SetPlasmaInterruptPoint(double interrupt_x, double interrupt_y)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.DoubleDoublePacket, new object[] { interrupt_x, interrupt_y, StateClassRequests.SetPlasmaInterruptPoint }, out Message);
            }

            /// <summary>
            /// A failed request gives a 32-character string of 1s rather than an empty one.
            /// </summary>
            public ReturnCode GetUsbInputInversions(out string inversionBits)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetUsbInputInversions, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    inversionBits = "11111111111111111111111111111111";
                    return retVal;
                }
                inversionBits = Message;
                return retVal;
            }

            /// <summary>
            /// The characters are sent as one string in a StringPacket, in array order.
            /// </summary>
            public ReturnCode SetUsbInputInversions(char[] inputInversions)
            {
                string inversionBits = new string(inputInversions);

                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.StringPacket, new object[] { inversionBits, StateClassRequests.SetUsbInputInversions }, out Message);
            }

            public ReturnCode ToggleUsbInputInversionBit(int inpNum)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.IntPacket, new object[] { inpNum, StateClassRequests.ToggleUsbInputInversionBit }, out Message);
            }

            /// <summary>
            /// Always returns a two-entry array; each reply character of 1 sets the matching entry.
            /// The reply must not exceed two characters, or indexing past the array throws.
            /// </summary>
            public ReturnCode GetUsbOnlineBits(out bool[] onlineBits)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetUsbOnlineBits, out Message);
                onlineBits = new bool[2];
                if (retVal != ReturnCode.SUCCESS)
                {
                    onlineBits[0] = onlineBits[1] = false;
                }
                else
                {
                    for (int i = 0; i < Message.Length; i++)
                    {
                        onlineBits[i] = Message[i] == '1';
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Only the exact reply true counts.
            /// </summary>
            public ReturnCode IsPCPoweringOff(out bool isPCPoweringOff)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.IsPCPoweringOff, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    isPCPoweringOff = false;
                    return retVal;
                }

                if (Message == "true")
                {
                    isPCPoweringOff = true;
                    return retVal;
                }

                isPCPoweringOff = false;
                return retVal;
            }

            /// <summary>
            /// A failed request reports the API as restricted. A successful reply is an integer
            /// flag, 0 being unrestricted.
            /// </summary>
            public ReturnCode IsAPIRestricted(out bool apiRestricted)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.IsAPIRestricted, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    apiRestricted = true;
                    return retVal;
                }

                apiRestricted = Convert.ToBoolean(Convert.ToInt32(Message));
                return retVal;
            }

            /// <summary>
            /// A failed request reports OFFLINE; a successful reply is cast to ConsoleTypes without
            /// a range check.
            /// </summary>
            public ReturnCode GetConsoleType(out ConsoleTypes consoleType)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.State, PacketType.RegularPacket, StateClassRequests.GetConsoleType, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    consoleType = ConsoleTypes.OFFLINE;
                    return retVal;
                }

                consoleType = (ConsoleTypes)Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode SetConsoleType(ConsoleTypes consoleType)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.State, PacketType.IntPacket, new object[] { consoleType, StateClassRequests.SetConsoleType }, out Message);
            }
        }

        /// <summary>
        /// Licensing, hardware and installation queries, plus program-wide actions such as exiting
        /// and creating a report.
        /// </summary>
        public class Sys
        {
            public enum LicenseVersion
            {
                PreVersionedLicense,
                V540
            }

            /// <summary>
            /// One expansion device found by GetEther1616DeviceInfo; both parts are filled only
            /// when they parse.
            /// </summary>
            public struct Ether1616Device
            {
                public IPAddress IP { get; set; }
                public int? DeviceNumber { get; set; }
            }

            public enum MachineTypes
            {
                ACORN,
                ACORNSIX,
                HICKORY,
                OAK,
                ALLINONEDC,
                EMULATOR,
                UNKNOWN
            }

            public enum Plugins
            {
                HARDWARE_KEY,
                ATC,
                CNC12_C,
                ENGINE_BLOCK,
                AUTO_PORT_CHAMBER,
                MILLWRITE
            }

            public enum UnlockVersions
            {
                UNKNOWN = 0,
                FREE_MILL,
                PRO_MILL,
                ULTIMATE_MILL,
                ULTIMATE_PLUS_MILL,
                FREE_LATHE,
                PRO_LATHE,
                ULTIMATE_LATHE,
                ULTIMATE_PLUS_LATHE,
                FREE_ROUTER,
                PRO_ROUTER,
                ULTIMATE_ROUTER,
                ULTIMATE_PLUS_ROUTER,
                FREE_PLASMA,
                PRO_PLASMA,
                ULTIMATE_PLASMA,
                ULTIMATE_PLUS_PLASMA,
                FREE_LASER,
                PRO_LASER,
                ULTIMATE_LASER,
                ULTIMATE_PLUS_LASER
            }

            private CNCPipe m_parent;

            public Sys(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// The return code is not checked first, so after a failure the text PIPEISBROKEN
            /// matches no family and gives UNKNOWN. Families are tested in the order PLASMA, MILL,
            /// ROUTER, LATHE, LASER, and ParseUnlockVersion picks the tier: a reply such as
            /// MILL_ULTIMATE_PLUS gives ULTIMATE_PLUS_MILL.
            /// </summary>
            public ReturnCode GetUnlockVersion(out UnlockVersions unlocks)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetUnlockVersion, out Message);


                if (Message.Contains("PLASMA"))
                {
                    int unlockVersion = ParseUnlockVersion(Message);
                    if (unlockVersion == 1)
                    {
                        unlocks = UnlockVersions.PRO_PLASMA;
                    }
                    else if (unlockVersion == 2)
                    {
                        unlocks = UnlockVersions.ULTIMATE_PLASMA;
                    }
                    else if (unlockVersion == 3)
                    {
                        unlocks = UnlockVersions.ULTIMATE_PLUS_PLASMA;
                    }
                    else
                    {
                        unlocks = UnlockVersions.FREE_PLASMA;
                    }
                    return retVal;
                }
                else if (Message.Contains("MILL"))
                {
                    int unlockVersion = ParseUnlockVersion(Message);
                    if (unlockVersion == 1)
                    {
                        unlocks = UnlockVersions.PRO_MILL;
                    }
                    else if (unlockVersion == 2)
                    {
                        unlocks = UnlockVersions.ULTIMATE_MILL;
                    }
                    else if (unlockVersion == 3)
                    {
                        unlocks = UnlockVersions.ULTIMATE_PLUS_MILL;
                    }
                    else
                    {
                        unlocks = UnlockVersions.FREE_MILL;
                    }
                    return retVal;
                }
                else if (Message.Contains("ROUTER"))
                {
                    int unlockVersion = ParseUnlockVersion(Message);
                    if (unlockVersion == 1)
                    {
                        unlocks = UnlockVersions.PRO_ROUTER;
                    }
                    else if (unlockVersion == 2)
                    {
                        unlocks = UnlockVersions.ULTIMATE_ROUTER;
                    }
                    else if (unlockVersion == 3)
                    {
                        unlocks = UnlockVersions.ULTIMATE_PLUS_ROUTER;
                    }
                    else
                    {
                        unlocks = UnlockVersions.FREE_ROUTER;
                    }
                    return retVal;
                }
                else if (Message.Contains("LATHE"))
                {
                    int unlockVersion = ParseUnlockVersion(Message);
                    if (unlockVersion == 1)
                    {
                        unlocks = UnlockVersions.PRO_LATHE;
                    }
                    else if (unlockVersion == 2)
                    {
                        unlocks = UnlockVersions.ULTIMATE_LATHE;
                    }
                    else if (unlockVersion == 3)
                    {
                        unlocks = UnlockVersions.ULTIMATE_PLUS_LATHE;
                    }
                    else
                    {
                        unlocks = UnlockVersions.FREE_LATHE;
                    }
                    return retVal;
                }
                else if (Message.Contains("LASER"))
                {
                    int unlockVersion = ParseUnlockVersion(Message);
                    if (unlockVersion == 1)
                    {
                        unlocks = UnlockVersions.PRO_LASER;
                    }
                    else if (unlockVersion == 2)
                    {
                        unlocks = UnlockVersions.ULTIMATE_LASER;
                    }
                    else if (unlockVersion == 3)
                    {
                        unlocks = UnlockVersions.ULTIMATE_PLUS_LASER;
                    }
                    else
                    {
                        unlocks = UnlockVersions.FREE_LASER;
                    }
                    return retVal;
                }
                unlocks = UnlockVersions.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// Starts at PreVersionedLicense; a successful reply is an integer cast to
            /// LicenseVersion without a range check.
            /// </summary>
            public ReturnCode GetHighestLicenseVersion(out LicenseVersion highestVersion)
            {
                string returnValue;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetHighestLicenseVersion, out returnValue);

                highestVersion = LicenseVersion.PreVersionedLicense;
                if (retVal == ReturnCode.SUCCESS)
                {
                    highestVersion = (LicenseVersion)Convert.ToInt32(returnValue);
                }

                return retVal;
            }

            /// <summary>
            /// Anything other than V540 maps to 5.0.
            /// </summary>
            public double LicenseVersionToDouble(LicenseVersion licenseVersion)
            {
                switch (licenseVersion)
                {
                    case LicenseVersion.V540:
                        return 5.4;
                    case LicenseVersion.PreVersionedLicense:
                    default:
                        return 5.0;
                }
            }

            /// <summary>
            /// Takes the text after the first underscore: PRO gives 1, ULTIMATE 2, ULTIMATE_PLUS 3,
            /// anything else 0. Without an underscore, IndexOf gives -1 and the whole reply is
            /// compared, which gives 0, the free tier.
            /// </summary>
            private int ParseUnlockVersion(string response)
            {
                string version = response.Substring(response.IndexOf('_') + 1);

                if (version == "PRO")
                {
                    // The offsets come from the plasma members, but every family lists FREE, PRO,
                    // ULTIMATE and ULTIMATE_PLUS in the same order, so the same 1, 2 and 3 apply
                    // to all of them.
                    return (int)(UnlockVersions.PRO_PLASMA - UnlockVersions.FREE_PLASMA);
                }
                else if (version == "ULTIMATE")
                {
                    return (int)(UnlockVersions.ULTIMATE_PLASMA - UnlockVersions.FREE_PLASMA);
                }
                else if (version == "ULTIMATE_PLUS")
                {
                    return (int)(UnlockVersions.ULTIMATE_PLUS_PLASMA - UnlockVersions.FREE_PLASMA);
                }
                return 0;
            }

            /// <summary>
            /// The plugin goes as its enum number; only the exact reply true counts, so a failed
            /// request gives false.
            /// </summary>
            public ReturnCode GetPluginUnlocked(Plugins plugin, out bool pluginUnlocked)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.IntPacket, new object[] { plugin, SystemClassRequests.GetPluginUnlocked }, out Message);
                pluginUnlocked = Message == "true";
                return retVal;
            }

            /// <summary>
            /// Convert.ToInt64 throws on non-numeric text; 0 marks failure.
            /// </summary>
            public ReturnCode GetSystemIdentifier(out Int64 identifier)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetSystemIdentifier, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    identifier = 0;
                    return retVal;
                }

                identifier = Convert.ToInt64(Message);
                return retVal;
            }

            /// <summary>
            /// The return code is not checked first; after a failure PIPEISBROKEN matches nothing
            /// and gives UNKNOWN. The reply DEMO maps to EMULATOR.
            /// </summary>
            public ReturnCode GetMachineType(out MachineTypes machine)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetMachineType, out Message);
                if (Message == "ACORN")
                {
                    machine = MachineTypes.ACORN;
                    return retVal;
                }
                else if (Message == "ACORNSIX")
                {
                    machine = MachineTypes.ACORNSIX;
                    return retVal;
                }
                else if (Message == "HICKORY")
                {
                    machine = MachineTypes.HICKORY;
                    return retVal;
                }
                else if (Message == "OAK")
                {
                    machine = MachineTypes.OAK;
                    return retVal;
                }
                else if (Message == "ALLINONEDC")
                {
                    machine = MachineTypes.ALLINONEDC;
                    return retVal;
                }
                else if (Message == "DEMO")
                {
                    machine = MachineTypes.EMULATOR;
                    return retVal;
                }

                machine = MachineTypes.UNKNOWN;
                return retVal;
            }

            public ReturnCode ExitSoftware()
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.ExitSoftware, out Message);
            }

            /// <summary>
            /// Integer reply; 0 devices on failure.
            /// </summary>
            public ReturnCode GetPLCEXP1616NumberofDevices(out int number_of_devices)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetPLCExp1616NumberOfDevices, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    number_of_devices = 0;
                    return retVal;
                }

                number_of_devices = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Same shape as GetPLCEXP1616NumberofDevices.
            /// </summary>
            public ReturnCode GetECAT1616NumberOfDevices(out int number_of_devices)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetEcat1616NumberOfDevices, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    number_of_devices = 0;
                    return retVal;
                }

                number_of_devices = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Parsed even when the request failed: PIPEISBROKEN has no comma, so the list comes
            /// back empty.
            /// </summary>
            public ReturnCode GetEther1616DeviceInfo(out List<Ether1616Device> devices)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetEther1616DeviceInfo, out Message);
                devices = GetEth1616DevicesFromString(Message);
                return retVal;
            }

            /// <summary>
            /// Convert.ToBoolean accepts True or False in any letter case and throws
            /// FormatException on other text such as 1.
            /// </summary>
            public ReturnCode IsENCEXP12Connected(out bool encexp12Connected)
            {
                string returnValue;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.IsENCEXP12Connected, out returnValue);

                encexp12Connected = retVal == ReturnCode.SUCCESS && Convert.ToBoolean(returnValue);
                return retVal;
            }

            /// <summary>
            /// Entries are separated by hyphens, each holding an address number and a device number
            /// separated by a comma. Empty entries, entries without a comma, and entries whose
            /// parts do not parse are skipped.
            /// </summary>
            private List<Ether1616Device> GetEth1616DevicesFromString(string value)
            {
                var devSplit = value.Split('-');
                List<Ether1616Device> retVal = new List<Ether1616Device>();
                foreach (string s in devSplit)
                {
                    if (s == String.Empty)
                        continue;
                    var devInfoSplit = s.Split(',');
                    if (devInfoSplit.Length > 1)
                    {
                        IPAddress ip = this.ParseEther1616DeviceAddress(devInfoSplit[0]);
                        int? devNum = this.ParseEther1616DeviceNumber(devInfoSplit[1]);
                        if (ip != null && devNum != null)
                            retVal.Add(new Ether1616Device { IP = ip, DeviceNumber = devNum });
                    }
                }
                return retVal;
            }

            /// <summary>
            /// The number goes to the IPAddress(long) constructor, which throws
            /// ArgumentOutOfRangeException for values outside 0 to 0xFFFFFFFF; non-numeric text
            /// gives null, so the entry is skipped.
            /// </summary>
            private IPAddress ParseEther1616DeviceAddress(string value)
            {
                long longVal;
                IPAddress retVal = null;
                if (Int64.TryParse(value, out longVal))
                    retVal = new IPAddress(longVal);
                return retVal;
            }

            private int? ParseEther1616DeviceNumber(string value)
            {
                int intVal;
                int? retVal = null;
                if (Int32.TryParse(value, out intVal))
                    retVal = intVal;
                return retVal;
            }

            /// <summary>
            /// Returns the reply text as is, so after a failure it is PIPEISBROKEN.
            /// </summary>
            public ReturnCode GetSerialNumber(out string serialNumber)
            {
                string returnValue;
                ReturnCode retVal = m_parent.SendAndReceiveRaw(ClassType.Sys, PacketType.RegularPacket, SystemClassRequests.GetSerialNumber, out returnValue);

                serialNumber = returnValue;
                return retVal;
            }

            /// <summary>
            /// A null or empty path is rejected locally; otherwise the path is sent raw in a
            /// StringPacket.
            /// </summary>
            public ReturnCode ImportLicense(string licensePath)
            {
                if (!string.IsNullOrEmpty(licensePath))
                {
                    string returnValue;
                    return m_parent.SendAndReceiveRaw(ClassType.Sys, PacketType.StringPacket, new object[] { licensePath, SystemClassRequests.ImportLicense }, out returnValue);
                }
                return ReturnCode.ERROR_LICENSE_GENERAL_FAILURE;
            }

            /// <summary>
            /// Same guard as ImportLicense, with ERROR_INVALID_ARGUMENT for a null or empty path.
            /// </summary>
            public ReturnCode CreateReport(string reportPath)
            {
                if (!string.IsNullOrEmpty(reportPath))
                {
                    string returnValue;
                    return m_parent.SendAndReceiveRaw(ClassType.Sys, PacketType.StringPacket, new object[] { reportPath, SystemClassRequests.CreateReport }, out returnValue);
                }
                return ReturnCode.ERROR_INVALID_ARGUMENT;
            }
        }

        /// <summary>
        /// Tool table access: current-tool getters without a tool number, numbered-tool getters and
        /// setters, and a whole-library read and write.
        /// </summary>
        public class Tool
        {
            public enum Coolant
            {
                OFF,
                MIST,
                FLOOD,
                UNKNOWN
            }

            public enum SpindleDirection
            {
                OFF,
                CW,
                CCW,
                UNKNOWN
            }

            public enum ToolWearAdjustmentType
            {
                TOOL_WEAR_ADJUSTMENT_X,
                TOOL_WEAR_ADJUSTMENT_Z
            }

            /// <summary>
            /// Marshaled as is inside ToolLibraryPacket. description is a fixed 256-character field
            /// including its terminator, so at most 255 characters survive marshaling.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct Info
            {
                public int number;
                public int bin;
                public int h_number;
                public Double height_offset;
                public int d_number;
                public Double diameter_offset;
                public Coolant coolant;
                public SpindleDirection spindle_direction;
                public int spindle_speed;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
                public string description;
            };

            private CNCPipe m_parent;

            public Tool(CNCPipe parent)
            {
                m_parent = parent;
            }

            /// <summary>
            /// Integer reply; -999 marks failure.
            /// </summary>
            public ReturnCode GetToolNumber(out int tool_number)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolNumber, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    tool_number = -999;
                    return retVal;
                }

                tool_number = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode GetCurrentHeightOffsetNumber(out int height_offset_number)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetCurrentHeightOffsetNumber, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    height_offset_number = -999;
                    return retVal;
                }

                height_offset_number = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Assembles the current tool's info from nine separate requests. Their return codes
            /// are dropped, so a failed field holds that getter's sentinel, and number is not set
            /// and stays 0.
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
            /// The H and D numbers are fetched first because the offset amounts are looked up by
            /// those numbers, not by the tool number. number stays 0, as in the overload without t.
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

            public ReturnCode GetToolLibrary(out List<Info> ToolLibrary)
            {
                ReturnCode retVal;

                string Message;
                // LargePacket makes SendAndReceiveCommon read the larger reply struct, which holds
                // the whole library as text.
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.LargePacket, ToolClassRequests.GetToolLibrary, out Message);

                Info Tinfo = new Info();
                List<Info> Tools = new List<Info>();

                // Entries are separated by the three characters backslash, a, colon, as written in
                // the C# literal.
                List<string> allToolsList = Message.Split(new string[] { "\\a:" }, StringSplitOptions.None).ToList();
                if (allToolsList.Count == 0)
                {
                    ToolLibrary = Tools;
                    return ReturnCode.ERROR_UNKNOWN;
                }
                // Text before the first separator is dropped. A reply without the separator, such
                // as PIPEISBROKEN, therefore leaves no entries, and the request's own code is
                // returned.
                allToolsList.RemoveAt(0); //get rid of the blank string at the beginning

                for (int i = 0; i < allToolsList.Count; i++)
                {
                    // Each entry holds ten underscore-separated fields in the order number, bin, H
                    // number, height offset, D number, diameter offset, coolant code, spindle
                    // code, speed, description. Numbers use Convert and the current culture, and
                    // throw on malformed fields.
                    List<string> toolInfo = allToolsList[i].Split('_').ToList();
                    Tinfo.number = Convert.ToInt32(toolInfo[0]);
                    Tinfo.bin = Convert.ToInt32(toolInfo[1]);
                    Tinfo.h_number = Convert.ToInt32(toolInfo[2]);
                    Tinfo.height_offset = Convert.ToDouble(toolInfo[3]);
                    Tinfo.d_number = Convert.ToInt32(toolInfo[4]);
                    Tinfo.diameter_offset = Convert.ToDouble(toolInfo[5]);
                    // Coolant codes: 7 is MIST, 8 FLOOD, 9 OFF; any other number gives UNKNOWN.
                    if (Convert.ToInt32(toolInfo[6]) == 7)
                    {
                        Tinfo.coolant = Coolant.MIST;
                    }
                    else if (Convert.ToInt32(toolInfo[6]) == 8)
                    {
                        Tinfo.coolant = Coolant.FLOOD;
                    }
                    else if (Convert.ToInt32(toolInfo[6]) == 9)
                    {
                        Tinfo.coolant = Coolant.OFF;
                    }
                    else
                    {
                        Tinfo.coolant = Coolant.UNKNOWN;
                    }
                    // Spindle codes: 3 is CW, 4 CCW, 5 OFF; any other number gives UNKNOWN.
                    if (Convert.ToInt32(toolInfo[7]) == 3)
                    {
                        Tinfo.spindle_direction = SpindleDirection.CW;
                    }
                    else if (Convert.ToInt32(toolInfo[7]) == 4)
                    {
                        Tinfo.spindle_direction = SpindleDirection.CCW;
                    }
                    else if (Convert.ToInt32(toolInfo[7]) == 5)
                    {
                        Tinfo.spindle_direction = SpindleDirection.OFF;
                    }
                    else
                    {
                        Tinfo.spindle_direction = SpindleDirection.UNKNOWN;
                    }
                    Tinfo.spindle_speed = Convert.ToInt32(toolInfo[8]);
                    Tinfo.description = toolInfo[9];
                    Tools.Add(Tinfo);
                }
                ToolLibrary = Tools;
                return retVal;
            }

            /// <summary>
            /// A failed request gives an empty description, which the replacements below leave
            /// empty.
            /// </summary>
            public ReturnCode GetToolDescription(out string description)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolDescription1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    description = "";
                }
                else
                {
                    description = Message;
                }
                // The controller stores line breaks as the entities &#10; and &#13;. They are
                // turned back into \n and \r here, the reverse of SetToolDescription.
                description = description.Replace("&#10;", "\n");
                description = description.Replace("&#13;", "\r");
                return retVal;
            }

            /// <summary>
            /// Same decoding as the overload above, for tool number i.
            /// </summary>
            public ReturnCode GetToolDescription(int i, out string description)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { i, ToolClassRequests.GetToolDescription2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    description = "";
                }
                else
                {
                    description = Message;
                }
                description = description.Replace("&#10;", "\n");
                description = description.Replace("&#13;", "\r");
                return retVal;
            }

            /// <summary>
            /// Unlike the other tool getters, this one uses the raw path, so its save flag is 0.
            /// </summary>
            public ReturnCode GetHeightOffsetAmount(out double height_offset_amount)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceiveRaw(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetHeightOffsetAmount1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    height_offset_amount = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out height_offset_amount))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    height_offset_amount = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Looks up by H number; GetToolInfo(t) passes the H number it just read for the tool.
            /// </summary>
            public ReturnCode GetHeightOffsetAmount(int H, out double height_offset_amount)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { H, ToolClassRequests.GetHeightOffsetAmount2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    height_offset_amount = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out height_offset_amount))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    height_offset_amount = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Same parse and sentinel pattern as GetHeightOffsetAmount.
            /// </summary>
            public ReturnCode GetDiameterOffsetAmount(out double diameter_offset_amount)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetDiameterOffsetAmount1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    diameter_offset_amount = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out diameter_offset_amount))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    diameter_offset_amount = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Looks up by D number, as GetToolInfo(t) does.
            /// </summary>
            public ReturnCode GetDiameterOffsetAmount(int D, out double diameter_offset_amount)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { D, ToolClassRequests.GetDiameterOffsetAmount2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    diameter_offset_amount = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out diameter_offset_amount))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    diameter_offset_amount = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Integer reply; -999 marks failure.
            /// </summary>
            public ReturnCode GetToolSpindleSpeed(out int tool_spindle_speed)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolSpindleSpeed1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    tool_spindle_speed = -999;
                    return retVal;
                }

                tool_spindle_speed = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode GetToolSpindleSpeed(int T, out int tool_spindle_speed)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { T, ToolClassRequests.GetToolSpindleSpeed2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    tool_spindle_speed = -999;
                    return retVal;
                }

                tool_spindle_speed = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Reply texts OFF, MIST and FLOOD; anything else gives UNKNOWN.
            /// </summary>
            public ReturnCode GetCoolant(out Coolant coolant)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetCoolant1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    coolant = Coolant.UNKNOWN;
                    return retVal;
                }

                if (Message == "OFF")
                {
                    coolant = Coolant.OFF;
                    return retVal;
                }
                else if (Message == "MIST")
                {
                    coolant = Coolant.MIST;
                    return retVal;
                }
                else if (Message == "FLOOD")
                {
                    coolant = Coolant.FLOOD;
                    return retVal;
                }

                coolant = Coolant.UNKNOWN;
                return retVal;
            }

            public ReturnCode GetCoolant(int T, out Coolant coolant)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { T, ToolClassRequests.GetCoolant2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    coolant = Coolant.UNKNOWN;
                    return retVal;
                }

                if (Message == "OFF")
                {
                    coolant = Coolant.OFF;
                    return retVal;
                }
                else if (Message == "MIST")
                {
                    coolant = Coolant.MIST;
                    return retVal;
                }
                else if (Message == "FLOOD")
                {
                    coolant = Coolant.FLOOD;
                    return retVal;
                }

                coolant = Coolant.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// Reply texts OFF, CW and CCW; anything else gives UNKNOWN.
            /// </summary>
            public ReturnCode GetToolSpindleDirection(out SpindleDirection spindle_direction)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolSpindleDirection1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    spindle_direction = SpindleDirection.UNKNOWN;
                    return retVal;
                }

                if (Message == "OFF")
                {
                    spindle_direction = SpindleDirection.OFF;
                    return retVal;
                }
                else if (Message == "CW")
                {
                    spindle_direction = SpindleDirection.CW;
                    return retVal;
                }
                else if (Message == "CCW")
                {
                    spindle_direction = SpindleDirection.CCW;
                    return retVal;
                }

                spindle_direction = SpindleDirection.UNKNOWN;
                return retVal;
            }

            public ReturnCode GetToolSpindleDirection(int T, out SpindleDirection spindle_direction)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { T, ToolClassRequests.GetToolSpindleDirection2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    spindle_direction = SpindleDirection.UNKNOWN;
                    return retVal;
                }

                if (Message == "OFF")
                {
                    spindle_direction = SpindleDirection.OFF;
                    return retVal;
                }
                else if (Message == "CW")
                {
                    spindle_direction = SpindleDirection.CW;
                    return retVal;
                }
                else if (Message == "CCW")
                {
                    spindle_direction = SpindleDirection.CCW;
                    return retVal;
                }

                spindle_direction = SpindleDirection.UNKNOWN;
                return retVal;
            }

            /// <summary>
            /// Integer reply; -999 marks failure.
            /// </summary>
            public ReturnCode GetToolBin(out int bin)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolBin1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    bin = -999;
                    return retVal;
                }

                bin = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode GetToolBin(int T, out int bin)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { T, ToolClassRequests.GetToolBin2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    bin = -999;
                    return retVal;
                }

                bin = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// An empty list is rejected locally. The packet holds at most 200 tools, so the count
            /// must stay within that.
            /// </summary>
            public ReturnCode SetToolLibrary(List<Info> toolLibrary)
            {
                if (toolLibrary.Count == 0)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }

                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.ToolLibraryPacket, new Object[] { toolLibrary.Count, toolLibrary.ToArray(), ToolClassRequests.SetToolLibrary }, out Message);
            }

            /// <summary>
            /// Info is a struct passed by value, so setting number changes only the local copy, not
            /// the caller's; the tool goes out as a one-entry library.
            /// </summary>
            public ReturnCode SetToolInfo(int T, Info Tinfo)
            {
                Tinfo.number = T;
                return SetToolLibrary(new List<Info> { Tinfo });
            }

            public ReturnCode SetBinNumber(int T, int value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntPacket, new object[] { T, value, ToolClassRequests.SetBinNumber }, out Message);
            }

            /// <summary>
            /// The coolant goes as its enum number: OFF 0, MIST 1, FLOOD 2, UNKNOWN 3.
            /// </summary>
            public ReturnCode SetCoolant(int T, Coolant type)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntPacket, new Object[] { T, type, ToolClassRequests.SetCoolant }, out Message);
            }

            public ReturnCode SetToolHeightOffsetAmout(int T, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntDoublePacket, new object[] { T, value, ToolClassRequests.SetToolHeightOffsetAmount }, out Message);
            }

            // leaving both for consistency
            public ReturnCode SetToolHeightOffsetAmount(int T, double value)
            {
                return SetToolHeightOffsetAmout(T, value);
            }

            public ReturnCode SetToolDiameterOffsetAmout(int T, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntDoublePacket, new object[] { T, value, ToolClassRequests.SetToolDiameterOffsetAmount }, out Message);
            }

            // leaving both for consistency
            public ReturnCode SetToolDiameterOffsetAmount(int T, double value)
            {
                return SetToolDiameterOffsetAmout(T, value);
            }

            /// <summary>
            /// The direction goes as its enum number: OFF 0, CW 1, CCW 2.
            /// </summary>
            public ReturnCode SetSpindleDirection(int T, SpindleDirection dir)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntPacket, new object[] { T, dir, ToolClassRequests.SetSpindleDirection }, out Message);
            }

            /// <summary>
            /// The speed goes as a 64-bit value in an IntLongPacket.
            /// </summary>
            public ReturnCode SetSpindleSpeed(int T, Int64 speed)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntLongPacket, new Object[] { T, speed, ToolClassRequests.SetSpindleSpeed }, out Message);
            }

            /// <summary>
            /// Line breaks are stored as entities before sending, so a then newline then b becomes
            /// a&amp;#10;b; GetToolDescription reverses this.
            /// </summary>
            public ReturnCode SetToolDescription(int T, string description)
            {
                description = description.Replace("\n", "&#10;");
                description = description.Replace("\r", "&#13;");
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntStringPacket, new Object[] { T, description, ToolClassRequests.SetToolDescription }, out Message);
            }

            public ReturnCode SetToolDNumber(int T, int dia)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntPacket, new object[] { T, dia, ToolClassRequests.SetToolDNumber }, out Message);
            }

            public ReturnCode SetToolHNumber(int T, int height)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntPacket, new object[] { T, height, ToolClassRequests.SetToolHNumber }, out Message);
            }

            /// <summary>
            /// A failed request gives 999, positive, unlike the -999 of the numbered overload
            /// below.
            /// </summary>
            public ReturnCode GetToolHNumber(out int h_number)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolHNumber1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    h_number = 999;
                    return retVal;
                }

                h_number = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode GetToolHNumber(int T, out int h_number)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { T, ToolClassRequests.GetToolHNumber2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    h_number = -999;
                    return retVal;
                }

                h_number = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// Integer reply; -999 marks failure.
            /// </summary>
            public ReturnCode GetToolDNumber(out int d_number)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.GetToolDNumber1, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    d_number = -999;
                    return retVal;
                }

                d_number = Convert.ToInt32(Message);
                return retVal;
            }

            public ReturnCode GetToolDNumber(int T, out int d_number)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntPacket, new object[] { T, ToolClassRequests.GetToolDNumber2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    d_number = -999;
                    return retVal;
                }

                d_number = Convert.ToInt32(Message);
                return retVal;
            }

            /// <summary>
            /// The adjustment type goes as the second int: X is 0, Z is 1.
            /// </summary>
            public ReturnCode SetWearAdjustment(int T, ToolWearAdjustmentType type, double value)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntDoublePacket, new object[] { T, type, value, ToolClassRequests.SetWearAdjustment }, out Message);
            }

            /// <summary>
            /// The type goes as the second int of an IntIntPacket; the reply is parsed like the
            /// axis getters.
            /// </summary>
            public ReturnCode GetWearAdjustment(int T, ToolWearAdjustmentType type, out double value)
            {
                ReturnCode retVal;

                string Message;
                retVal = m_parent.SendAndReceive(ClassType.Tool, PacketType.IntIntPacket, new object[] { T, type, ToolClassRequests.GetWearAdjustment }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    value = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    value = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Sends an explicit tool Save; with the default save flag, outside burst mode the
            /// request's own flag is also 1.
            /// </summary>
            public ReturnCode Save()
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Tool, PacketType.RegularPacket, ToolClassRequests.Save, out Message);
            }
        }

        /// <summary>
        /// Subclasses that add nothing but a constructor; CreateSubClasses builds the base types,
        /// not these.
        /// </summary>
        public class VB_Axis : Axis
        {
            public VB_Axis(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Csr : Csr
        {
            public VB_Csr(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Dro : Dro
        {
            public VB_Dro(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Job : Job
        {
            public VB_Job(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_MessageWindow : MessageWindow
        {
            public VB_MessageWindow(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Parameter : Parameter
        {
            public VB_Parameter(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Plc : Plc
        {
            public VB_Plc(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Screen : Screen
        {
            public VB_Screen(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_State : State
        {
            public VB_State(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_System : Sys
        {
            public VB_System(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Tool : Tool
        {
            public VB_Tool(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_Wcs : Wcs
        {
            public VB_Wcs(CNCPipe parent) : base(parent)
            {
            }
        }

        public class VB_InboundComm : InboundComm
        {
            public VB_InboundComm(CNCPipe parent) : base(parent)
            {
            }
        }

        /// <summary>
        /// Work coordinate system selection and origin, reference and location settings. Methods
        /// here take 1-based ints for axis and wcs, unlike the 0-based Axes enum.
        /// </summary>
        public class Wcs
        {
            /// <summary>
            /// WCS_1 is 0 through WCS_18 at 17, and WCS_UNKNOWN is 18.
            /// </summary>
            public enum WCS
            {
                WCS_1,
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
            }

            private CNCPipe m_parent;

            public Wcs(CNCPipe parent)
            {
                m_parent = parent;
            }

            public ReturnCode GetActiveWcs(out WCS wcs_number)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Wcs, PacketType.RegularPacket, WCSClassRequests.GetActiveWCS, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    wcs_number = WCS.WCS_UNKNOWN;
                    return retVal;
                }

                // The reply is the 1-based system number: 1 becomes WCS_1 (value 0) and 18 becomes
                // WCS_18. Convert.ToInt16 throws on non-numeric text.
                int wcs = Convert.ToInt16(Message);
                wcs_number = (WCS)(wcs - 1);
                return retVal;
            }

            /// <summary>
            /// The axis number is sent unchecked in an IntPacket; -999.9 marks failure or an
            /// unparseable reply.
            /// </summary>
            public ReturnCode GetWorkpieceOrigin(int axis, out double origin)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Wcs, PacketType.IntPacket, new object[] { axis, WCSClassRequests.GetWorkpieceOrigin1 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    origin = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out origin))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    origin = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// wcs and axis are sent unchecked as two ints.
            /// </summary>
            public ReturnCode GetWorkpieceOrigin(int wcs, int axis, out double origin)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Wcs, PacketType.IntIntPacket, new object[] { wcs, axis, WCSClassRequests.GetWorkpieceOrigin2 }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    origin = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out origin))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    origin = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Both ints are sent unchecked; the reply is parsed like the other double getters.
            /// </summary>
            public ReturnCode GetWorkpieceReference(int ret, int axis, out double reference)
            {
                string Message;
                ReturnCode retVal = m_parent.SendAndReceive(ClassType.Wcs, PacketType.IntIntPacket, new object[] { ret, axis, WCSClassRequests.GetWorkpieceReference }, out Message);
                if (retVal != ReturnCode.SUCCESS)
                {
                    reference = -999.9;
                }
                else if (!double.TryParse(Message, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out reference))
                {
                    retVal = ReturnCode.ERROR_CONVERSION;
                    reference = -999.9;
                }
                return retVal;
            }

            /// <summary>
            /// Moves to the next or previous system on the controller; nothing is checked locally.
            /// </summary>
            public ReturnCode SelectNextWcs()
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Wcs, PacketType.RegularPacket, WCSClassRequests.SelectNextWCS, out Message);
            }

            public ReturnCode SelectPrevWcs()
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Wcs, PacketType.RegularPacket, WCSClassRequests.SelectPrevWCS, out Message);
            }

            public ReturnCode SetWorkpieceReference(int ret, int axis, double point)
            {
                string Message;
                return m_parent.SendAndReceive(ClassType.Wcs, PacketType.IntIntDoublePacket, new object[] { ret, axis, point, WCSClassRequests.SetWorkpieceReference }, out Message);
            }

            /// <summary>
            /// Sent through the raw path, so the save flag is 0, as for every origin and location
            /// setter below.
            /// </summary>
            public ReturnCode SetWorkpieceOrigin()
            {
                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Wcs, PacketType.RegularPacket, WCSClassRequests.SetWorkpieceOrigin1, out Message);
            }

            public ReturnCode SetWorkpieceOrigin(int axis)
            {
                // Axes are numbered 1 to 8 here; 0 or 9 give ERROR_INVALID_AXIS without a request.
                if (axis < 1 || axis > 8 /*MAX_NUMBER_OF_AXES*/)
                {
                    return ReturnCode.ERROR_INVALID_AXIS;
                }

                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Wcs, PacketType.IntPacket, new object[] { axis, WCSClassRequests.SetWorkpieceOrigin2 }, out Message);
            }

            /// <summary>
            /// The axis is checked before the wcs, so an invalid axis with an invalid wcs reports
            /// ERROR_INVALID_AXIS.
            /// </summary>
            public ReturnCode SetWorkpieceOrigin(int wcs, int axis)
            {
                if (axis < 1 || axis > 8 /*MAX_NUMBER_OF_AXES*/)
                {
                    return ReturnCode.ERROR_INVALID_AXIS;
                }
                else if (wcs < 1 || wcs > 18 /*NUM_WCS*/)
                {
                    // Work coordinate systems are numbered 1 to 18, matching the WCS enum offset
                    // by one.
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }

                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Wcs, PacketType.IntIntPacket, new object[] { wcs, axis, WCSClassRequests.SetWorkpieceOrigin3 }, out Message);
            }

            /// <summary>
            /// Same axis range check as SetWorkpieceOrigin(axis), then the location goes in an
            /// IntDoublePacket.
            /// </summary>
            public ReturnCode SetWorkpieceLocation(int axis, double location)
            {
                if (axis < 1 || axis > 8 /*MAX_NUMBER_OF_AXES*/)
                {
                    return ReturnCode.ERROR_INVALID_AXIS;
                }

                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Wcs, PacketType.IntDoublePacket, new object[] { axis, location, WCSClassRequests.SetWorkpieceLocation1 }, out Message);
            }

            /// <summary>
            /// Same axis-then-wcs check order as SetWorkpieceOrigin(wcs, axis).
            /// </summary>
            public ReturnCode SetWorkpieceLocation(int wcs, int axis, double location)
            {
                if (axis < 1 || axis > 8 /*MAX_NUMBER_OF_AXES*/)
                {
                    return ReturnCode.ERROR_INVALID_AXIS;
                }
                else if (wcs < 1 || wcs > 18 /*NUM_WCS*/)
                {
                    return ReturnCode.ERROR_INVALID_ARGUMENT;
                }

                string Message;
                return m_parent.SendAndReceiveRaw(ClassType.Wcs, PacketType.IntIntDoublePacket, new object[] { wcs, axis, location, WCSClassRequests.SetWorkpieceLocation2 }, out Message);
            }
        }

        /// <summary>
        /// AXIS_1 is 0 through AXIS_8 at 7. Axis requests marshal this value directly, unlike the
        /// Wcs methods, which take 1-based ints.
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
        }

        /// <summary>
        /// Values come straight from the controller's reply bytes, so the numeric order must stay
        /// aligned with the sender's. ERROR_CLIENT_LOCKED is 0, which makes it default(ReturnCode),
        /// and SUCCESS is the last member at 30. Codes such as ERROR_CONVERSION,
        /// ERROR_INVALID_RETURN and ERROR_EXPERIMENTAL_FEATURE are also produced locally by the
        /// helpers.
        /// </summary>
        public enum ReturnCode
        {
            ERROR_CLIENT_LOCKED = 0, /// ErpcClientIsLocked
            ERROR_INVALID_ARGUMENT, /// ErpcInvalidArgument
            ERROR_INVALID_AXIS, /// ErpcInvalidAxis
            ERROR_INVALID_PLC_BIT_NUMBER, /// ErpcInvalidPlcBitNumber
            ERROR_INVALID_PLC_BIT_TYPE, /// ErpcInvalidPlcBitType
            ERROR_INVALID_REQUEST, /// ErpcInvalidRequest
            ERROR_INVALID_SKINNING_DATA_WORD_INDEX, /// ErpcInvalidSkinningDataWordIndex
            ERROR_JOB_IN_PROGRESS, /// ErpcJobRunning
            ERROR_PIPE_IS_BROKEN, /// ErpcPipeBroken
            ERROR_PLC_SEND_SKINNING_DATA, /// ErpcPlcSendSkinningData
            ERROR_SAVE_CONFIGURATION, /// ErpcSaveConfiguration
            ERROR_SEND_COMMAND, /// ErpcSendCommand
            ERROR_SEND_PID_SETUPS, /// ErpcSendPidSetups
            ERROR_SEND_SETUPS, /// ErpcSendSetups
            ERROR_OUT_OF_RANGE, /// ErpcInvalidValueRange
            ERROR_CONVERSION, /// ErpcConversion
            ERROR_UNKNOWN, /// ErpcUnknownError
            ERROR_VALIDATION, ///ErpcValidation
            STATUS_UNKNOWN, /// ErpcStatusUnknown
            ERROR_DEPRECATED, /// ErpcDeprecated
            ERROR_LICENSE_GENERAL_FAILURE, /// ErpcLicenseGeneralFailure
            ERROR_LICENSE_MISMATCHED_VERSIONS, /// ErpcLicenseMismatchedVersions
            ERROR_LICENSE_MISMATCHED_SERIAL_NUMBER, /// ErpcLicenseMismatchedSerialNumber
            ERROR_LICENSE_LOCKED, // ErpcLicenseLocked
            ERROR_INVALID_RETURN,
            ERROR_EXPERIMENTAL_FEATURE,
            ERROR_NOT_HOMED,
            ERROR_REPORT_PATH_EMPTY,
            ERROR_REPORT_PATH_INVALID,
            ERROR_REPORT_PATH_NOT_FOUND,
            SUCCESS /// ErpcSuccess
        }
    }
}
