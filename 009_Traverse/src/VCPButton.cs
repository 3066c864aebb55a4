using System.Linq;
using System.Threading;
using Traverse.Exceptions;
using static MivoLor.CNCPipe;
using static MivoLor.CNCPipe.Plc;

namespace Traverse
{
    /// <summary>
    /// A skin event the control's PLC reads as a button; Press sets it for the given time.
    /// </summary>
    public class SkinEvent
    {
        public int Number { get; }

        public SkinEvent(int number)
        {
            Number = number;
        }

        public void SetState(int state)
        {
            ReturnCode result = APIUtils.SetSkinEventState(Number, state);
            if (result != ReturnCode.SUCCESS)
            {
                throw new SkinEventException(Number, result);
            }
        }
    }

    /// <summary>
    /// One PLC bit; VCP bits are read as memory bits.
    /// </summary>
    public class PLCBit
    {
        public BitType Type { get; }
        public int Number { get; }

        public PLCBit(BitType type, int number)
        {
            Type = type;
            Number = number;
        }

        public bool IsOn()
        {
            IOState state;
            switch (Type)
            {
                case BitType.Input:
                    APIUtils.GetInputState(Number, out state);
                    break;
                case BitType.Output:
                    APIUtils.GetOutputState(Number, out state);
                    break;
                default:
                    APIUtils.GetMemoryState(Number, out state);
                    break;
            }
            return state == IOState.IO_LOGICAL_1;
        }
    }

    /// <summary>
    /// A virtual control panel button: pressed through its skin event, active while any of its
    /// bits is on.
    /// </summary>
    public class VCPButton
    {
        private readonly SkinEvent skinEvent;
        private readonly PLCBit[] bits;

        public VCPButton(SkinEvent skinEvent, params PLCBit[] bits)
        {
            this.skinEvent = skinEvent;
            this.bits = bits;
        }

        public bool IsActive
        {
            get { return bits.Any(bit => bit.IsOn()); }
        }

        public void Press(int milliseconds = 30)
        {
            skinEvent.SetState(1);
            Thread.Sleep(milliseconds);
            skinEvent.SetState(0);
        }

        public void PressAndHold()
        {
            skinEvent.SetState(1);
        }

        public void ReleaseAndHold()
        {
            skinEvent.SetState(0);
        }
    }
}
