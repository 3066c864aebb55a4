/*
 * Declares enums for machine kind, homing, probing, I/O polarity, pendants, wizard pages, headers
 * and display options, and the IPageData load/save contract. No member sets an explicit value, so
 * each takes its position in declaration order, starting at zero.
 */
using System.IO;

namespace Wizard
{
    /// <summary>
    /// All comes last, so with default numbering it has the value 5, one past Laser.
    /// </summary>
    public enum MachineType
    {
        Mill, Lathe, Router, Plasma, Laser, All
    }

    public enum Sequence
    {
        Axis,
    }

    public enum HomeFileType
    {
        Automatic, Simple, Custom, ClearPathHardStop, AbsoluteEncoder, RefMark_HS, NoHome
    }

    public enum Unit
    {
        Imperial,
        Metric,
    }

    public enum ProbeType
    {
        Mechanical,
        Conductive,
        DP4,
        KP3,
        KP1,
        DP7,
        DSP,
    }

    public enum InputType
    {
        NormallyOpen, NormallyClosed
    }

    public enum Direction
    {
        Minus, Plus, InPlace, None
    }

    /// <summary>
    /// None comes first, so it is the value zero, which an uninitialized field of this type holds.
    /// </summary>
    public enum UsbMpgType
    {
        None,
        CWP4,
        WMP4,
        WMP6,
        WMP4PLASMA,
    }

    /// <summary>
    /// Inserting a member anywhere but the end shifts the number of every page after it.
    /// </summary>
    public enum PageType
    {
        DriveType,
        InputDefinitions,
        OutputDefinitions,
        CAxisConfig,
        AxisConfig,
        AxisHoming,
        AdvAxisConfig,
        Rotary,
        LaserSetup,
        SpindleSetup,
        SecondSpindleSetup,
        ToolOffsetMeasurement,
        RigidTapping,
        PWMSetup,
        Probing,
        ToolTouchOff,
        TouchPlate,
        TorchTouchOff,
        TorchPreferences,
        Scribe,
        InputDevices,
        HardwiredMPG,
        WirelessMPG,
        OperatorControlPanel,
        ScaleInput,
        LaserHeightControl,
        DB25Signal,
        ATCSetup,
        CncControlPreferences,
        VCPConfig,
        WizardSettings,
        AuxKeys,
        LubePump,
        IOPresets,
        OutputPreferences,
    }

    public enum Header
    {
        ScrewTerminal,
        DB25Port,
        EtherCAT,
    }

    public enum DisplayActiveGCodes
    {
        Always,
        OnlyMDI,
        No,
    }

    public enum StartupSize
    {
        Match,
        Normal,
        Maximized,
    }

    public enum StartLocation
    {
        TopLeft, TopRight, BottomLeft, BottomRight, Center,
    }

    public enum USBOperatorControl
    {
        None, XKeys, ShuttleXpress, PCKeyboard
    }

    /// <summary>
    /// Load and Save take no arguments and return nothing, so an implementer holds its own data.
    /// </summary>
    public interface IPageData
    {
        void Load();

        void Save();
    }
}
