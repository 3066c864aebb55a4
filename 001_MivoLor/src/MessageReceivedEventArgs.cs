/*
 * Carries one received CommPacket to event handlers, with a settable Handled flag.
 */
using static MivoLor.CNCPipe.InboundComm;
using System;

namespace MivoLor
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public CommPacket Data { get; }

        public bool Handled { get; set; }

        public MessageReceivedEventArgs(CommPacket data)
        {
            this.Data = data;
            // Every new instance starts as not handled.
            this.Handled = false;
        }
    };
}
