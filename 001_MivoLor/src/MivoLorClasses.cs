using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO.Pipes;
using static MivoLor.CNCPipe;
using static MivoLor.CNCPipe.InboundComm;

namespace MivoLor
{
    using System;
using System.Runtime.InteropServices;

    // --------------- Packet Header ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PacketHeader
    {
        /// <summary>
        /// The enum marshals as a 4-byte int. Its value is the declaration position in PacketType,
        /// so the header starts with 4 bytes of type, then 4 bytes of size.
        /// </summary>
        public PacketType packetType;
        /// <summary>
        /// Together with packetType, the header takes exactly 8 bytes because Pack = 1 adds no
        /// padding.
        /// </summary>
        public int dataSize;
    }

    // --------------- Packet Types ---------------

    internal enum PacketType
    {
        /// <summary>
        /// Each member's wire code is its position, starting at 0. Inserting or reordering members
        /// changes the codes both ends must agree on, so new types belong at the end.
        /// </summary>
        GeneralPacket,
        ReturnPacket,
        PLCDataPacket,
        AxisGetPacket,
        AxisDoublePacket,
        AxisCharPacket,
        AxisRatePacket,
        AxisDirectionPacket,
        AxisIntPacket,
        AxisBoolPacket,
        RegularPacket,
        LargePacket,
        IntPacket,
        IntIntPacket,
        IntDoublePacket,
        IntIntDoublePacket,
        StringPacket,
        ToolLibraryPacket,
        IntLongPacket,
        IntStringPacket,
        DoubleDoublePacket,
        IntIntIntPacket,
        IntIntStringPacket,
        BoolPacket,
        DoublePacket,
        SetWatchListPacket,
        DoubleBoolIntPacket,
    }

    // --------------- PLC Data Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PLCDataPacket
    {
        /// <summary>
        /// Every packet struct begins with the 8-byte header followed by a 4-byte ClassType. A
        /// receiver can therefore read these 12 bytes before it knows which layout follows.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        /// <summary>
        /// The buffer is marshalled as exactly 256 bytes inline. The array should be allocated with
        /// that length before the struct is marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] Message;
    }

