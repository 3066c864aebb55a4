/*
 * Event data for a pipe disconnect, holding just a Handled flag, false at construction.
 */
using System;

namespace MivoLor
{
    public class PipeDisconnectedEventArgs : EventArgs
    {
        public bool Handled { get; set; }

        public PipeDisconnectedEventArgs()
        {
            this.Handled = false;
        }
    };
}
