/*
 * Declares fixed-layout structs that the interop marshaler turns into flat byte blocks, plus enums
 * that name request kinds. Request packets share a leading header, classType and int classRequest
 * and end with a one-byte save field, while the return packets hold a return code followed by a
 * fixed-size text buffer.
 */
using static MivoLor.CNCPipe;
using System.Runtime.InteropServices;

namespace MivoLor
{
  /// <summary>
  /// Pack = 1 removes padding, so the marshaled size is the plain sum of the field sizes;
  /// reordering fields or changing their types changes the byte layout.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct RegularPacket
  {
    public PacketHeader header;
    public ClassType classType;
    public int classRequest;
    public byte save;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct ReturnPacket
  {
    public ReturnCode returnCode;
    /// <summary>
    /// ByValTStr stores the text inline in a fixed buffer; with the default ANSI character set that
    /// is 256 bytes, and the marshaler keeps at most 255 characters plus the terminator.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string Message;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct ReturnToolLibraryPacket
  {
    public ReturnCode returnCode;
    /// <summary>
    /// This uses the same inline text layout as ReturnPacket, but with a 64508-character buffer.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64508)]
    public string Message;
  }

  /// <summary>
  /// Members number from zero in declaration order, so GetViewportInfo is 0; inserting or
  /// reordering members in any request enum here shifts every later value.
  /// </summary>
  internal enum ScreenClassRequests
  {
    GetViewportInfo
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct SetWatchListPacket
  {
    public PacketHeader header;
    public ClassType classType;
    public int classRequest;
    public int watchlistCount;
    /// <summary>
    /// The layout always reserves 255 items, whatever watchlistCount holds; at 5 bytes per item
    /// that is 1275 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
    public WatchListItem[] watchlist;
    public byte save;
  }

  /// <summary>
  /// With implicit numbering, GetScreenSize is 0 and the last member, GetEncoderPosition, is 41.
  /// </summary>
  internal enum StateClassRequests
  {
    GetScreenSize,
    GetMonitorSize,
    GetScreenPosition,
    GetAcornBoardRevision,
    GetFullPathJobNameCurrent,
    GetCurrentLineInfo,
    GetActiveGCodes,
    GetFeedHoldState,
    GetGCodeDisplay,
    GetJobNameCurrent,
    IsJobRunning,
    GetCurrentStackLevelZeroLineInfo,
    GetMdiState,
    GetMoveMode,
    GetPositioningMode,
    GetUnitsOfMeasureDefault,
    SetImperialUnits,
    SetMetricUnits,
    SetDroImperialUnits,
    SetDroMetricUnits,
    GetUnitsOfMeasureDro,
    GetFeedrate,
    GetSpindleSpeed,
    GetCurrentMachinePosition,
    GetFeedrateOverride,
    GetCurrentLocalPosition,
    GetHighRangeSpindleSpeed,
    SetHighRangeSpindleSpeed,
    GetMachineHomeAtPowerUp,
    GetJogState,
    SetMachineHomeAtPowerUp,
    SetPlasmaInterruptPoint,
    GetUsbInputInversions,
    SetUsbInputInversions,
    ToggleUsbInputInversionBit,
    GetUsbOnlineBits,
    IsPCPoweringOff,
    IsAPIRestricted,
    GetConsoleType,
    SetConsoleType,
    Save,
    GetEncoderPosition,
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct StringPacket
  {
    public PacketHeader header;
    public ClassType classType;
    public int classRequest;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string data;
    public byte save;
  }

  internal enum SystemClassRequests
  {
    GetUnlockVersion,
    GetSystemIdentifier,
    GetMachineType,
    ExitSoftware,
    GetPLCExp1616NumberOfDevices,
    GetEcat1616NumberOfDevices,
    GetEther1616DeviceInfo,
    IsENCEXP12Connected,
    GetSerialNumber,
    ImportLicense,
    GetHighestLicenseVersion,
    GetPluginUnlocked,
    CreateReport,
    GetCNC12BuildRevision

  }

  internal enum ToolClassRequests
  {
    GetToolNumber,
    GetCurrentHeightOffsetNumber,
    GetToolLibrary,
    GetToolDescription1,
    GetToolDescription2,
    GetHeightOffsetAmount1,
    GetHeightOffsetAmount2,
    GetDiameterOffsetAmount1,
    GetDiameterOffsetAmount2,
    GetToolSpindleSpeed1,
    GetToolSpindleSpeed2,
    GetCoolant1,
    GetCoolant2,
    GetToolSpindleDirection1,
    GetToolSpindleDirection2,
    GetToolBin1,
    GetToolBin2,
    SetToolLibrary,
    SetBinNumber,
    SetCoolant,
    SetToolHeightOffsetAmount,
    SetToolDiameterOffsetAmount,
    SetSpindleDirection,
    SetSpindleSpeed,
    SetToolDescription,
    SetToolDNumber,
    SetToolHNumber,
    GetToolHNumber1,
    GetToolHNumber2,
    GetToolDNumber1,
    GetToolDNumber2,
    SetWearAdjustment,
    GetWearAdjustment,
    Save,
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct ToolLibraryPacket
  {
    public PacketHeader header;
    public ClassType classType;
    public int classRequest;
    public int numberOfTools;
    /// <summary>
    /// The layout reserves room for 200 tool entries inline, whatever numberOfTools holds.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
    public CNCPipe.Tool.Info[] tools;
    public byte save;
  }

  internal enum WCSClassRequests
  {
    GetActiveWCS,
    GetWorkpieceOrigin1,
    GetWorkpieceOrigin2,
    GetWorkpieceReference,
    SelectNextWCS,
    SelectPrevWCS,
    SetWorkpieceReference,
    SetWorkpieceOrigin1,
    SetWorkpieceOrigin2,
    SetWorkpieceOrigin3,
    SetWorkpieceLocation1,
    SetWorkpieceLocation2
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct WatchListItem
  {
    internal int number;
    /// <summary>
    /// Under the default ANSI character set a char field marshals as one byte, so with Pack = 1
    /// each item is 4 + 1 = 5 bytes.
    /// </summary>
    internal char type;
  }
}