    // --------------- Axis Get Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisGetPacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisGetPacketBody body;
    }

    /// <summary>
    /// Body layout is 4 (axis) + 4 (request) + rate + direction, with no padding between fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisGetPacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        public Axis.Rate rate;
        public Axis.Direction direction;
    }

    /// <summary>
    /// The values are positions from 0 and are sent as 4-byte ints, so the order here must match
    /// the controller's order. Get and Set pairs sit next to each other, but not every request has
    /// a partner.
    /// </summary>
    internal enum AxisClassRequests
    {
        GetAccelTime,
        SetAccelTime,
        GetDeadstartVelocity,
        SetDeadstartVelocity,
        GetDeltaVMax,
        SetDeltaVMax,
        GetRate,
        GetLabel,
        GetLashComp,
        GetScrewPitch,
        SetLabel,
        SetLashComp,
        SetRate,
        SetScrewPitch,
        GetLimit,
        SetLimit,
        GetHomeLimit,
        SetHomeLimit,
        GetAxisReversal,
        SetAxisReversal,
        GetCountsPerTurn,
        SetCountsPerTurn,
        GetTravelLimit,
        SetTravelLimit,
        GetScalesInput,
        SetScalesInput,
        GetScalesEnable,
        SetScalesEnable,
        GetScalesCounts,
        SetScalesCounts,
        GetScalesVelocity,
        SetScalesVelocity,
        GetScalesDeadband,
        SetScalesDeadband,
        GetPower
    }

    // --------------- Axis Double Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisDoublePacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisDoublePacketBody body;
    }

    /// <summary>
    /// 4 + 4 + 8 + 1 = 17 bytes, because Pack = 1 leaves the double unaligned right after the two
    /// ints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisDoublePacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        public double data;
        /// <summary>
        /// This is a single byte rather than a bool. The default bool marshalling is 4 bytes and
        /// would change the layout.
        /// </summary>
        public byte save;
    }

    // --------------- Axis Rate Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisRatePacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisRatePacketBody body;
    }

    /// <summary>
    /// 4 + 4 + Axis.Rate + 8 + 1 bytes. The rate kind comes before its value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisRatePacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        public Axis.Rate rateType;
        public double rate;
        public byte save;
    }

    // --------------- Axis Direction Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisDirectionPacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisDirectionPacketBody body;
    }

    /// <summary>
    /// The direction picks which side the double applies to. The layout is 4 + 4 + Axis.Direction +
    /// 8 + 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisDirectionPacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        public Axis.Direction direction;
        public double data;
        public byte save;
    }

    // --------------- Axis Int Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisIntPacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisIntPacketBody body;
    }

    /// <summary>
    /// 4 + 4 + 4 + 1 = 13 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisIntPacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        public int data;
        public byte save;
    }

    // --------------- Axis Char Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisCharPacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisCharPacketBody body;
    }

    /// <summary>
    /// With the struct's default Ansi character set, the char is marshalled as one byte, so any
    /// character outside that set is lost on the wire.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisCharPacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        public char data;
        public byte save;
    }

    // --------------- Axis Bool Packet ---------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisBoolPacket
    {
        public PacketHeader header;
        public ClassType classType;
        public AxisBoolPacketBody body;
    }

    /// <summary>
    /// The flag is carried as a byte, with 0 for false and nonzero for true, so the body stays 4 +
    /// 4 + 1 + 1 = 10 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct AxisBoolPacketBody
    {
        public Axes axis;
        public AxisClassRequests requestType;
        /// <summary>
        /// A byte is used instead of bool to keep this field at 1 byte on the wire.
        /// </summary>
        public byte data;
        public byte save;
    }
    // --------------- Inbound -> Outbound -> Inbound Packets ------------------

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BoolPacket
    {
        public PacketHeader header;
        public ClassType classType;
        /// <summary>
        /// This is a plain int, not a typed enum. Its meaning depends on classType, for example a
        /// JobClassRequests or PLCClassRequests value.
        /// </summary>
        public int classRequest;
        public byte data;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }

    /// <summary>
    /// After the 12-byte prefix come 4 (request) + 4 (data) + 1 (save), which makes 21 bytes in
    /// total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntPacket
    {
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int data;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }

    /// <summary>
    /// 12 + 4 + 8 + 1 = 25 bytes. The double follows the int with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DoublePacket
    {
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public double data;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where Bool and Int Data Types
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DoubleBoolIntPacket
    {
        /// <summary>
        /// The field order on the wire is double, then byte, then int. This differs from the order
        /// in the type name, and both ends must keep it.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public double doubleData;
        public byte boolData;
        public int intData;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where 2 Datas are sent, referenced as theFirst and theSecond or FirstData and SecondData
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DoubleDoublePacket
    {
        /// <summary>
        /// The 12-byte prefix plus 4 + 8 + 8 + 1 makes 33 bytes.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public double doubleTheFirst; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public double doubleTheSecond; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where 2 Datas are sent, referenced as theFirst and theSecond or FirstData and SecondData as well as Save Value (meant for Shared Memory)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntIntPacket
    {
        /// <summary>
        /// The 12-byte prefix plus 4 + 4 + 4 + 1 makes 25 bytes.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intTheFirst; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public int intTheSecond; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where 3 Datas are sent, referenced as first, second, and third as well as Save Value (meant for Shared Memory)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntIntIntPacket
    {
        /// <summary>
        /// The 12-byte prefix plus 4 + 4 + 4 + 4 + 1 makes 29 bytes.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intTheFirst; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public int intTheSecond; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public int intTheThird; // third input variable
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where 2 Datas are sent, referenced as theFirst and theSecond, OR theFirstData and theSecondData (meant for Shared Memory)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntIntStringPacket
    {
        /// <summary>
        /// The string takes a fixed 256 bytes inline. With the Ansi character set, one byte is
        /// reserved for the terminator, so at most 255 characters are kept and longer text is cut
        /// off.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intTheFirst; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public int intTheSecond; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        /// <summary>
        /// Since we're using a 256 character string through CncApi we're limiting the length of this string
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string stringData;
        /// <summary>
        /// The save flag comes after the 256-byte string. This puts it at a fixed offset no matter
        /// how long the text is.
        /// </summary>
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where Int and Long Data Types
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntLongPacket
    {

        /// <summary>
        /// The long is 8 bytes: 12 + 4 + 4 + 8 + 1 = 29 bytes in total.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intData;
        public long longData;
        public byte save; // save value -> 0 - OFF, 1 - ON

    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where Int and Double Data Types
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntDoublePacket
    {
        /// <summary>
        /// The int comes before the double. Swapping the fields would change the byte offsets the
        /// peer reads.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intData;
        public double doubleData;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where 3 Datas are sent, 2 Ints and 1 Double, referenced as theFirst theSecond, and doubleData (meant for Shared Memory)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntIntDoublePacket
    {
        /// <summary>
        /// The 12-byte prefix plus 4 + 4 + 4 + 8 + 1 makes 33 bytes.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intTheFirst; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public int intTheSecond; // if using this struct, lets have first data be anticipated and second data being requested for supporting functions
        public double doubleData;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }
    /// <summary>
    /// Inbound -> Outbound -> Inbound where Int and String Data Types
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IntStringPacket
    {
        /// <summary>
        /// The string marshals in the same way as in IntIntStringPacket: a fixed 256 bytes, with at
        /// most 255 characters kept.
        /// </summary>
        public PacketHeader header;
        public ClassType classType;
        public int classRequest;
        public int intData;
        /// <summary>
        /// Since we're using a 256 character string through CncApi we're limiting the length of this string
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string stringData;
        public byte save; // save value -> 0 - OFF, 1 - ON
    }


    /// <summary>
    /// This packet has no save byte. The fixed 256-byte string follows the 12-byte prefix directly,
    /// making 268 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct APIPacket
    {
        public PacketHeader header;
        public ClassType classType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Message;
    }

    // Supporting Classes for Resping to Packets -------------------------------------------

    internal enum ClassType
    {
        /// <summary>
        /// The position of each member is the 4-byte class code sent after the header. Outbound is
        /// last, so new classes added before it would shift its code.
        /// </summary>
        Axis,
        Csr,
        Dro,
        Job,
        MessageWindow,
        Parameter,
        Plc,
        Screen,
        State,
        Sys,
        Tool,
        Wcs,
        Outbound
    }

    /// <summary>
    /// These values travel in classRequest as plain ints. Their order is the code the peer expects.
    /// </summary>
    internal enum CsrClassRequests
    {
        GetAngle1,
        GetAngle2,
        SetAngle1,
        SetAngle2,
        DisableCSR,
        ReenableCSR
    }

    /// <summary>
    /// The codes are positions from 0. Reordering these members breaks requests already understood
    /// by the peer.
    /// </summary>
    internal enum JobClassRequests
    {
        CancelExecution,
        ContinueExecution,
        GetJobRepeatState,
        SetJobRepeatState,
        RefreshGraph,
        GetPartCount,
        GetPartNumber,
        GetUserSystemVariable,
        GetUserStringSystemVariable,
        SetSystemVariable,
        SetStringSystemVariable,
        LoadJob,
        GetCurrentlyRunningJob
    }

    /// <summary>
    /// This is sent as an int in classRequest when classType is MessageWindow.
    /// </summary>
    internal enum MessageWindowClassRequests
    {
        GetMessages,
        AddMessage
    }

    /// <summary>
    /// The order defines the request codes. Watch-list and USB watch-list requests are separate
    /// codes, and each Get has its own value.
    /// </summary>
    internal enum PLCClassRequests
    {
        GetWatchList,
        SetWatchList,
        GetUsbWatchList,
        SetUsbWatchList,
        SetIoForceState,
        SetInputInversionState,
        SetInputForceState,
        GetInputState,
        GetOutputState,
        GetMemoryState,
        GetWordValue,
        GetDoubleWordValue,
        GetFloatWordValue,
        GetDoubleFloatWordValue,
        SetSkinEventState,
        GetPcSystemVariableBit,
        GetPlcSystemVariableBit,
        GetSkinEventState,
        GetVcpLedStates
    }

    /// <summary>
    /// These are used with ClassType.Outbound. Their positions are the codes sent in classRequest.
    /// </summary>
    internal enum OutboundClassRequests
    {
        ChangeDroType,
        ChangeJobInfoType,
        RespondToJob
    }

    /// <summary>
    /// These are used with ClassType.Dro. GetDro and GetDro2 are distinct codes, 0 and 1.
    /// </summary>
    internal enum DroClassRequests
    {
        GetDro,
        GetDro2,
        SetDroCoordinates
    }

    /// <summary>
    /// These are used with ClassType.Parameter: 0 to get, 1 to set.
    /// </summary>
    internal enum ParameterClassRequests
    {
        GetParameter,
        SetParameter
    }
    /// <summary>
    /// Each member's position is its bit number, counting from 0. SV_PLC_BIT_MAX equals the number
    /// of bits listed before it, so new bits must go just above it to keep existing numbers.
    /// </summary>
    public enum MpuToPcSysVarBit
    {
        SV_SPINDLE_MID_RANGE,                    // MidRange/HighRange State
        SV_SPINDLE_LOW_RANGE,                    // Lo/Default Range State
        SV_PLC_FAULT,                    // PLC Fault State
        SV_LUBRICANT_LOW,                    // PLC Lubricant Level State
        SV_DRIVE_FAULT,                    // PLC Drive Fault State
        SV_SPINDLE_FAULT,                    // PLC Spindle Fault State
        SV_STOP,                    // If a dedicated stop button is pressed this state is set.
        SV_PLC_OP_IN_PROGRESS,                    // SV us set when the system is in a PLC operation in progress from the PLC.
        /// <summary>
        /// The function bits run as a contiguous block. SV_PLC_FUNCTION_n equals SV_PLC_FUNCTION_0
        /// + n, for n from 0 to 127.
        /// </summary>
        SV_PLC_FUNCTION_0,                    // Corresponds to the function number used in OP (0-9),
        SV_PLC_FUNCTION_1,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_2,
        SV_PLC_FUNCTION_3,
        SV_PLC_FUNCTION_4,
        SV_PLC_FUNCTION_5,
        SV_PLC_FUNCTION_6,
        SV_PLC_FUNCTION_7,
        SV_PLC_FUNCTION_8,
        SV_PLC_FUNCTION_9,
        SV_PLC_FUNCTION_10,                    // Corresponds to the function number used in OP (10-19),
        SV_PLC_FUNCTION_11,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_12,
        SV_PLC_FUNCTION_13,
        SV_PLC_FUNCTION_14,
        SV_PLC_FUNCTION_15,
        SV_PLC_FUNCTION_16,
        SV_PLC_FUNCTION_17,
        SV_PLC_FUNCTION_18,
        SV_PLC_FUNCTION_19,
        SV_PLC_FUNCTION_20,                    // Corresponds to the function number used in OP (20-29),
        SV_PLC_FUNCTION_21,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_22,
        SV_PLC_FUNCTION_23,
        SV_PLC_FUNCTION_24,
        SV_PLC_FUNCTION_25,
        SV_PLC_FUNCTION_26,
        SV_PLC_FUNCTION_27,
        SV_PLC_FUNCTION_28,
        SV_PLC_FUNCTION_29,
        SV_PLC_FUNCTION_30,                    // Corresponds to the function number used in OP (30-39),
        SV_PLC_FUNCTION_31,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_32,
        SV_PLC_FUNCTION_33,
        SV_PLC_FUNCTION_34,
        SV_PLC_FUNCTION_35,
        SV_PLC_FUNCTION_36,
        SV_PLC_FUNCTION_37,
        SV_PLC_FUNCTION_38,
        SV_PLC_FUNCTION_39,
        SV_PLC_FUNCTION_40,                    // Corresponds to the function number used in OP (40-49),
        SV_PLC_FUNCTION_41,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_42,
        SV_PLC_FUNCTION_43,
        SV_PLC_FUNCTION_44,
        SV_PLC_FUNCTION_45,
        SV_PLC_FUNCTION_46,
        SV_PLC_FUNCTION_47,
        SV_PLC_FUNCTION_48,
        SV_PLC_FUNCTION_49,
        SV_PLC_FUNCTION_50,                    // Corresponds to the function number used in OP (50-59),
        SV_PLC_FUNCTION_51,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_52,
        SV_PLC_FUNCTION_53,
        SV_PLC_FUNCTION_54,
        SV_PLC_FUNCTION_55,
        SV_PLC_FUNCTION_56,
        SV_PLC_FUNCTION_57,
        SV_PLC_FUNCTION_58,
        SV_PLC_FUNCTION_59,
        SV_PLC_FUNCTION_60,                    // Corresponds to the function number used in OP (60-69),
        SV_PLC_FUNCTION_61,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_62,
        SV_PLC_FUNCTION_63,
        SV_PLC_FUNCTION_64,
        SV_PLC_FUNCTION_65,
        SV_PLC_FUNCTION_66,
        SV_PLC_FUNCTION_67,
        SV_PLC_FUNCTION_68,
        SV_PLC_FUNCTION_69,
        SV_PLC_FUNCTION_70,                    // Corresponds to the function number used in OP (70-79),
        SV_PLC_FUNCTION_71,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_72,
        SV_PLC_FUNCTION_73,
        SV_PLC_FUNCTION_74,
        SV_PLC_FUNCTION_75,
        SV_PLC_FUNCTION_76,
        SV_PLC_FUNCTION_77,
        SV_PLC_FUNCTION_78,
        SV_PLC_FUNCTION_79,
        SV_PLC_FUNCTION_80,                    // Corresponds to the function number used in OP (80-89),
        SV_PLC_FUNCTION_81,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_82,
        SV_PLC_FUNCTION_83,
        SV_PLC_FUNCTION_84,
        SV_PLC_FUNCTION_85,
        SV_PLC_FUNCTION_86,
        SV_PLC_FUNCTION_87,
        SV_PLC_FUNCTION_88,
        SV_PLC_FUNCTION_89,
        SV_PLC_FUNCTION_90,                    // Corresponds to the function number used in OP (90-99),
        SV_PLC_FUNCTION_91,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_92,
        SV_PLC_FUNCTION_93,
        SV_PLC_FUNCTION_94,
        SV_PLC_FUNCTION_95,
        SV_PLC_FUNCTION_96,
        SV_PLC_FUNCTION_97,
        SV_PLC_FUNCTION_98,
        SV_PLC_FUNCTION_99,
        SV_PLC_FUNCTION_100,                    // Corresponds to the function number used in OP (100-109),
        SV_PLC_FUNCTION_101,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_102,
        SV_PLC_FUNCTION_103,
        SV_PLC_FUNCTION_104,
        SV_PLC_FUNCTION_105,
        SV_PLC_FUNCTION_106,
        SV_PLC_FUNCTION_107,
        SV_PLC_FUNCTION_108,
        SV_PLC_FUNCTION_109,
        SV_PLC_FUNCTION_110,                    // Corresponds to the function number used in OP (110-119),
        SV_PLC_FUNCTION_111,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_112,
        SV_PLC_FUNCTION_113,
        SV_PLC_FUNCTION_114,
        SV_PLC_FUNCTION_115,
        SV_PLC_FUNCTION_116,
        SV_PLC_FUNCTION_117,
        SV_PLC_FUNCTION_118,
        SV_PLC_FUNCTION_119,
        SV_PLC_FUNCTION_120,                    // Corresponds to the function number used in OP (120-127),
        SV_PLC_FUNCTION_121,                    //  allowing up to 10 different operations in progress.
        SV_PLC_FUNCTION_122,
        SV_PLC_FUNCTION_123,
        SV_PLC_FUNCTION_124,
        SV_PLC_FUNCTION_125,
        SV_PLC_FUNCTION_126,
        SV_PLC_FUNCTION_127,
        /// <summary>
        /// This member comes immediately after SV_PLC_FUNCTION_127. Changing the size of the
        /// function block shifts every bit below it.
        /// </summary>
        SV_PLC_OVERRIDE_CONTROL_FEEDRATE_OVERRIDE,        // State that indicates if the feedrate override is enabled/disabled.
        SV_PLC_OVERRIDE_CONTROL_SPINDLE_OVERRIDE,        // State that indicates if the spindle override is enabled/disabled.
        SV_PLC_OVERRIDE_CONTROL_FEEDHOLD,        // State that indicates if the feedrate is enabled/disabled.
        /// <summary>
        /// The axis enable bits are consecutive. Axis n (1 to 8) is SV_ENABLE_AXIS_1 + n - 1.
        /// </summary>
        SV_ENABLE_AXIS_1,                    // State that indicates that PCNC enabled the amplifier controlling axis 1.
        SV_ENABLE_AXIS_2,                    // State that indicates that PCNC enabled the amplifier controlling axis 2.          
        SV_ENABLE_AXIS_3,                    // State that indicates that PCNC enabled the amplifier controlling axis 3.          
        SV_ENABLE_AXIS_4,                    // State that indicates that PCNC enabled the amplifier controlling axis 4.          
        SV_ENABLE_AXIS_5,                    // State that indicates that PCNC enabled the amplifier controlling axis 5.          
        SV_ENABLE_AXIS_6,                    // State that indicates that PCNC enabled the amplifier controlling axis 6.          
        SV_ENABLE_AXIS_7,                    // State that indicates that PCNC enabled the amplifier controlling axis 7.          
        SV_ENABLE_AXIS_8,                    // State that indicates that PCNC enabled the amplifier controlling axis 8.          
        SV_MASTER_ENABLE,                    // State that indicates if the CNC software has enabled the MASTER amplifier enable.
        SV_STALL_ERROR,                    // Applies to "open loops systems" ONLY. 
        /// <summary>
        /// Each MPG uses four consecutive bits in this order: enabled, windup, offset, PLC mode.
        /// </summary>
        SV_MPG_1_ENABLED,
        SV_MPG_1_WINDUP_MODE,
        SV_MPG_1_OFFSET_MODE,
        SV_MPG_1_PLC_MPG_MODE,
        SV_MPG_2_ENABLED,
        SV_MPG_2_WINDUP_MODE,
        SV_MPG_2_OFFSET_MODE,
        SV_MPG_2_PLC_MPG_MODE,
        SV_MPG_3_ENABLED,
        SV_MPG_3_WINDUP_MODE,
        SV_MPG_3_OFFSET_MODE,
        SV_MPG_3_PLC_MPG_MODE,
        SV_TRIGGER_PLOT_DUMP,
        SV_RESET_PLC_STATS_MIN_MAX,
        SV_RESET_PLC_STATS_AVG,
        SV_SPINDLE_RPM_MODE,
        SV_SCALE_INHIBIT_AXIS_1,
        SV_SCALE_INHIBIT_AXIS_2,
        SV_SCALE_INHIBIT_AXIS_3,
        SV_SCALE_INHIBIT_AXIS_4,
        SV_SCALE_INHIBIT_AXIS_5,
        SV_SCALE_INHIBIT_AXIS_6,
        SV_SCALE_INHIBIT_AXIS_7,                    // Corresponds to the axis number pressed on manual control.
        SV_SCALE_INHIBIT_AXIS_8,                    // Ex SV_SCALE_INHIBIT = 20 would indicate axis 20 was pressed on the manual control dialog.
        SV_ENABLE_IO_OVERRIDE,
        SV_RPM_MODE_DIRECTION_1,
        SV_RPM_MODE_DIRECTION_2,
        SV_RPM_MODE_DIRECTION_3,
        SV_RPM_MODE_DIRECTION_4,
        SV_RPM_MODE_DIRECTION_5,
        SV_RPM_MODE_DIRECTION_6,                    // States that indicate the RPM processes that are running.
        SV_RPM_MODE_DIRECTION_7,                    // There is a maximum of 8 RPM modes.
        SV_RPM_MODE_DIRECTION_8,
        SV_RPM_MODE_ENABLE_1,
        SV_RPM_MODE_ENABLE_2,
        SV_RPM_MODE_ENABLE_3,
        SV_RPM_MODE_ENABLE_4,
        SV_RPM_MODE_ENABLE_5,
        SV_RPM_MODE_ENABLE_6,
        SV_RPM_MODE_ENABLE_7,
        SV_RPM_MODE_ENABLE_8,
        SV_RPM_MODE_AXIS_ENABLE_1,                    // States that indicate which axis has been enabled.
        SV_RPM_MODE_AXIS_ENABLE_2,
        SV_RPM_MODE_AXIS_ENABLE_3,
        SV_RPM_MODE_AXIS_ENABLE_4,
        SV_RPM_MODE_AXIS_ENABLE_5,
        SV_RPM_MODE_AXIS_ENABLE_6,
        SV_RPM_MODE_AXIS_ENABLE_7,
        SV_RPM_MODE_AXIS_ENABLE_8,
        SV_DISABLE_STALL_DETECTION,                    // Applies to "open loops systems" ONLY. 
        SV_PLC_SET_AXIS_1_PART_ZERO,
        SV_PLC_SET_AXIS_2_PART_ZERO,
        SV_PLC_SET_AXIS_3_PART_ZERO,
        SV_PLC_SET_AXIS_4_PART_ZERO,
        SV_PLC_SET_AXIS_5_PART_ZERO,
        SV_PLC_SET_AXIS_6_PART_ZERO,
        SV_PLC_SET_AXIS_7_PART_ZERO,
        SV_PLC_SET_AXIS_8_PART_ZERO,
        SV_DAC_OUTPUT_ENABLE_1,
        SV_DAC_OUTPUT_ENABLE_2,
        SV_DAC_OUTPUT_ENABLE_3,
        SV_DAC_OUTPUT_ENABLE_4,
        SV_DAC_OUTPUT_ENABLE_5,
        SV_DAC_OUTPUT_ENABLE_6,                    // States that indicate which DAC output is enabled.
        SV_DAC_OUTPUT_ENABLE_7,                    // State enabled when the corresponding torch no. 1,2
        SV_DAC_OUTPUT_ENABLE_8,                    // have their torch on state enabled.             
        SV_THC_CONTROL_ENABLE,
        SV_THC_RESET_REQUEST,
        SV_PLC_DISABLE_TRAVEL_LIMITS,
        SV_PLC_RESTART_FORWARD,                    //SV Used for Restart
        SV_PLC_RESTART_REVERSE,                    //SV Used for Restart
        /// <summary>
        /// MPGs 4 to 9 are declared after the restart bits, not next to MPGs 1 to 3. Their numbers
        /// cannot be computed from SV_MPG_1_ENABLED.
        /// </summary>
        SV_MPG_4_ENABLED,
        SV_MPG_4_WINDUP_MODE,
        SV_MPG_4_OFFSET_MODE,
        SV_MPG_4_PLC_MPG_MODE,
        SV_MPG_5_ENABLED,
        SV_MPG_5_WINDUP_MODE,
        SV_MPG_5_OFFSET_MODE,
        SV_MPG_5_PLC_MPG_MODE,
        SV_MPG_6_ENABLED,
        SV_MPG_6_WINDUP_MODE,
        SV_MPG_6_OFFSET_MODE,
        SV_MPG_6_PLC_MPG_MODE,
        SV_MPG_7_ENABLED,
        SV_MPG_7_WINDUP_MODE,
        SV_MPG_7_OFFSET_MODE,
        SV_MPG_7_PLC_MPG_MODE,
        SV_MPG_8_ENABLED,
        SV_MPG_8_WINDUP_MODE,
        SV_MPG_8_OFFSET_MODE,
        SV_MPG_8_PLC_MPG_MODE,
        SV_MPG_9_ENABLED,
        SV_MPG_9_WINDUP_MODE,
        SV_MPG_9_OFFSET_MODE,
        SV_MPG_9_PLC_MPG_MODE,
        //SV Used by the display DLL to display the state of E.Stop and Reset buttons state
        SV_ESTOP_PRESSED,
        SV_RESET_PRESSED,
        /// <summary>
        /// This is not a bit. It is the count of the entries above, useful as an upper bound when
        /// iterating.
        /// </summary>
        SV_PLC_BIT_MAX,
    }
    /// <summary>
    /// The PC-to-MPU system variable bits that callers read by name. 401 is the job-running bit
    /// the profile manager checks before it saves on exit.
    /// </summary>
    public enum PcToMpuSysVarBit
    {
        AutoOperationInProgressPcToMpuFlag = 401,
        ProgramRunningPcToMpuFlag
    }
}
